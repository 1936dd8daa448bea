/*
 * Sequence helpers: Batch splits a sequence into fixed-size arrays, Empty treats null as empty,
 * and ForEach runs an action on every item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaLio.Mobile.Application.Core.Extensions
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<IEnumerable<TSource>> Batch<TSource>(this IEnumerable<TSource> source, int size)
        {
            TSource[] bucket = null;
            var count = 0;

            foreach (var item in source)
            {
                if (bucket == null)
                {
                    bucket = new TSource[size];
                }

                bucket[count++] = item;

                if (count != size)
                {
                    continue;
                }

                // Every full bucket is yielded as it stands and the next item starts a fresh
                // array, so earlier batches are never overwritten.
                yield return bucket;

                bucket = null;
                count = 0;
            }

            // The last partial bucket is trimmed to count items. For example, 7 items with size 3
            // yield batches of 3, 3 and 1.
            if (bucket != null && count > 0)
            {
                yield return bucket.Take(count).ToArray();
            }
        }

        public static bool Empty<TSource>(this IEnumerable<TSource> source)
        {
            return source == null || !source.Any();
        }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var item in enumerable)
            {
                action(item);
            }
        }
    }
}
