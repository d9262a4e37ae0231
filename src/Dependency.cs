/*
 * Overridable readiness check that by default always reports ready.
 */
using UnityEngine;

public class Dependency : MonoBehaviour
{
	public virtual bool IsReady()
	{
		return true;
	}
}
