/*
 * Maps the three slow TimeScale values to speed factors from 0.2 to 0.4, and any other value gives
 * normal speed, 1.
 */
using UnityEngine;

public static class TimeScaleFuns {

	public static float ToFloat(this TimeScale time_scale) {
		if (time_scale == TimeScale.VV_SLOW) {
			return 0.2f;
		} else if (time_scale == TimeScale.V_SLOW) {
			return 0.3f;
		} else if (time_scale == TimeScale.SLOW) {
			return 0.4f;
		} else {
			return 1;
		}
	}
}
