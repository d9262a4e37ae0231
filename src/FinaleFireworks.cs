/*
 * Plays a finale as a coroutine Start: thank-you text and two fireworks on the GUI canvas with
 * launch and explosion sounds, then resets the demo through RootController about 6.4 s later.
 */
using System.Collections;
using UnityEngine;

public class FinaleFireworks : MonoBehaviour {
  public GameObject firework_0_fab;
  public GameObject firework_1_fab;
  public GameObject thanks_text_fab;
  public AudioClip fireworks_launch_clip;
  public AudioClip fireworks_explode_0_clip;
  public AudioClip fireworks_explode_1_clip;

  private IEnumerator Start() {
    var gui_canvas_go = Util.GetGUICanvas().gameObject;
    var root_go = Util.GetRoot();
    // Each instance is parented with worldPositionStays false, so it keeps its prefab's local
    // layout under the canvas.
    var thanks_text_go = Instantiate(thanks_text_fab);
    thanks_text_go.transform.SetParent(gui_canvas_go.transform, false);
    root_go.GetComponent<AudioPlayer>().Play(fireworks_launch_clip);
    var firework_0_go = Instantiate(firework_0_fab);
    firework_0_go.transform.SetParent(gui_canvas_go.transform, false);

    // These waits use scaled time, so the sequence stretches or stalls with Time.timeScale.
    yield return new WaitForSeconds(1);
    root_go.GetComponent<AudioPlayer>().Play(fireworks_explode_0_clip);

    var firework_1_go = Instantiate(firework_1_fab);
    firework_1_go.transform.SetParent(gui_canvas_go.transform, false);

    yield return new WaitForSeconds(1.4f);
    root_go.GetComponent<AudioPlayer>().Play(fireworks_explode_1_clip);

    yield return new WaitForSeconds(4);

    root_go.GetComponent<RootController>().ResetDemo();
  }
}
