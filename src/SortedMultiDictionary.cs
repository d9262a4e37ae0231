/*
 * Works like MultiDictionary but is backed by a SortedDictionary, so GetValues returns the values
 * grouped by ascending key, each group in insertion order.
 */
using UnityEngine;
using System.Collections.Generic;

class SortedMultiDictionary<TKey,TValue> {

  private SortedDictionary<TKey,List<TValue>> _data = new SortedDictionary<TKey, List<TValue>>();

  public SortedMultiDictionary() {
  }

  public List<TValue> Values {
    get { 
      return GetValues(); 
    }
  }

  public void Add(TKey k, TValue v)
  {
    List<TValue> vals;
    _data.TryGetValue(k, out vals);
    if (vals == null)
    {
      vals = new List<TValue> { v };
      _data.Add(k, vals);
    }
    else
    {
      vals.Add(v);
    }
  }

  public void Remove(TKey k, TValue v) {
    List<TValue> vals;
    _data.TryGetValue(k, out vals);
    if (vals != null) {
      // Removes only the first equal value. The key stays mapped even when its list becomes empty,
      // and an absent key is ignored.
      vals.Remove(v);
    }
  }

  public List<TValue> GetValues() {
    var ret = new List<TValue>();
    foreach (var key in _data.Keys) {
      ret.AddRange( _data[key] );
    }

    return ret;
  }
}
