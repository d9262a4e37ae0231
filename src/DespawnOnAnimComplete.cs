/*
 * Returns the object to the pool once the base layer's current animation state has played through
 * once.
 */
using UnityEngine;

public class DespawnOnAnimComplete : MonoBehaviour
{
	void Update()
	{
		if( GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 )
		{
			Lean.LeanPool.Despawn( gameObject );
		}
	}
}
