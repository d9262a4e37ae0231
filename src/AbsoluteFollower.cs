/*
 * Each frame copies the target's x and y onto this object, keeping its own z.
 */
using UnityEngine;

public class AbsoluteFollower : MonoBehaviour 
{
	public Transform to_follow;

	void Update ()
	{
		this.transform.position = new Vector3 (to_follow.position.x, to_follow.position.y, this.transform.position.z);
	}
}
