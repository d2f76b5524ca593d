/*
 * Keeps ordered key/value maps in two shapes. HashMap pairs a key list, which gives order and
 * index lookups, with a dictionary that holds the values. StaticDictionary wraps one dictionary
 * that is set once and then read by key or by value.
 */
using System;
using System.Collections.Generic;

// A map that keeps its keys in order (insertion order until SortByKey/ReverseKey). Lookups of a
// missing key or index give default values.
public class HashMap<TKey, TValue>
{
    /// <summary>
    /// Holds each key once. Add appends only absent keys and RemoveKey removes from both stores, so
    /// _Keys and _Dic always hold the same keys.
    /// </summary>
    private readonly List<TKey> _Keys = new List<TKey>();
    private readonly Dictionary<TKey, TValue> _Dic = new Dictionary<TKey, TValue>();

    public int GetCount()
    {
        return _Keys.Count;
    }

    public bool ContainsKey(TKey key)
    {
        return _Dic.ContainsKey(key);
    }

    /// <summary>
    /// Re-adding a key replaces its value but keeps its place: Add(a,1), Add(b,2), Add(a,3) gives
    /// keys a, b with value 3 at index 0.
    /// </summary>
    public void Add(TKey key, TValue value)
    {
        if (!_Dic.ContainsKey(key))
        {
            _Keys.Add(key);
        }
        _Dic[key] = value;
    }

    public TValue GetValueFromKey(TKey key)
    {
        TValue value;
        _Dic.TryGetValue(key, out value);
        return value;
    }

    public TKey GetKeyFromKeyIndex(int index)
    {
        return index >= 0 && index < _Keys.Count ? _Keys[index] : default(TKey);
    }

    public TValue GetValueFromKeyIndex(int index)
    {
        return index >= 0 && index < _Keys.Count ? _Dic[_Keys[index]] : default(TValue);
    }

    /// <summary>
    /// Scans in the current key order, so when several keys share the value, the one earliest in
    /// that order is returned.
    /// </summary>
    public TKey GetKeyFromValue(TValue value)
    {
        foreach (TKey key in _Keys)
        {
            if (EqualityComparer<TValue>.Default.Equals(_Dic[key], value))
            {
                return key;
            }
        }
        return default(TKey);
    }

    public void RemoveKey(TKey key)
    {
        if (_Dic.Remove(key))
        {
            _Keys.Remove(key);
        }
    }

    /// <summary>
    /// Returns right after the first removal, so the loop never continues over the list that
    /// RemoveKey has just changed, and only the first matching key goes.
    /// </summary>
    public void RemoveValue(TValue value)
    {
        foreach (TKey key in _Keys)
        {
            if (EqualityComparer<TValue>.Default.Equals(_Dic[key], value))
            {
                RemoveKey(key);
                return;
            }
        }
    }

    /// <summary>
    /// Only the key list is reordered; values stay with their keys in the dictionary.
    /// </summary>
    public void SortByKey(Comparison<TKey> comparison)
    {
        _Keys.Sort(comparison);
    }

    public void ReverseKey()
    {
        _Keys.Reverse();
    }

    public void Clear()
    {
        _Keys.Clear();
        _Dic.Clear();
    }
}

// A dictionary built once: GetOrCreateObject keeps the first dictionary it is given. It is a struct
// so that calling GetOrCreateObject on a field stores the dictionary in that field.
public struct StaticDictionary<TKey, TValue>
{
    public Dictionary<TKey, TValue> Collection { get; private set; }

    public StaticDictionary<TKey, TValue> GetOrCreateObject(Dictionary<TKey, TValue> dictionary)
    {
        if (Collection == null)
        {
            Collection = dictionary;
        }
        return this;
    }

    public TValue GetDictionaryValue(TKey key)
    {
        TValue value;
        // Needs GetOrCreateObject first; a missing key gives default(TValue).
        Collection.TryGetValue(key, out value);
        return value;
    }

    public TValue this[TKey key]
    {
        // Unlike GetDictionaryValue, a missing key throws KeyNotFoundException.
        get { return Collection[key]; }
    }

    // The first key mapped to the value.
    public TKey this[TValue value]
    {
        get
        {
            foreach (KeyValuePair<TKey, TValue> pair in Collection)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, value))
                {
                    return pair.Key;
                }
            }
            return default(TKey);
        }
    }
}
