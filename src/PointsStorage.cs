/*
 * Holds a running integer point count and fires OnPointsChanged with the new and old values on
 * every AddPoints or Reset, even when the value does not change.
 */
using UnityEngine;

public class PointsStorage : MonoBehaviour {
  public delegate void OnPointsChangedFun(int nv, int ov);
  public event OnPointsChangedFun OnPointsChanged;

  int points = 0;

  public int GetNumPoints() {
    return points;
  }

  public void AddPoints(int n) {
    int old_points = points;
    points += n;
    if (OnPointsChanged != null) {
      OnPointsChanged(points, old_points);
    }
  }

  public void Reset() {
    int old_points = points;
    points = 0;
    if (OnPointsChanged != null) {
      OnPointsChanged(points, old_points);
    }
  }
}
