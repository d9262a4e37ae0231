/*
 * Fades a UI Image's alpha to zero after an unscaled delay, then despawns its object to the Lean
 * pool; the fade starts from Start when start_on_start is set, or from StartFade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lean;

public class FadeAndDespawnImage : MonoBehaviour {
  public bool start_on_start;
  public float fade_length = 1f;
  public float delay;

  bool has_run;

  void Start() {
    if(start_on_start) {
      StartFade();
    }
  }

  /// <summary>
  /// Reruns Start only once a fade has finished, so a respawned pooled object fades again.
  /// </summary>
  public void Reset() {
    if (has_run) {
      Start();
    }
  }

  public void StartFade() {
    StartCoroutine("FadeAndDoIt");
  }

  IEnumerator FadeAndDoIt() {
    float fade_steps_per_second = 30f;
    float frame_time = 1/fade_steps_per_second;

    yield return Util.WaitForUnscaledSeconds(delay);

    var old_color = GetComponent<Image>().color;

    // Loop until the color matches our end color
    float cur_alpha = old_color.a;
    while(cur_alpha > 0) {
      var new_color = new Color(old_color.r, old_color.g, old_color.b);
      // Removes the starting alpha times the step's share of fade_length; with alpha 1 and
      // fade_length 1, each 1/30 s step takes about 0.033.
      cur_alpha -= old_color.a * (frame_time / fade_length);
      new_color.a = cur_alpha;
      GetComponent<Image>().color = new_color;
      yield return new WaitForSeconds(frame_time);
    }

    has_run = true;
    LeanPool.Despawn(gameObject);
  }
}
