/*
 * Formats ushort pairs as four-digit uppercase hex, so (0x0010, 0x20) becomes "(0010, 0020)";
 * CreateStrings keeps the input order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENTAREX.Extensions
{
    public static class TupleAttributeExtensions
    {
        public static string CreateString(this Tuple<ushort, ushort> tuple)
        {
            return "(" + tuple.Item1.ToString("X4") + ", " + tuple.Item2.ToString("X4") + ")";
        }
        public static string[] CreateStrings(this Tuple<ushort, ushort>[] tuples)
        {
            List<string> tempList = new List<string>();
            foreach (var tuple in tuples)
            {
                tempList.Add(tuple.CreateString());
            }
            return tempList.ToArray();
        }
    }
}
