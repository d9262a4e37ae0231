/*
 * Detects overlap between this object and the yoyo by distance in the root's local space, and
 * fires on_collision_begin only on the first frame of each contact. Reset, called in Start, caches
 * the yoyo and root that Update relies on.
 */
using UnityEngine;

// checks for collision against a yoyo and fires collision events.
public class CircularYoyoCollider : MonoBehaviour {
  public float radius;
  public YoyoBody yoyo;
  public bool is_in_contact;
  GameObject root_go;

  public delegate void OnCollisionBeginFun(YoyoBody yoyo);
  public event OnCollisionBeginFun on_collision_begin;

  void Start() {
    Reset();
  }

  void Update() { 
    // check for collisions against the yoyo
    float scale = root_go.transform.lossyScale.x;
    // The yoyo's radius is divided by the root scale to match the root-local distance. The
    // collider's radius is used as is.
    if (Vector3.Distance(root_go.transform.InverseTransformPoint(transform.position), yoyo.transform.localPosition) <= radius + (yoyo.yoyo_radius / scale)) {
      if (!is_in_contact) { 
        // Leaving contact clears is_in_contact, so the next entry fires the event again.
        Util.CallIfNotNull(on_collision_begin, yoyo);
      }
      is_in_contact = true;
    } else {
      is_in_contact = false;
    }
  }

  void OnDrawGizmos() {
    float scale = 1f;
    if (root_go != null) {
      scale = root_go.transform.lossyScale.x;
    }
    // Scales the gizmo back to world size; before Reset runs, it assumes scale 1.
    Gizmos.DrawWireSphere(transform.position, radius * scale);
  }

  public void Reset() { 
    yoyo = Util.GetYoyoBody();
    root_go = Util.GetRoot();
  }
}
