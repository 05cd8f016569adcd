/*
 * Keeps each added ScriptableObject wrapped in a CacheObject, in insertion order, and raises OnAdd
 * after each wrap. Modify runs one action over every wrapper in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lethal_Company_Variables.cache
{
    public sealed class ScriptableCache<T> where T : ScriptableObject
    {
        public int Count => _items.Count;
        public IReadOnlyCollection<CacheObject<T>> All => _items.AsReadOnly();
        
        public delegate void AddEvent(T item);
        
        public event AddEvent OnAdd;
        
        private readonly List<CacheObject<T>> _items = new List<CacheObject<T>>();

        /// <summary>
        /// Duplicates are not checked, so adding the same object twice yields two wrappers with
        /// separate backups.
        /// </summary>
        public void Add(T item)
        {
            _items.Add(new CacheObject<T>(item));
            OnAdd?.Invoke(item);
        }

        public void Modify(Action<CacheObject<T>> action)
        {
            foreach (var item in _items)
            {
                action.Invoke(item);
            }
        }
    }
}
