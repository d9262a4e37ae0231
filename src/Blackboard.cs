/*
 * Stores values of any type under string keys for one game object. Set overwrites an existing key.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blackboard : MonoBehaviour { 
  Dictionary<string, object> objs = new Dictionary<string, object>();
  public void Set<T>(string key, T val) { objs[key] = val; }
  /// <summary>
  /// Throws if the key is absent or the stored value does not cast to T. The overload below returns
  /// the default instead when the key is missing.
  /// </summary>
  public T Get<T>(string key) { return (T) objs[key]; }
  public T Get<T>(string key, T default_value) { if (objs.ContainsKey(key)) return Get<T>(key); else return default_value; }
  public bool Has(string key) { return objs.ContainsKey(key); }
}
