/*
 * Stops the yoyo and explodes its Yoyo parent whenever it begins colliding with this wedge's
 * collider.
 */
using UnityEngine;
using DG.Tweening;

public class Wedge : MonoBehaviour {
    void Start() {
        GetComponent<PolygonalYoyoCollider>().on_collision_begin += (yoyo) => {
            yoyo.velocity = Vector2.zero;
            yoyo.turbo = Vector2.zero;
            yoyo.GetComponentInParent<Yoyo>().Explode(ExplosionType.NONE_SPECIFIED);
        };
    }
}
