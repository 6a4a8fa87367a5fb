/*
 * Byte-order helpers for 32-bit values, used when reading tags and lengths of big-endian data.
 */
using System;
using System.Text;

namespace RENTAREX.Extensions
{
    public static class UIntExtensions
    {
        /// <summary>
        /// Reverses all four bytes: 0x11223344 becomes 0x44332211.
        /// </summary>
        public static uint EndianReverse(this uint dword)
        {
            byte[] bytes = BitConverter.GetBytes(dword);
            return BitConverter.ToUInt32(new byte[] { bytes[3], bytes[2], bytes[1], bytes[0] }, 0);
        }
        /// <summary>
        /// Swaps the bytes inside each 16-bit half and keeps the halves in place: 0x11223344
        /// becomes 0x22114433.
        /// </summary>
        public static uint EndianReverseWords(this uint dword)
        {
            byte[] bytes = BitConverter.GetBytes(dword);
            bytes = bytes.EndianReverse(2);
            return BitConverter.ToUInt32(bytes, 0);
        }

        public static ushort[] GetWords(this uint dword)
        {
            var bytes = BitConverter.GetBytes(dword);
            return new ushort[] { BitConverter.ToUInt16(bytes, 0), BitConverter.ToUInt16(bytes, 2) };
        }

        /// <summary>
        /// When bigEndian is set, swaps the bytes within each half. The file bytes 00 08 00 10,
        /// read as 0x10000800, become 0x00100008, the value the little-endian bytes 08 00 10 00
        /// give.
        /// </summary>
        public static uint InterpretTag(this uint tag, bool bigEndian)
        {
            if (bigEndian)
            {
                ushort group = UShortExtensions.EndianReverse((ushort)(tag >> 16));
                ushort element = UShortExtensions.EndianReverse((ushort)(tag));
                tag = (uint)group << 16 | element;
            }
            return tag;
        }
    }
}
