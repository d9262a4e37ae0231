using UnityEngine;

/// <summary>
/// A line segment between two local points.
/// </summary>
public struct Segment {
	public Vector2 start;
	public Vector2 end;

	public Segment (Vector2 start, Vector2 end) {
		this.start = start;
		this.end = end;
	}
}
