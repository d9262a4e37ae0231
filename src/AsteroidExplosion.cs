/*
 * Gives the explosion's Animator one of two controllers via Util.Choose. LARGE uses the large pair
 * and every other size the small pair.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AsteroidExplosion : MonoBehaviour
{
	public RuntimeAnimatorController large_0;
	public RuntimeAnimatorController large_1;
	public RuntimeAnimatorController small_0;
	public RuntimeAnimatorController small_1;

	public void SetSize (AsteroidSize size)
	{
		RuntimeAnimatorController rac;
		if (size == AsteroidSize.LARGE)
		{
			rac = Util.Choose(large_0, large_1);
		}
        else
		{
			rac = Util.Choose(small_0, small_1);
		}

		GetComponent<Animator>().runtimeAnimatorController = rac;
	}
}
