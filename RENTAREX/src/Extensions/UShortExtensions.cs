/*
 * Swaps the two bytes of a 16-bit value, so 0x1234 becomes 0x3412.
 */
using System;
using System.Linq;
using System.Text;

namespace RENTAREX.Extensions
{
    public static class UShortExtensions
    {
        public static ushort EndianReverse(this ushort word)
        {
            byte[] bytes = BitConverter.GetBytes(word);
            Array.Reverse(bytes);
            return BitConverter.ToUInt16(bytes, 0);
        }
    }
}
