/*
 * Gives a float's fractional part, keeping its sign: -1.25 gives -0.25.
 */
using UnityEngine;

public static class PPMath
{
	public static float frac(float f)
	{
		return f % 1;
	}
}
