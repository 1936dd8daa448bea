/*
 * Tracks the most recent distinct values, up to CacheSize, and tells callers whether a value is
 * new. Add returns false for a value already held. Otherwise it appends a node at the tail of a
 * doubly linked list and indexes it in a dictionary, evicting the head (oldest) first when full.
 * Example with CacheSize 2: adding a, b, c evicts a, so adding a again returns true and evicts b.
 */
using JaltaLio.Mobile.Application.Contracts.Services;
using System.Collections.Generic;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services.Dispatchers
{
    public class UniqueFifoCacheService<T> : IUniqueFifoCacheService<T>
    {
        private Dictionary<T, LinkedNode<T>> _dictionary;
        private LinkedNode<T> _head;
        private LinkedNode<T> _tail;
        private object _lockObject = new object();

        public UniqueFifoCacheService()
        {
            InitCache();
            CacheSize = 100;
        }

        /// <summary>
        /// Lowering this does not trim existing entries; each later new Add still evicts only one.
        /// </summary>
        public int CacheSize { get; set; }

        public bool Add(T value)
        {
            lock (_lockObject)
            {
                if (_dictionary.ContainsKey(value))
                {
                    return false;
                }

                if (_dictionary.Count >= CacheSize)
                {
                    RemoveFirst();
                }

                var newNode = new LinkedNode<T>(value);
                if (_tail != null)
                {
                    _tail.Next = newNode;
                    newNode.Previous = _tail;
                }
                _tail = newNode;
                if (_head == null)
                {
                    _head = newNode;
                }

                _dictionary[value] = newNode;

                return true;
            }
        }

        /// <summary>
        /// Values added before this count as new again afterwards.
        /// </summary>
        public void ResetCache()
        {
            InitCache();
        }

        private void InitCache()
        {
            _dictionary = new Dictionary<T, LinkedNode<T>>();
            _head = null;
            _tail = null;
        }

        /// <summary>
        /// Unlinks the oldest node and drops its dictionary entry. Does nothing when the list is
        /// empty, and clears both ends when it held the last node.
        /// </summary>
        private void RemoveFirst()
        {
            if (_head == null)
            {
                return;
            }

            T firstValue = _head.Value;

            if (_head.Next != null)
            {
                _head = _head.Next;
                _head.Previous = null;
            }
            else
            {
                _head = _tail = null;
            }

            _dictionary.Remove(firstValue);
        }
    }


    public class LinkedNode<T>
    {
        public T Value { get; set; }
        public LinkedNode<T> Next { get; set; }
        public LinkedNode<T> Previous { get; set; }

        public LinkedNode(T value)
        {
            Value = value;
        }
    }
}
