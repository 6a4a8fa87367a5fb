/*
 * Generic list helpers: an in-place shuffle and appending an array.
 */
using System;
using System.Collections.Generic;

namespace RENTAREX.Extensions
{
    public static class GenericExtensions
    {
        /// <summary>
        /// Fisher-Yates shuffle
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        public static void Shuffle<T>(this List<T> list)
        {
            Random random = new Random();
            //seem to need to call this once first to get out of bad seeds
            random.Next();

            // Walks n down from the end, swapping element n with a random index from 0 to n; lists
            // of 0 or 1 items are left unchanged.
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = random.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Appends the items in array order; RawDataElement uses it to add whole byte arrays to a
        /// List&lt;byte&gt;.
        /// </summary>
        public static void Add<T>(this List<T> list, T[] itemsToAdd)
        {
            for (int i = 0; i < itemsToAdd.Length; i++)
            {
                list.Add(itemsToAdd[i]);
            }
        }
    }
}
