using UnityEngine;

/// <summary>
/// Geometry helpers.
/// </summary>
public static class Mathfx {

	/// <summary>
	/// The point of the segment line_start..line_end nearest to point, clamped to the ends.
	/// </summary>
	public static Vector3 NearestPointStrict (Vector3 line_start, Vector3 line_end, Vector3 point) {
		Vector3 full = line_end - line_start;
		Vector3 dir = full.normalized;
		float d = Vector3.Dot(point - line_start, dir);
		return line_start + Mathf.Clamp(d, 0, full.magnitude) * dir;
	}
}
