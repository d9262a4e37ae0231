using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

// The Unity player's part: builds the startup scene, runs the game at 40 frames a second and
// reads commands from standard input, one a line (see README).
public static class Program {

	static GameObject scene_root;
	static Vector2 touch;

	static void Main () {
		// The sign-up form writes to the device's storage, which an Android device has.
		try { Directory.CreateDirectory("/sdcard"); } catch (Exception e) { Debug.LogWarning(e.Message); }
		Scenes.BuildStartup();
		Run(3);
		string line;
		while ((line = Console.ReadLine()) != null && Do(line)) { }
	}

	// One typed command, then a few frames so it lands; false on quit.
	public static bool Do (string line) {
		bool go_on = Command(line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
		if (go_on) Run(3);
		return go_on;
	}

	// Runs frames; prints a line when the scene (its top object tagged "scene_root") changes.
	public static void Run (int frames) {
		for (int i = 0; i < frames; i++) {
			EngineHost.Frame();
			var root = GameObject.FindWithTag("scene_root");
			if (root != scene_root && root) Console.WriteLine("[scene] " + root.name);
			scene_root = root;
		}
	}

	static bool Command (string[] words) {
		try { return Execute(words); }
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Console.WriteLine("[host] bad command: " + string.Join(" ", words));
			return true;
		}
	}

	static bool Execute (string[] words) {
		float Number (int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
		switch (words.Length > 0 ? words[0] : "") {
			case "": return true;
			case "quit": return false;
			case "wait": Run(Mathf.RoundToInt(Number(1) / EngineHost.frameDelta)); return true;
			case "tree": foreach (var go in EngineHost.SceneObjects.Where(g => !g.transform.parent && g.activeSelf)) Print(go.transform, 0); return true;
			case "press": Touch(new Vector2(Number(1), Number(2)), TouchPhase.Began); return true;
			case "drag": Touch(new Vector2(Number(1), Number(2)), TouchPhase.Moved); return true;
			case "release": Touch(touch, TouchPhase.Ended); return true;
			case "leave": EngineHost.ApplicationPause(true); return true;
			case "return": EngineHost.ApplicationPause(false); return true;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
				Run(1);
				return true;
			case "click":
			case "type":
				var target = GameObject.Find(words[1]);
				if (!target) Console.WriteLine("[host] no active object named " + words[1]);
				else if (words[0] == "click") StandaloneInputModule.Click(target);
				else if (target.GetComponent<InputField>() is InputField field) {
					field.text = words.Length > 2 ? words[2] : "";
					field.onEndEdit.Invoke(field.text);
				} else Console.WriteLine("[host] " + words[1] + " is not an input field");
				return true;
		}
		Console.WriteLine("[host] unknown command: " + string.Join(" ", words));
		return true;
	}

	static void Touch (Vector2 at, TouchPhase phase) {
		touch = at;
		Input.SetTouch(at, phase);
		Run(2);
	}

	// One active object a line, indented by depth: name, screen position (through the camera that
	// renders it) and its text; a run of like-named leaf siblings is shown once with its count.
	static void Print (Transform t, int depth) {
		Vector2 at = ScreenPoint(t);
		var line = new StringBuilder().Append(' ', 2 * depth).Append(t.name).AppendFormat(CultureInfo.InvariantCulture, " ({0:0}, {1:0})", at.x, at.y);
		string text = t.GetComponent<OutlinedText>()?.text ?? t.GetComponent<Text>()?.text ?? t.GetComponent<TMP_Text>()?.text;
		if (text != null) line.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
		Console.WriteLine(line);
		int same = 0;
		for (int i = 0; i < t.childCount; i++) {
			var c = t.GetChild(i);
			if (!c.gameObject.activeSelf) continue;
			bool leaf_twin = c.childCount == 0 && i + 1 < t.childCount && t.GetChild(i + 1).name == c.name && t.GetChild(i + 1).childCount == 0;
			if (leaf_twin) { same++; continue; }
			Print(c, depth + 1);
			if (same > 0) Console.WriteLine(new string(' ', 2 * depth + 2) + "(x" + (same + 1) + ")");
			same = 0;
		}
	}

	// Where an object shows on the screen, through the camera that renders it.
	public static Vector2 ScreenPoint (Transform t) {
		Canvas canvas = null;
		for (var p = t; p; p = p.parent) canvas = p.GetComponent<Canvas>() ?? canvas;
		var cam = canvas ? (canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera ?? Camera.main) : Camera.main;
		var rt = t as RectTransform;
		return RectTransformUtility.WorldToScreenPoint(cam, rt ? rt.TransformPoint(rt.rect.center) : t.position);
	}
}
