using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The pieces the scene and prefab builders are made of, as the editor would lay them out.
public static partial class Scenes {

	// A top object built inactive, so Awake runs once its fields are set (as a scene loads).
	static GameObject Top (string name, string tag = "Untagged", Transform parent = null) {
		var go = new GameObject(name) { tag = tag };
		go.SetActive(false);
		go.transform.SetParent(parent, false);
		return go;
	}

	// An object under parent with these components; a UI object (under a RectTransform) gets a RectTransform.
	public static GameObject Go (string name, Transform parent, params Type[] types) {
		var go = new GameObject(name, parent is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
		go.transform.SetParent(parent, false);
		foreach (var t in types) go.AddComponent(t);
		return go;
	}

	// A UI object of w x h points at (x, y) from its parent's centre.
	public static T Ui<T> (string name, Transform parent, float w, float h, float x = 0, float y = 0) where T : Component {
		var go = Go(name, parent, typeof(RectTransform), typeof(T));
		var rt = (RectTransform)go.transform;
		rt.sizeDelta = new Vector2(w, h);
		rt.anchoredPosition = new Vector2(x, y);
		return go.GetComponent<T>();
	}

	// Anchored to its parent's edges, from anchor min to max (a full stretch by default).
	static GameObject Stretch (GameObject go, float min_y = 0, float max_y = 1) {
		var rt = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
		rt.anchorMin = new Vector2(0, min_y);
		rt.anchorMax = new Vector2(1, max_y);
		rt.sizeDelta = Vector2.zero;
		return go;
	}

	static Text Label (string name, Transform parent, string text, float w = 120, float h = 20, float x = 0, float y = 0) {
		var t = Ui<Text>(name, parent, w, h, x, y);
		t.text = text;
		return t;
	}

	static TextMeshProUGUI Tmp (string name, Transform parent, string text, float w = 120, float h = 20, float x = 0, float y = 0) {
		var t = Ui<TextMeshProUGUI>(name, parent, w, h, x, y);
		t.text = text;
		return t;
	}

	// A button with an image and a text child "text".
	static T Button<T> (string name, Transform parent, string text, float w, float h, float x = 0, float y = 0) where T : Selectable {
		var b = Ui<T>(name, parent, w, h, x, y);
		b.gameObject.AddComponent<Image>();
		if (text != null) Label("text", b.transform, text, w, h);
		return b;
	}

	// A world-space canvas seen by the GUI camera.
	static GameObject CanvasGo (string name, Transform parent, Camera cam, params Type[] types) {
		var go = parent ? Go(name, parent) : Top(name);
		foreach (var t in new[] { typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler) }.Concat(types)) go.AddComponent(t);
		var canvas = go.GetComponent<Canvas>();
		canvas.renderMode = RenderMode.WorldSpace;
		canvas.worldCamera = cam;
		return go;
	}

	// Blank placeholder assets, one per name.
	static List<T> Named<T> (IEnumerable<string> names) where T : UnityEngine.Object, new() {
		return names.Select(n => new T { name = n }).ToList();
	}
	static List<T> Named<T> (string names) where T : UnityEngine.Object, new() {
		return Named<T>(names.Split(' '));
	}
}
