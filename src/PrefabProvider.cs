/*
 * A ThingProvider specialised for GameObject prefabs, with no members of its own.
 */
using UnityEngine;

public class PrefabProvider : ThingProvider<GameObject> {
}
