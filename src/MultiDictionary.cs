/*
 * Maps each key to a list of values, creating the list on the first Add for that key. GetValues
 * flattens every list into one new list, following the dictionary's key order.
 */
using System.Collections.Generic;

class MultiDictionary<TKey,TValue> {

  private Dictionary<TKey,List<TValue>> _data = new Dictionary<TKey, List<TValue>>();

  public MultiDictionary() {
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

  public List<TValue> GetValues() {
    var ret = new List<TValue>();
    foreach (var key in _data.Keys) {
      ret.AddRange( _data[key] );
    }

    return ret;
  }
}
