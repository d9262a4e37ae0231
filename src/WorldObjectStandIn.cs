/*
 * Holds editable prefab, layer, group, sprite name and height values on a GameObject.
 */
using UnityEngine;

public class WorldObjectStandIn : MonoBehaviour {

	public string prefab;
	public int layer = 0;  // 0 or negative
	public string group;
	public string sprite_name;
	public float height;
}
