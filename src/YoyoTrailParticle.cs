/*
 * Plays its animation from a random start point, moves each physics step by its own velocity while
 * a constant downward gravity of 8 bends its path, and destroys itself after four lengths of its
 * first animation clip; Init starts all of this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class YoyoTrailParticle : MonoBehaviour {
  private float anim_length;
  public Vector2 vel = new Vector2(0, 0);
  private Vector2 gravity = new Vector2(0f, -8f);
  // Use this for initialization
  public void Init (Vector2 vel) {
    this.vel = vel;
    this.anim_length = this.GetComponent<Animator>().runtimeAnimatorController.animationClips[0].length * 4;
    this.GetComponent<Animator>().Play("animate", 0, Random.value);
    this.StartCoroutine("Lifetime");
  }

  IEnumerator Lifetime() {
    yield return new WaitForSeconds(this.anim_length);
    Object.Destroy(this.gameObject);
  }

  void FixedUpdate () {
    this.transform.localPosition += (Vector3) this.vel * Time.fixedDeltaTime;
    this.vel += this.gravity * Time.fixedDeltaTime;
  }
}
