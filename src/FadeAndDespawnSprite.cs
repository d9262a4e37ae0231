/*
 * Fades a SpriteRenderer's alpha to zero after an unscaled delay, then despawns its object to the
 * Lean pool; is_running allows one fade at a time and is cleared by Reset, OnDisable and the
 * fade's end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Lean;

public class FadeAndDespawnSprite : MonoBehaviour {
  public bool start_on_start;
  public float fade_length = 1f;
  public float delay;

  bool is_running;

  void Start() {
    if(start_on_start) {
      StartFade();
    }
  }

  /// <summary>
  /// Stops any running fade, clears the flag and reruns Start, which fades again only when
  /// start_on_start is set.
  /// </summary>
  public void Reset() {
    if (is_running) {
      StopAllCoroutines();
    }
    is_running = false;
    Start();
  }

  public void StartFade() {
    // Unity cannot start a coroutine on an inactive object, so the call is skipped then.
    if (gameObject.activeInHierarchy) {
      StartCoroutine("FadeAndDoIt");
    }
  }

  void OnDisable() {
    is_running = false;
  }

  IEnumerator FadeAndDoIt() {
    if (is_running) {
      yield break;
    }
    is_running = true;

    float fade_steps_per_second = 30f;
    float frame_time = 1/fade_steps_per_second;

    yield return Util.WaitForUnscaledSeconds(delay);

    var old_color = GetComponent<SpriteRenderer>().color;

    // Loop until the color matches our end color
    float cur_alpha = old_color.a;
    while(cur_alpha > 0) {
      var new_color = new Color(old_color.r, old_color.g, old_color.b);
      cur_alpha -= old_color.a * (frame_time / fade_length);
      new_color.a = cur_alpha;
      GetComponent<SpriteRenderer>().color = new_color;
      yield return Util.WaitForUnscaledSeconds(frame_time);
    }

    is_running = false;
    if(gameObject.activeInHierarchy) {
      LeanPool.Despawn(gameObject);
    }
  }
}
