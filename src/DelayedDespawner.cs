/*
 * Returns its object to the LeanPool after delay unscaled seconds. Calling Init again on a reused
 * instance restarts the wait.
 */
using UnityEngine;
using System.Collections;
using Lean;

public class DelayedDespawner : MonoBehaviour
{
	public float delay;

	void Start()
	{
		Init();
	}

	public void Init()
	{
		StopCoroutine( "DoInit" );
		StartCoroutine( "DoInit" );
	}

	IEnumerator DoInit()
	{
		yield return Util.WaitForUnscaledSeconds( delay );
		LeanPool.Despawn( gameObject );
	}
}
