/*
 * Fades a sprite in to alpha 0.25 while the yoyo's combined vertical speed is at least
 * minimum_vel, fades it out and hides the renderer below that, and turns it 180 degrees while the
 * yoyo falls. is_faded records the target of the last fade, not the current alpha.
 * FadeOutAndDisable stops the speed checks until FadeInAndEnable, which fades to 0.75, or Reset.
 */
using UnityEngine;
using DG.Tweening;

public class fgFX : MonoBehaviour {
	public YoyoBody yoyo;
	private bool is_faded = false;
	private bool is_disabled = false;
	public float minimum_vel = 14;
	private float fade_in_dur = 0.65f;
	private float fade_out_dur = 0.50f;
	/// <summary>
	/// Mathf.Sign never gives -2, so the first Update always sets the rotation.
	/// </summary>
	private int last_frame_dir = -2;

	void Start () {
		this.yoyo = Util.GetYoyoBody();
		this.is_faded = (this.GetComponent<SpriteRenderer>().color.a == 0);

		this.GetComponent<SpriteRenderer>().enabled = !this.is_faded;
	}
	// Update is called once per frame
	void Update () {
		if (this.is_disabled) {
			return;
		}

		if (this.is_faded && Mathf.Abs(yoyo.velocity.y + yoyo.turbo.y) >= this.minimum_vel)  { // If fade is true and speed is correct
			this.GetComponent<SpriteRenderer>().enabled = true;
			// A fade-out still running would hide the renderer when it ends.
			this.GetComponent<SpriteRenderer>().DOKill();
			this.GetComponent<SpriteRenderer>().DOFade(0.25f, this.fade_in_dur);
			this.is_faded = false;
		} else if (!this.is_faded && Mathf.Abs (yoyo.velocity.y + yoyo.turbo.y) < this.minimum_vel)  { // If fade is false and speed is incorrect
				this.GetComponent<SpriteRenderer>().DOFade(0.0f, this.fade_out_dur).OnComplete(() => {
				this.GetComponent<SpriteRenderer>().enabled = false;
			});
			this.is_faded = true;
		}

		// Only velocity counts here, not turbo, and Mathf.Sign gives 1 for 0, so a still yoyo
		// faces up.
		int current_dir = (int) Mathf.Sign(yoyo.velocity.y);
		if (current_dir != this.last_frame_dir) {
			if (current_dir == 1) {
				this.transform.rotation = Quaternion.Euler(0, 0, 0);
			} else {
				this.transform.rotation = Quaternion.Euler(0, 0, 180);
			}
			this.last_frame_dir = current_dir;
		}
	}

	public void FadeOutAndDisable() {
		this.GetComponent<SpriteRenderer>().DOFade(0.0f, this.fade_out_dur).OnComplete(() => {
			this.GetComponent<SpriteRenderer>().enabled = false;
		});
		this.is_faded = true;
		this.is_disabled = true;
	}

	public void FadeInAndEnable() {
		this.GetComponent<SpriteRenderer>().enabled = true;
		// Kills a running fade-out whose completion would hide the renderer again.
		this.GetComponent<SpriteRenderer>().DOKill();
		this.GetComponent<SpriteRenderer>().DOFade(0.75f, this.fade_in_dur);
		this.is_faded = false;
		this.is_disabled = false;
	}

	public void Reset() {
		// Alpha drops to 0 at once, so the next speed check fades in from zero.
		this.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		this.is_faded = true;
		this.is_disabled = false;
		this.GetComponent<SpriteRenderer>().enabled = !this.is_faded;
		this.yoyo = Util.GetYoyoBody();
	}
}
