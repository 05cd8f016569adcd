/*
 * Wraps one ScriptableObject so callers can read, write, back up and restore its instance fields
 * by reflection, with backups keyed by FieldInfo. Each string overload resolves the name with
 * FieldInfoFromName and forwards to the matching FieldInfo overload. A field counts as modified
 * exactly while a backup for it is held: Backup records the current value, and Restore writes it
 * back and by default forgets it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Lethal_Company_Variables.cache
{
    public sealed class CacheObject<T> where T : ScriptableObject
    {
        public readonly Type ValueType;
        public readonly T Value;

        /// <summary>
        /// Holds at most one saved value per field; a later Backup of the same field overwrites the
        /// earlier one through the indexer.
        /// </summary>
        private readonly Dictionary<FieldInfo, object> _checkpoint = new Dictionary<FieldInfo, object>();
        
        public CacheObject(T value)
        {
            Value = value;
            ValueType = typeof(T);
        }

        public bool TryGetBackup(string fieldName, out object value)
        {
            return TryGetBackup(FieldInfoFromName(fieldName), out value);
        }
        
        public bool TryGetBackup(FieldInfo field, out object value)
        {
            return _checkpoint.TryGetValue(field, out value);
        }

        public void Backup(string fieldName)
        {
            Backup(FieldInfoFromName(fieldName));
        }
        
        public void Backup(FieldInfo field)
        {
            _checkpoint[field] = field.GetValue(Value);
        }

        public void Restore(string fieldName, bool deleteBackup = true)
        {
            Restore(FieldInfoFromName(fieldName), deleteBackup);
        }
        
        /// <summary>
        /// Does nothing when the field has no backup. With deleteBackup false the backup stays, so
        /// IsModified keeps returning true and a later Restore can write the same value again.
        /// </summary>
        public void Restore(FieldInfo field, bool deleteBackup = true)
        {
            if (_checkpoint.TryGetValue(field, out var val))
            {
                field.SetValue(Value, val);
                if (deleteBackup)
                {
                    _checkpoint.Remove(field);
                }
            }
        }

        public bool IsModified(string fieldName)
        {
            return IsModified(FieldInfoFromName(fieldName));
        }
        
        public bool IsModified(FieldInfo field)
        {
            return _checkpoint.ContainsKey(field);
        }

        public object GetValue(string fieldName)
        {
            return GetValue(FieldInfoFromName(fieldName));
        }
        
        public object GetValue(FieldInfo field)
        {
            return field.GetValue(Value);
        }
        
        public void SetValue(string fieldName, object value)
        {
            SetValue(FieldInfoFromName(fieldName), value);
        }
        
        public void SetValue(FieldInfo field, object value)
        {
            field.SetValue(Value, value);
        }
        
        /// <summary>
        /// Searches typeof(T), not the runtime type of Value, for public or non-public instance
        /// fields. It returns null when no field matches, and the FieldInfo overloads then throw.
        /// </summary>
        public FieldInfo FieldInfoFromName(string name)
        {
            return ValueType.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
        }
        
        /// <summary>
        /// Lets a wrapper be passed wherever a T is expected, as CreateConfigsForEnemyTypes does
        /// with enemy types.
        /// </summary>
        public static implicit operator T(CacheObject<T> cache) => cache.Value;
    }
}
