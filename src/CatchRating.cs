/*
 * Holds one catch grade: its id, display text, point value and a relaunch velocity multiplier that
 * defaults to 1.
 */
using UnityEngine;

public class CatchRating {
  public CatchRatingID rating_id;
	public string str;
  public float value;
  public float relaunch_multi;
	public CatchRating (CatchRatingID rating_id, string str,  float value, float relaunch_multi = 1) {
    this.rating_id = rating_id;
		this.str = str;
		this.value = value;
    this.relaunch_multi = relaunch_multi;
	}
}
