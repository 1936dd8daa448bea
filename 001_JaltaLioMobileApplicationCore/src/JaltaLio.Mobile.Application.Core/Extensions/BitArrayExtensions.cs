/*
 * Bit-level helpers. FillFromSource copies a run of bits out of a byte array into a BitArray so
 * that index 0 holds the least significant bit. GetInt32 and GetInt64 then pack those bits into an
 * integer, and Reverse mirrors the order of the bits.
 */
using System;
using System.Collections;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class BitArrayExtensions
    {
        public static void Reverse(this BitArray array)
        {
            int length = array.Length;
            int mid = length / 2;

            for (int i = 0; i < mid; i++)
            {
                bool bit = array[i];
                array[i] = array[length - i - 1];
                array[length - i - 1] = bit;
            }
        }

        /// <summary>
        /// Stream bit i is bit 7 - i % 8 of byte i / 8, so each byte is read from its most
        /// significant bit down, and the first bit read lands at dest's top index. The source must
        /// hold sourceStartBitIndex + dest.Length bits.
        /// </summary>
        public static void FillFromSource(this BitArray dest, byte[] source, int sourceStartBitIndex)
        {
            var dd = dest.Length - 1;
            for (int i = sourceStartBitIndex; i < sourceStartBitIndex + dest.Length; i++)
            {
                int s = i / 8;
                int c = 7 - i % 8;
                bool bit = GetBit(source[s], c);
                dest[dd] = bit;
                dd--;
            }
        }

        private static bool GetBit(byte sourceByte, int bitIndex)
        {
            return (sourceByte & (1 << bitIndex)) != 0;
        }

        /// <summary>
        /// Arrays longer than 64 bits would not fit the 8-byte buffer, so they throw instead.
        /// </summary>
        public static long GetInt64(this BitArray bitArray)
        {
            if (bitArray.Length > 64)
            {
                throw new InvalidOperationException();
            }

            var array = new byte[8];
            bitArray.CopyTo(array, 0);
            return BitConverter.ToInt64(array, 0);
        }

        public static int GetInt32(this BitArray bitArray)
        {
            if (bitArray.Length > 32)
            {
                throw new InvalidOperationException();
            }

            var array = new byte[4];
            bitArray.CopyTo(array, 0);
            return BitConverter.ToInt32(array, 0);
        }
    }
}
