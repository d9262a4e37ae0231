/*
 * Detects the yoyo touching a polygon outline without physics. Start turns the PolygonCollider2D's
 * points into a closed ring of local-space segments. Each Update transforms them to world space
 * and compares the yoyo's distance to each segment against its radius. on_collision_begin fires
 * only on the frame contact starts, and is_in_contact tracks whether any segment is in range.
 */
using UnityEngine;
using System.Collections.Generic;

public class PolygonalYoyoCollider : MonoBehaviour {
  public delegate void OnCollisionBeginFun(YoyoBody yoyo);
  public event OnCollisionBeginFun on_collision_begin;

  public float radius = 0.0f;
  public YoyoBody yoyo;
  public bool is_in_contact = false;

  List<Segment> segments = new List<Segment>();

  GameObject root_go;

  void Start() {
    Reset();
    PolygonCollider2D poly = GetComponent<PolygonCollider2D>();
    // Joins consecutive points, then the last point back to the first to close the outline; the
    // collider needs at least one point.
    for (int i = 0; i < poly.points.Length-1; i++) {
      segments.Add(
        new Segment(
          new Vector2((poly.points[i+0].x), poly.points[i+0].y),
          new Vector2((poly.points[i+1].x), poly.points[i+1].y)
        )
      );
    }
    segments.Add(
      new Segment(
        new Vector2((poly.points[poly.points.Length-1].x), poly.points[poly.points.Length-1].y),
        new Vector2((poly.points[0].x), poly.points[0].y)
      )
    );
  }

  void Update() {
    float scale = root_go.transform.lossyScale.x;
    for (int i = 0; i < segments.Count; i++) {
      Vector3 p0 = transform.TransformPoint(segments[i].start);
      Vector3 p1 = transform.TransformPoint(segments[i].end);

      Vector3 point = Mathfx.NearestPointStrict(p0, p1, yoyo.transform.position);

      // The first segment within yoyo_radius ends the scan, so the event fires at most once per
      // frame.
      if (Vector3.Distance(point, yoyo.transform.position) < yoyo.yoyo_radius) {
        if (!is_in_contact) {
          Util.CallIfNotNull(on_collision_begin, yoyo);
        }
        is_in_contact = true;
        return;
      }
    }
    is_in_contact = false;
  }

  /// <summary>
  /// Refetches the yoyo and root objects; the segments are not rebuilt.
  /// </summary>
  public void Reset() {
    yoyo = Util.GetYoyoBody();
    root_go = Util.GetRoot();
  }
}
