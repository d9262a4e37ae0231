/*
 * Axis-aligned 2D box stored as two corners. The static builders keep the per-axis minimum in
 * bottom_left and the maximum in top_right, so boxes they return never have bottom_left above
 * top_right.
 */
using System.Collections.Generic;
using UnityEngine;

public struct AABB
{
	public Vector2 bottom_left;
	public Vector2 top_right;
	
	public AABB (Vector2 bottom_left, Vector2 top_right)
	{
		this.bottom_left = bottom_left;
		this.top_right = top_right;
	}

	public float GetWidth ()
	{
		// Abs keeps the width non-negative even for a box built directly with swapped corners.
		return Mathf.Abs (top_right.x - bottom_left.x);
	}

	public float GetHeight ()
	{
		return Mathf.Abs (top_right.y - bottom_left.y);
	}

	public static AABB CalculateAABB (List<Vector2> points)
	{
		// Both corners start at the first point, so the list needs at least one entry.
		Vector2 tmp_bl = points [0];
		Vector2 tmp_tr = points [0];

		for (int i = 1; i < points.Count; i++) {
			if (points [i].x < tmp_bl.x)
				tmp_bl.x = points [i].x;
			if (points [i].y < tmp_bl.y)
				tmp_bl.y = points [i].y;

			if (points [i].x > tmp_tr.x)
				tmp_tr.x = points [i].x;
			if (points [i].y > tmp_tr.y)
				tmp_tr.y = points [i].y;
		}

		return new AABB (tmp_bl, tmp_tr);
	}


	public static AABB CalculateAABB (Vector2 a, Vector2 b)
	{
		Vector2 tmp_bl = a;
		Vector2 tmp_tr = a;

		if (b.x < tmp_bl.x)
			tmp_bl.x = b.x;
		if (b.x > tmp_tr.x)
			tmp_tr.x = b.x;
		if (b.y < tmp_bl.y)
			tmp_bl.y = b.y;
		if (b.y > tmp_tr.y)
			tmp_tr.y = b.y;

		return new AABB (tmp_bl, tmp_tr);
	}

}
