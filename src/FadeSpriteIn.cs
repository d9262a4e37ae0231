/*
 * Raises a SpriteRenderer's alpha toward target_a over duration seconds in 16 ms steps, starting
 * from Start when start_on_start is set; Reset reruns it once it has run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FadeSpriteIn : MonoBehaviour {
  public bool start_on_start = true;
  public float duration = 1f;
  public float target_a = 1f;
  bool is_dirty;

  void Start() {
    if (start_on_start) {
      StartCoroutine("DoFade");
    }
  }

  public void Reset() {
    if(is_dirty) {
      is_dirty = false;
      Start();
    }
  }

  IEnumerator DoFade() {
    is_dirty = true;
    float step_dur = 0.016f;
    var sprite = GetComponent<SpriteRenderer>();
    float og_alpha = sprite.color.a;
    float diff = target_a - og_alpha;
    float aps = diff / duration;
    bool is_done = false;
    int step_num = 1;
    while(!is_done) {
      // Alpha comes from the start value and step count, not from adding up steps; from 0 to 1
      // over 1 s, step 10 gives 0.16.
      float new_alpha = og_alpha + aps*step_dur*step_num;
      if(new_alpha >= target_a) {
        new_alpha = target_a;
        is_done = true;
      }
      sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, new_alpha);
      step_num++;
      yield return new WaitForSeconds(step_dur);
    }
  }
}
