/*
 * Mirrors Util.time_scale into the Animator's "speed" parameter at start and on every change, and
 * unsubscribes when destroyed.
 */
using UnityEngine;

public class AnimatorTimeScaler : MonoBehaviour 
{
	private Animator animator;

	void Start () 
	{
		this.animator = GetComponent<Animator> ();
		animator.SetFloat ("speed", Util.time_scale);
		Util.OnChangeTimeScale += TimeScaleChangeListener;
	}

	void TimeScaleChangeListener(float nv, float ov)
	{
		animator.SetFloat("speed", nv);
	}

    void OnDestroy()
	{
		Util.OnChangeTimeScale -= TimeScaleChangeListener;
	}
}
