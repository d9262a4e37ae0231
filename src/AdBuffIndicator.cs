/*
 * Shrinks a 36-wide bar as the buff's 600-unit window since the last ad buff elapses, then
 * destroys itself.
 */
using UnityEngine;
using System;

public class AdBuffIndicator : MonoBehaviour 
{
	public RectTransform color_mask;

	void Update ()
	{

		double time_left = 1 - (Util.ToUnixEpoch(DateTime.Now) - Util.GetProfile().data.last_ad_gold_buff_time) / 600d;
		color_mask.sizeDelta = new Vector2(36 * (float)time_left, 40);

		if (time_left <= 0)
		{
			Destroy(gameObject);
		}
	}
}
