/*
 * Indexes an inspector-filled list of assets by name on Awake. Get throws KeyNotFoundException
 * when a name is missing, while Find returns null. If two assets share a name, the later one
 * replaces the earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThingProvider <T> : MonoBehaviour where T: Object {
	// Can gets. Pretty self explanatory

	public List<T> things;
	Dictionary<string, T> things_dict;

	void Awake () {
		things_dict = new Dictionary<string, T>();
		foreach (T t in things) things_dict[t.name] = t;
	}

	public T Get (string name) {
		T t = Find(name);
		if (t != null) return t;
		throw new System.Collections.Generic.KeyNotFoundException();
	}

	public T Find (string name) {
		if (things_dict.ContainsKey(name)) return things_dict[name];
		return null;
	}

}
