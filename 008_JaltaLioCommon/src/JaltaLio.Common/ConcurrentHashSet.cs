/*
 * Keeps a set of distinct items as the keys of a ConcurrentDictionary whose byte values are
 * ignored.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace JaltaLio.Common
{
    /// <summary>
    /// A thread-safe set.
    /// </summary>
    public class ConcurrentHashSet<T> : IEnumerable<T>
    {
        private readonly ConcurrentDictionary<T, byte> _items = new ConcurrentDictionary<T, byte>();

        public int Count => _items.Count;

        /// <summary>
        /// Builds a new list on each call, a snapshot that later changes do not touch.
        /// </summary>
        public List<T> ValuesList => new List<T>(_items.Keys);

        /// <summary>
        /// Returns false for an item already present.
        /// </summary>
        public bool Add(T item) => _items.TryAdd(item, 0);

        public bool Contains(T item) => _items.ContainsKey(item);

        public bool Remove(T item) => _items.TryRemove(item, out _);

        public IEnumerator<T> GetEnumerator() => _items.Keys.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
