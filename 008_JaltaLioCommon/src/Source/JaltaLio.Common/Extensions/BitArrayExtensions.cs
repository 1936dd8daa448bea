/*
 * Bit-level helpers for BitArray. They reverse bit order in place, fill an array from a byte
 * buffer read most-significant bit first, and pack up to 64 or 32 bits into an integer.
 * FillFromSource writes source bits into the destination from its last index downward, so the
 * first source bit read lands at the highest index. GetInt64 and GetInt32 read the array through
 * CopyTo, where index 0 becomes the lowest bit of the first byte, and BitConverter then reads
 * those bytes in machine byte order.
 */
using System;
using System.Collections;

namespace JaltaLio.Common.Extensions
{
    public static class BitArrayExtensions
    {
        /// <summary>
        /// Bit numeration in the Truck item is from right to left.
        /// That's why BitArray should be reversed before logic calculations.
        /// </summary>
        public static void Reverse(this BitArray array)
        {
            int length = array.Length;
            var mid = length / 2;

            // Swaps mirrored pairs up to the midpoint. With an odd length the middle bit stays
            // put: for length 5, mid is 2, so only 0<->4 and 1<->3 are swapped.
            for (int i = 0; i < mid; i++)
            {
                bool bit = array[i];
                array[i] = array[length - i - 1];
                array[length - i - 1] = bit;
            }
        }

        public static void FillFromSource(this BitArray dest, byte[] source, int sourceStartBitIndex)
        {
            // Despite its name, this is an index into dest. It starts at the last position and
            // counts down once per copied bit.
            int sourceStartByteIndex = dest.Length - 1;

            for (int bit = sourceStartBitIndex; bit < sourceStartBitIndex + dest.Length; bit++)
            {
                int sourceArrayIndex = bit / 8;
                // Bits are read most-significant first within each byte. Source bit 10 maps to
                // byte 1 and mask 1 << 5, which is the third bit from the top.
                int sourceBitIndex = 7 - bit % 8;

                bool value = GetBit(source[sourceArrayIndex], sourceBitIndex);
                dest[sourceStartByteIndex] = value;

                sourceStartByteIndex--;
            }
        }

        #region Private Static Functions

        private static bool GetBit(byte sourceByte, int bitIndex)
        {
            return (sourceByte & (1 << bitIndex)) != 0;
        }

        #endregion

        public static long GetInt64(this BitArray bitArray)
        {
            // Longer arrays throw. Shorter ones leave the unused upper bytes of the zeroed buffer
            // at zero, so the result is not sign-extended unless all 64 bits are present.
            if (bitArray.Length > 64)
            {
                throw new InvalidOperationException();
            }

            var buf = new byte[8];
            bitArray.CopyTo(buf, 0);

            return BitConverter.ToInt64(buf, 0);
        }

        public static int GetInt32(this BitArray bitArray)
        {
            if (bitArray.Length > 32)
            {
                throw new InvalidOperationException();
            }

            var buf = new byte[4];
            bitArray.CopyTo(buf, 0);

            return BitConverter.ToInt32(buf, 0);
        }
    }
}
