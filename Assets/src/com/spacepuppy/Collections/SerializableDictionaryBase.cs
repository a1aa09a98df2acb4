/*
 * A dictionary that Unity can save. At run time entries live in an ordinary Dictionary, and around
 * serialization they are copied to parallel key and value arrays and back. The inner dictionary is
 * created lazily and every member accepts it being null, which reads as empty. OnBeforeSerialize
 * fills the arrays. OnAfterDeserialize rebuilds the dictionary from them and then drops them, so
 * the arrays only hold data between those two calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using UnityEngine;

namespace com.spacepuppy.Collections
{
    [System.Serializable]
    public class SerializableDictionaryBase<TKey, TValue> : DrawableDictionary, IDictionary<TKey, TValue>, ISerializationCallbackReceiver
    {

        #region Fields

        /// <summary>
        /// Not serialized, and may stay null until the first write, a Keys or Values read, or a
        /// load that has saved arrays.
        /// </summary>
        [System.NonSerialized]
        private Dictionary<TKey, TValue> _dict;

        /// <summary>
        /// The key at index i pairs with the value at the same index in _values.
        /// </summary>
        [SerializeField()]
        private TKey[] _keys;

        [SerializeField()]
        private TValue[] _values;

        #endregion
        
        #region IDictionary Interface

        public int Count
        {
            get { return (_dict != null) ? _dict.Count : 0; }
        }

        /// <summary>
        /// Throws on a duplicate key, as Dictionary.Add does. ResourceDictionary checks ContainsKey
        /// before calling it.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            _dict.Add(key, value);
        }

        public bool ContainsKey(TKey key)
        {
            if (_dict == null) return false;
            return _dict.ContainsKey(key);
        }

        /// <summary>
        /// Reading Keys creates the inner dictionary, so a live collection is returned even when
        /// nothing has been stored.
        /// </summary>
        public ICollection<TKey> Keys
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Keys;
            }
        }

        public bool Remove(TKey key)
        {
            if (_dict == null) return false;
            return _dict.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            if (_dict == null)
            {
                value = default(TValue);
                return false;
            }
            return _dict.TryGetValue(key, out value);
        }

        public ICollection<TValue> Values
        {
            get
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                return _dict.Values;
            }
        }

        /// <summary>
        /// The getter throws KeyNotFoundException when nothing was ever stored, just as for a
        /// missing key. The setter adds a new entry or overwrites an existing one.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                if (_dict == null) throw new KeyNotFoundException();
                return _dict[key];
            }
            set
            {
                if (_dict == null) _dict = new Dictionary<TKey, TValue>();
                _dict[key] = value;
            }
        }

        public void Clear()
        {
            if (_dict != null) _dict.Clear();
        }

        void ICollection<KeyValuePair<TKey, TValue>>.Add(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) _dict = new Dictionary<TKey, TValue>();
            (_dict as ICollection<KeyValuePair<TKey, TValue>>).Add(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Contains(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) return false;
            return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Contains(item);
        }

        void ICollection<KeyValuePair<TKey, TValue>>.CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            if (_dict == null) return;
            (_dict as ICollection<KeyValuePair<TKey, TValue>>).CopyTo(array, arrayIndex);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.Remove(KeyValuePair<TKey, TValue> item)
        {
            if (_dict == null) return false;
            return (_dict as ICollection<KeyValuePair<TKey, TValue>>).Remove(item);
        }

        bool ICollection<KeyValuePair<TKey, TValue>>.IsReadOnly
        {
            get { return false; }
        }

        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            if (_dict == null) return new Dictionary<TKey, TValue>().GetEnumerator();
            return _dict.GetEnumerator();
        }

        /// <summary>
        /// Returns an empty sequence when nothing has been stored.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
            return (_dict as System.Collections.IEnumerable).GetEnumerator();
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            if (_dict == null) return Enumerable.Empty<KeyValuePair<TKey, TValue>>().GetEnumerator();
            return (_dict as IEnumerable<KeyValuePair<TKey, TValue>>).GetEnumerator();
        }

        #endregion

        #region ISerializationCallbackReceiver Interface

        /// <summary>
        /// Example: keys [a, b, c] with values [1, 2] give a=1, b=2 and c=default(TValue). Extra
        /// values are ignored, and a repeated key keeps the value at its later index. If either
        /// array is null, _dict is left unchanged.
        /// </summary>
        void UnityEngine.ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            if (_keys != null && _values != null)
            {
                if (_dict == null)
                    _dict = new Dictionary<TKey, TValue>(_keys.Length);
                else
                    _dict.Clear();

                for (int i = 0; i < _keys.Length; i++)
                {
                    if (i < _values.Length)
                        _dict[_keys[i]] = _values[i];
                    else
                        _dict[_keys[i]] = default(TValue);
                }
            }

            // After a load the arrays are cleared, leaving _dict as the only copy of the data
            // until the next save.
            _keys = null;
            _values = null;
        }

        void UnityEngine.ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            // An empty or never-created dictionary is saved as null arrays. On load, null arrays
            // leave _dict unchanged, and every member treats a null _dict as empty.
            if (_dict == null || _dict.Count == 0)
            {
                _keys = null;
                _values = null;
            }
            else
            {
                // Both arrays are sized to Count and filled with the same index, so every slot is
                // used and each key stays aligned with its value.
                int cnt = _dict.Count;
                _keys = new TKey[cnt];
                _values = new TValue[cnt];

                int i = 0;
                var e = _dict.GetEnumerator();
                while(e.MoveNext())
                {
                    _keys[i] = e.Current.Key;
                    _values[i] = e.Current.Value;
                    i++;
                }
            }
        }

        #endregion

    }

}
