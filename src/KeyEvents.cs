using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands key presses (Escape is Android's back key) to listeners, highest priority first and, at
/// equal priority, the latest added first. A listener returns true to pass the press on to the
/// next one, false when it has consumed it.
/// </summary>
public class KeyEvents : MonoBehaviour {

	class Listener {
		public KeyCode key;
		public Func<bool> fun;
		public float priority;
	}

	List<Listener> listeners = new List<Listener>();

	public void AddListener (KeyCode key, Func<bool> listener, float priority = 0) {
		int idx = listeners.FindIndex(l => l.priority <= priority);
		listeners.Insert(idx < 0 ? listeners.Count : idx, new Listener { key = key, fun = listener, priority = priority });
	}

	/// <summary>
	/// Key, delegate and priority must match those given to AddListener.
	/// </summary>
	public void RemoveListener (KeyCode key, Func<bool> listener, float priority = 0) {
		int idx = listeners.FindIndex(l => l.key == key && l.fun == listener && l.priority == priority);
		if (idx >= 0) listeners.RemoveAt(idx);
	}

	void Update () {
		// A snapshot, so listeners added or removed while handling the press do not change this round.
		Listener[] snapshot = listeners.ToArray();
		HashSet<KeyCode> consumed = new HashSet<KeyCode>();
		foreach (Listener l in snapshot) {
			if (consumed.Contains(l.key) || !Input.GetKeyDown(l.key)) continue;
			if (!l.fun()) consumed.Add(l.key);
		}
	}
}
