/*
 * Destroys the object once the base layer's current animation state has played through once.
 */
using UnityEngine;

public class DestroyOnAnimComplete : MonoBehaviour
{
	void Update()
	{
		if( GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1 )
		{
			Destroy( gameObject );
		}
	}
}
