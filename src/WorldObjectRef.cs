/*
 * Holds public references to a WorldObject and to a World on a GameObject.
 */
using UnityEngine;

public class WorldObjectRef : MonoBehaviour {

  public WorldObject wo;
	public World world;
}
