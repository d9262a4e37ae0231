/*
 * Stores only a reference to the object to follow, with no behavior.
 */
using UnityEngine;

public class Follower : MonoBehaviour {
  public GameObject to_follow;
}
