/*
 * Byte-array helpers for text and byte order; each reversal works on a copy and leaves the input
 * unchanged.
 */
using System;
using System.Linq;

namespace RENTAREX.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Returns the bytes as an ascii string.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns>The ascii string of the bytes</returns>
        public static string CreateString(this byte[] bytes)
        {
            // Each byte becomes the char with the same code, so 0x41 gives 'A' and bytes above
            // 0x7F map to U+0080 to U+00FF.
            if (bytes == null)
            {
                return null;
            }
            string output = "";
            foreach (byte letter in bytes)
            {
                output += (char)letter;
            }
            return output;
        }
        /// <summary>
        /// Reverses the whole array: {1,2,3} gives {3,2,1}.
        /// </summary>
        public static byte[] EndianReverse(this byte[] bytes)
        {
            byte[] reverseBytes = new byte[bytes.Length];
            Buffer.BlockCopy(bytes, 0, reverseBytes, 0, bytes.Length);
            Array.Reverse(reverseBytes);

            return reverseBytes;
        }
        /// <summary>
        /// Reverses each consecutive group of swapSize bytes: {1,2,3,4} gives {2,1,4,3} with 2 and
        /// {4,3,2,1} with 4. A length not divisible by swapSize throws.
        /// </summary>
        public static byte[] EndianReverse(this byte[] bytes, int swapSize)
        {
            byte[] reverseBytes = new byte[bytes.Length];
            Buffer.BlockCopy(bytes, 0, reverseBytes, 0, bytes.Length);

            if (reverseBytes.Length % swapSize == 0)
            {
                for (int i = 0; i < reverseBytes.Length; i += swapSize)
                {
                    byte[] swapBytes = new byte[swapSize];
                    Buffer.BlockCopy(reverseBytes, i, swapBytes, 0, swapBytes.Length);
                    Array.Reverse(swapBytes);
                    Buffer.BlockCopy(swapBytes, 0, reverseBytes, i, swapBytes.Length);
                }
                return reverseBytes;
            }
            else
            {
                throw new IndexOutOfRangeException("In order to reverse the bytes of each element, the array length must be divisible by the swap size argument.");
            }
        }

        /// <summary>
        /// Combines each byte pair with BitConverter, so on a little-endian host 34 12 becomes
        /// 0x1234.
        /// </summary>
        public static ushort[] GetWords(this byte[] bytes)
        {
            ushort[] words = new ushort[bytes.Length / 2];
            for (int i = 0; i < bytes.Length; i += 2)
            {
                words[i / 2] = BitConverter.ToUInt16(bytes, i);
            }
            return words;
        }
    }
}
