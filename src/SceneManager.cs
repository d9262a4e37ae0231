using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Swaps game scenes under the persistent root. A scene is loaded additively and its top object is
/// tagged "scene_root"; root, cameras, root canvas and profile stay.
/// </summary>
public class SceneManager : MonoBehaviour {

	public VerticalShutterTransition vertical_shutter_fab;
	public float shutter_time = 0.5f;
	public float slide_time = 0.25f;

	public bool is_transitioning { get; private set; }

	public void ChangeScene (string scene_name, SceneTransition transition, System.Action on_complete = null) {
		if (is_transitioning) return;
		is_transitioning = true;
		StartCoroutine(DoChangeScene(scene_name, transition, on_complete));
	}

	IEnumerator DoChangeScene (string scene_name, SceneTransition transition, System.Action on_complete) {
		// Starting a coroutine runs it up to its first yield, so the swap never happens inside the
		// caller, which may belong to the old scene.
		yield return null;
		VerticalShutterTransition shutter = null;
		if (transition == SceneTransition.VERTICAL_SHUTTER_TRANSITION) {
			shutter = Instantiate(vertical_shutter_fab);
			shutter.transform.SetParent(Util.GetRootCanvas().transform, false);
			yield return shutter.Close(shutter_time);
		}

		GameObject old_root = Util.GetSceneRoot();
		if (old_root != null) {
			Destroy(old_root);
			// The old scene is gone at the end of this frame, before the new one loads.
			yield return null;
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene(scene_name, LoadSceneMode.Additive);
		// A Dependency (e.g. ProfileDependency) holds the new scene back until it is ready.
		yield return Util.WaitForCond(() => System.Array.TrueForAll(FindObjectsOfType<Dependency>(), d => d.IsReady()));

		if (shutter != null) {
			yield return shutter.Open(() => Destroy(shutter.gameObject), shutter_time);
		} else if (transition != SceneTransition.NONE) {
			yield return Util.WaitForUnscaledSeconds(slide_time);
		}

		is_transitioning = false;
		Util.CallIfNotNull(on_complete);
	}
}
