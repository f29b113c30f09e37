/*
 * Adds a Chunk extension that splits a sequence into arrays of a given size, with the last array
 * shorter when the items run out.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Billy.OrdersApi.Client
{
    public static class Extensions
    {
        /// <summary>
        /// The checks run here, outside the iterator, so bad arguments throw when Chunk is called
        /// rather than on the first enumeration.
        /// </summary>
        public static IEnumerable<TSource[]> Chunk<TSource>(this IEnumerable<TSource> source, int size)
        {
            if (source == null)
                throw new ArgumentException("source");
            if (size < 1)
                throw new ArgumentOutOfRangeException($"{size}");
            return ChunkIterator(source, size);
        }

        private static IEnumerable<TSource[]> ChunkIterator<TSource>(IEnumerable<TSource> source, int size)
        {
            using (var e = source.GetEnumerator())
                while (e.MoveNext())
                {
                    var array = new TSource[size];
                    array[0] = e.Current;
                    var i = 1;
                    for (; i < array.Length && e.MoveNext(); i++)
                        array[i] = e.Current;
                    if (i == array.Length)
                        yield return array;
                    else
                    {
                        // Trims a partial final chunk: five items with size 2 give [a,b], then
                        // [c,d], then a length-2 array shrunk to [e].
                        Array.Resize(ref array, i);
                        yield return array;
                    }
                }
        }
    }
}
