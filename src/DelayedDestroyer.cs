/*
 * Destroys its object delay unscaled seconds after Start, regardless of time scale.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DelayedDestroyer : MonoBehaviour
{
	public float delay;

	IEnumerator Start()
	{
		yield return Util.WaitForUnscaledSeconds( delay );
		GameObject.Destroy( gameObject );
	}
}
