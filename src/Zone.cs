/*
 * Zone pairs a length and time scale with an optional prefab; a static counter shared by all zones
 * gives ids from 0 in creation order.
 */
using UnityEngine;

public class Zone {
    public float length;
    public TimeScale time_scale;
    public GameObject zone_fab;
    private static int next_zone_id = 0;

    public int id;

    public Zone(float length, TimeScale time_scale, GameObject zone_fab = null) {
        this.length = length;
        this.time_scale = time_scale;
        this.zone_fab = zone_fab;
        this.id = next_zone_id++;
    }
}

public class ZoneFab : MonoBehaviour {
    public int idx;
    public string fab_path;
}
