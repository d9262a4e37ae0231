using UnityEngine;

public class Parallax : MonoBehaviour
{
	public Transform observer;
	public float multiplier;
	public Vector2 layer_position;
	public Vector2 observer_home = new Vector2(0, 0);	// the observer will be clamped between this and the end of its animation.

	public void ForceSync()
	{
		OnObserverChangePosition(observer.position, observer.position);
	}

	private void OnObserverChangePosition(Vector3 old_position, Vector3 new_position)
	{
		if(!gameObject || !gameObject.activeSelf)
		{
			return;	// not a well controlled way to stop listening for observer events...
		}
		
		// Only y moves. E.g. observer y 10, home 4, multiplier 0.5, layer y 2 gives 2 + 6 * 0.5 =
		// 5.
		float rel_observer_offset = new_position.y - observer_home.y;
		
		transform.position = new Vector3(
			transform.position.x, 
			layer_position.y + rel_observer_offset * multiplier, 
			transform.position.z
		);
	}

	/// <summary>
	/// Each call adds one more subscription, and Cleanup removes one.
	/// </summary>
	public void Reset()
	{
		observer.GetComponent<TransformEvents>().on_change_position += OnObserverChangePosition;
		ForceSync();
	}

	private void Cleanup()
	{
		// The observer may already be destroyed during teardown.
		if(observer == null)
		{
			return;
		}
		
		observer.GetComponent<TransformEvents>().on_change_position -= OnObserverChangePosition;
	}

	private void OnDestroy()
	{
		Cleanup();
	}

	private void OnDespawn()
	{
		Cleanup();
	}
}
