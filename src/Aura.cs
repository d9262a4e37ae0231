/*
 * Glowing aura attached to the yoyo. It faces against the yoyo's combined vertical velocity and
 * turbo, cycles its child sprites through a colour ramp and slows its animators with time scale.
 * It also runs a looping sound from Init until it is destroyed or despawned into the pool.
 */
using UnityEngine;
using DG.Tweening;

public class Aura : MonoBehaviour
{
	public Texture2D color_ramp;
	public float x_offset;
	public float y_offset;
	public IntroloopAudio sfx;
	private float color_cursor = 0;

	private IntroloopPlayer introloop_player;

	void Awake ()
	{
		Util.OnChangeTimeScale += OnChangeTimeScaleListener;
		introloop_player = IntroloopPlayer.Instance;
	}

	void Update ()
	{
		var yoyo = this.transform.parent.gameObject;
		// Moving up puts the aura below the yoyo; otherwise it is turned 180 degrees and placed
		// above.
		if (yoyo.GetComponent<YoyoBody> ().velocity.y + yoyo.GetComponent<YoyoBody> ().turbo.y > 0)
		{
			this.transform.rotation = Quaternion.Euler (0, 0, 0);
			this.transform.localPosition = new Vector3 (x_offset, -y_offset, 0);
		}
		else
		{
			this.transform.rotation = Quaternion.Euler (0, 0, 180);
			this.transform.localPosition = new Vector3 (x_offset, y_offset, 0);
		}
	}

	void FixedUpdate ()
	{
		SpriteRenderer[] sprite_renderers = this.GetComponentsInChildren<SpriteRenderer> ();
		color_cursor += 1f * Time.fixedDeltaTime;
		int i = 2;
		foreach (SpriteRenderer sr in sprite_renderers)
		{
			// Children get staggered ramp positions and alpha 0.75, 0.5 and 0.25 in order. For
			// example, cursor 0.9 gives the first t as 1.15, wrapped to 0.15, which reads pixel 4.
			float t = color_cursor + i * 0.125f;
			if (t > 1)
			{
				t = PPMath.frac (t);
			}
			Color c = color_ramp.GetPixel ((int)(32f * t), 0);
			c = new Color (c.r, c.g, c.b, 0.75f - (2 - i) * 0.25f);
			sr.color = c;
			i--;
		}
	}

	public void Init()
	{
		introloop_player.Play(sfx);
	}

	public void PrettyDespawn(bool is_instant)
	{
		var ttl = is_instant ? 0f : 0.35f;
		DG.Tweening.Tweener last_tweener = null;
		Util.ForEachChild(transform, (child) =>
			{
				last_tweener = DG.Tweening.ShortcutExtensions43.DOFade(child.GetComponent<SpriteRenderer>(), 0, ttl);
			});

		// Expects at least one child, and the pool despawn waits only for the last child's fade.
		last_tweener.OnComplete(() =>
        {
			Lean.LeanPool.Despawn (this.gameObject, 0);
		});
	}

	void OnDestroyOrDespawn()
	{
		if (introloop_player != null)
		{
			introloop_player.StopFade(0.5f);
		}
		Util.OnChangeTimeScale -= OnChangeTimeScaleListener;
	}
	
	void OnDestroy ()
	{
		OnDestroyOrDespawn();
	}

	void OnDespawn ()
	{
		OnDestroyOrDespawn();
	}

	/// <summary>
	/// A reused aura listens again. Removing first keeps the first spawn, which Awake already
	/// subscribed, from listening twice.
	/// </summary>
	void OnSpawn ()
	{
		Util.OnChangeTimeScale -= OnChangeTimeScaleListener;
		Util.OnChangeTimeScale += OnChangeTimeScaleListener;
	}

	void OnChangeTimeScaleListener (float nv, float ov)
	{
		var animators = GetComponentsInChildren<Animator> ();
		foreach (Animator a in animators)
		{
			// Animators follow slow time down to half speed and never lower, so a scale of 0.01
			// gives 0.5.
			if (nv < 1)
			{
				a.speed = Mathf.Max (nv, 0.5f);
			}
			else
			{
				a.speed = 1;
			}
		}
	}
}
