using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using UnityEngine.Audio;
using Lean;

/// <summary>
/// Shared helpers: lookups of the persistent objects, the game's own time scale and pause, and
/// small math and coroutine utilities.
/// </summary>
public static class Util {

	/// <summary>
	/// The game's slow-motion factor, apart from Time.timeScale. Listeners get (new, old) on change.
	/// </summary>
	public static event Action<float, float> OnChangeTimeScale;
	public static event Action<bool> OnChangePauseState;

	static float _time_scale = 1;
	public static float time_scale {
		get { return _time_scale; }
		set {
			float old_value = _time_scale;
			_time_scale = value;
			if (value != old_value && OnChangeTimeScale != null) OnChangeTimeScale(value, old_value);
		}
	}

	public static bool is_paused { get; private set; }

	// Lookups are cached; a destroyed object compares to null, so it is looked up again.
	static GameObject root_go;
	static YoyoBody yoyo_body;
	static Profile profile;
	static Canvas gui_canvas;
	static Canvas root_canvas;
	static Camera gui_camera;

	public static GameObject GetRoot () {
		if (!root_go) root_go = GameObject.FindWithTag("root");
		return root_go;
	}

	public static YoyoBody GetYoyoBody () {
		if (!yoyo_body) yoyo_body = UnityEngine.Object.FindObjectOfType<YoyoBody>();
		return yoyo_body;
	}

	/// <summary>
	/// Null until StartupController has made the "profile" object.
	/// </summary>
	public static Profile GetProfile () {
		if (!profile) {
			GameObject go = GameObject.Find("profile");
			profile = go != null ? go.GetComponent<Profile>() : null;
		}
		return profile;
	}

	public static Canvas GetGUICanvas () {
		if (!gui_canvas) {
			GameObject go = GameObject.Find("gui_canvas");
			gui_canvas = go != null ? go.GetComponent<Canvas>() : null;
		}
		return gui_canvas;
	}

	public static Canvas GetRootCanvas () {
		if (!root_canvas) {
			RootCanvasController rcc = UnityEngine.Object.FindObjectOfType<RootCanvasController>();
			root_canvas = rcc != null ? rcc.GetComponent<Canvas>() : null;
		}
		return root_canvas;
	}

	public static Camera GetGUICamera () {
		if (!gui_camera) {
			GUICamera gc = UnityEngine.Object.FindObjectOfType<GUICamera>();
			gui_camera = gc != null ? gc.GetComponent<Camera>() : null;
		}
		return gui_camera;
	}

	public static float GetRootScale () {
		return GetRoot().transform.lossyScale.x;
	}

	/// <summary>
	/// The top object of the loaded game scene.
	/// </summary>
	public static GameObject GetSceneRoot () {
		return GameObject.FindWithTag("scene_root");
	}

	public static void CallIfNotNull (this Delegate fun, params object[] args) {
		if (fun == null) return;
		try {
			fun.DynamicInvoke(args);
		} catch (TargetInvocationException e) {
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	/// <summary>
	/// Stops game time and listener-paused sounds; tweens and waits on unscaled time go on.
	/// </summary>
	public static void SetPause (bool do_pause) {
		is_paused = do_pause;
		Time.timeScale = do_pause ? 0 : 1;
		AudioListener.pause = do_pause;
		if (OnChangePauseState != null) OnChangePauseState(do_pause);
	}

	public static void TransitionToNamedSnapshot (AudioMixer mixer, string snapshot_name, float time = 0) {
		mixer.FindSnapshot(snapshot_name).TransitionTo(time);
	}

	/// <summary>
	/// Wraps value into [min, max], max included.
	/// </summary>
	public static int Wrap (int value, int min, int max) {
		int range = max - min + 1;
		return min + ((value - min) % range + range) % range;
	}

	public static float Wrap (float value, float min, float max) {
		float range = max - min;
		return min + ((value - min) % range + range) % range;
	}

	public static bool IsInRange (float value, float min, float max) {
		return value >= min && value <= max;
	}

	/// <summary>
	/// Whichever has the larger magnitude, sign kept.
	/// </summary>
	public static float MaxAbs (float a, float b) {
		return Mathf.Abs(a) >= Mathf.Abs(b) ? a : b;
	}

	public static double ToUnixEpoch (DateTime t) {
		return (t.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}

	/// <summary>
	/// Runs over a snapshot of the children, so fn may despawn or reparent them.
	/// </summary>
	public static void ForEachChild (Transform parent, Action<Transform> fn) {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in parent) children.Add(child);
		foreach (Transform child in children) fn(child);
	}

	public static void DestroyAllChildren (GameObject go) {
		ForEachChild(go.transform, child => UnityEngine.Object.Destroy(child.gameObject));
	}

	public static void DespawnAllChildren (GameObject go) {
		ForEachChild(go.transform, child => LeanPool.Despawn(child.gameObject));
	}

	public static IEnumerator WaitForCond (Func<bool> cond) {
		while (!cond()) yield return null;
	}

	public static IEnumerator WaitForUnscaledSeconds (float seconds) {
		float end_time = Time.unscaledTime + seconds;
		while (Time.unscaledTime < end_time) yield return null;
	}

	/// <summary>
	/// Signed angle in degrees from a to b about axis, in (-180, 180].
	/// </summary>
	public static float AngleSigned (Vector3 a, Vector3 b, Vector3 axis) {
		return Mathf.Atan2(Vector3.Dot(axis, Vector3.Cross(a, b)), Vector3.Dot(a, b)) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// The Catmull-Rom point between p1 and p2 at t in 0..1.
	/// </summary>
	public static Vector3 CatmullRom (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) {
		float t2 = t * t;
		float t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	public static T Choose<T> (params T[] options) {
		return options[UnityEngine.Random.Range(0, options.Length)];
	}

	public static void Shuffle<T> (IList<T> list) {
		for (int i = list.Count - 1; i > 0; i--) {
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	public static T DeepCopy<T> (T obj) {
		return JsonUtility.FromJson<T>(JsonUtility.ToJson(obj));
	}

	public static T[] GetComponentsInChildrenRecursive<T> (GameObject go) where T : Component {
		return go.GetComponentsInChildren<T>(true);
	}

	/// <summary>
	/// The canvas-local position of a world point seen by cam, from the canvas centre.
	/// </summary>
	public static Vector3 WorldToCanvas (Camera cam, RectTransform canvas_rect, Vector3 world_pos) {
		Vector3 vp = cam.WorldToViewportPoint(world_pos);
		return new Vector3((vp.x - 0.5f) * canvas_rect.sizeDelta.x, (vp.y - 0.5f) * canvas_rect.sizeDelta.y, 0);
	}
}
