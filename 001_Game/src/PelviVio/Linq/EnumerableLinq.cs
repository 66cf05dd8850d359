using System;
using System.Collections.Generic;

namespace PelviVio.Linq
{
    /// <summary>
    /// Sequence helpers that System.Linq lacks on this runtime.
    /// </summary>
    public static class EnumerableLinq
    {
        /// <summary>
        /// The elements in a random order (Fisher-Yates, drawn from UnityEngine.Random).
        /// </summary>
        public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source)
        {
            var items = new List<T>(source);
            for (int i = items.Count - 1; i > 0; --i)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T item = items[i];
                items[i] = items[j];
                items[j] = item;
            }
            return items;
        }

        /// <summary>
        /// The first element with the greatest key. An empty sequence throws InvalidOperationException.
        /// </summary>
        public static T MaxBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            Comparer<TKey> comparer = Comparer<TKey>.Default;
            using (IEnumerator<T> e = source.GetEnumerator())
            {
                if (!e.MoveNext())
                    throw new InvalidOperationException("Sequence contains no elements");
                T max = e.Current;
                TKey maxKey = keySelector(max);
                while (e.MoveNext())
                {
                    TKey key = keySelector(e.Current);
                    if (comparer.Compare(key, maxKey) > 0)
                    {
                        max = e.Current;
                        maxKey = key;
                    }
                }
                return max;
            }
        }
    }
}
