/*
 * Fades a UI Text's alpha to zero three seconds after StartFade, then destroys its object; delay
 * and fade_length are private and fixed in code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FadeAndDestroy : MonoBehaviour {
  public bool start_on_start;
  float delay = 3;
  float fade_length = 1;

  void Start() {
    if(start_on_start) {
      StartFade();
    }
  }

  public void Reset() {
    Start();
  }

  public void StartFade() {
    StartCoroutine("FadeAndDoIt");
  }

  IEnumerator FadeAndDoIt() {
    float fade_steps_per_second = 30f;
    float frame_time = 1/fade_steps_per_second;

    yield return new WaitForSeconds(delay);

    Color old_color = GetComponent<Text>().color;

    // Loop until the color matches our end color
    float cur_alpha = old_color.a;
    while(cur_alpha > 0) {
      Color new_color = new Color(old_color.r, old_color.g, old_color.b);
      // Takes 1/30 per step whatever the starting alpha, so text at alpha 0.5 clears in about 0.5
      // s with fade_length 1.
      cur_alpha -= frame_time/fade_length;
      new_color.a = cur_alpha;
      GetComponent<Text>().color = new_color;
      yield return new WaitForSeconds(frame_time);
    }

    Destroy(gameObject);
  }
}
