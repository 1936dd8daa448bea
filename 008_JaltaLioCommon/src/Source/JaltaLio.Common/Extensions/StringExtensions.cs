/*
 * Converts between strings, bytes, hex and Base64, and splits a string into fixed-size chunks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaltaLio.Common.Extensions
{
    public static class StringExtensions
    {
        public static byte[] ToBytes(this string hex)
        {
            // Reads two hex digits per byte: "0AFF" gives 0x0A, 0xFF; with an odd length the last
            // digit is dropped.
            return Enumerable.Range(0, hex.Length / 2).Select(i => Convert.ToByte(hex.Substring(i * 2, 2), 16)).ToArray();
        }

        public static string ToHex(this string str)
        {
            return string.Concat(Encoding.ASCII.GetBytes(str).Select(b => b.ToString("X2")));
        }

        public static string ToBase64(this string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        public static IEnumerable<string> SplitByLength(this string str, int length)
        {
            // "abcde" split by 2 gives "ab", "cd", "e".
            for (var i = 0; i < str.Length; i += length)
                yield return str.Substring(i, Math.Min(length, str.Length - i));
        }
    }
}
