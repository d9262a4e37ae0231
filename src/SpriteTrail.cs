/*
 * Leaves a fading trail behind a sprite. At a fixed rate it spawns a pooled copy of the trail
 * element, placed at this object's position with this sprite's current image at 60% alpha, and
 * FadeAndDespawnSprite fades it out. Copies sit under one holder object beneath the shared root,
 * so they do not follow this object, and Clear hides and despawns them all.
 */
using UnityEngine;
using Lean;
using DG.Tweening;

public class SpriteTrail : MonoBehaviour {

	public float frequency;

	public GameObject sprite_trail_element_fab;

	float last_spawn_time = -1;

	float next_sorting_order;

	GameObject trail_root_go;

	void Start () {
		trail_root_go = new GameObject();
		trail_root_go.transform.SetParent(Util.GetRoot().transform, false);
	}

	void FixedUpdate () {

		// With a frequency of 10, the period is 0.1 s, so a copy spawns at most every 0.1 s and
		// fades over 0.5 s. The -1 start value makes the first physics step spawn a copy at once.
		float period = 1 / frequency;
		if (Time.time - last_spawn_time >= period || last_spawn_time == -1) {
			last_spawn_time = Time.time;
			var sprite_trail_element_go = LeanPool.Spawn(sprite_trail_element_fab);
			sprite_trail_element_go.transform.SetParent(trail_root_go.transform, false);
			sprite_trail_element_go.transform.position = transform.position;
			sprite_trail_element_go.GetComponent<SpriteRenderer>().sprite = GetComponent<SpriteRenderer>().sprite;
			sprite_trail_element_go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);
			sprite_trail_element_go.GetComponent<SpriteRenderer>().sortingOrder = (int)next_sorting_order;
			sprite_trail_element_go.GetComponent<FadeAndDespawnSprite>().Reset();
			sprite_trail_element_go.GetComponent<FadeAndDespawnSprite>().fade_length = 5 * period;
			// Rising order draws newer copies over older ones.
			// The renderer's sorting order is 16-bit, so the count wraps before it overflows.
			next_sorting_order = (next_sorting_order + 1) % short.MaxValue;
		}
	}

	public void Clear () {
		if (trail_root_go == null) return;
		Util.ForEachChild(trail_root_go.transform, child => {
			child.GetComponent<SpriteRenderer>().color = Color.clear;
			LeanPool.Despawn(child.gameObject);
		});
	}
}
