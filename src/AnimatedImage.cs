/*
 * Flip-book animation on a UI Image at a fixed fps, optionally driven by unscaled time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AnimatedImage : MonoBehaviour
{
	public List<Sprite> frames;
	public float fps;
	public bool use_unscaled_time = false;

	private float spf;
	private float time_accum = 0f;
	private int cur_frame_idx = 0;

	void Start ()
	{
		spf = 1f / fps;
		GetComponent<Image>().sprite = frames[0];
        GetComponent<Image>().SetNativeSize();
    }
	
	void Update ()
	{
		time_accum += use_unscaled_time ? Time.unscaledDeltaTime : Time.deltaTime;
		if (time_accum > spf)
		{
			// Several frames can pass in one update: at 10 fps with 0.25 accumulated it advances 2
			// frames and keeps 0.05.
			int frames_to_increment = Mathf.FloorToInt(time_accum / spf);
			cur_frame_idx = Util.Wrap(cur_frame_idx + frames_to_increment, 0, frames.Count - 1);
			GetComponent<Image>().sprite = frames[cur_frame_idx];
			time_accum -= frames_to_increment * spf;
		}
	}
}
