/*
 * Holds one integer index, tile_idx, for a background tile object.
 */
using UnityEngine;

public class BackgroundTile : MonoBehaviour { 
  public int tile_idx;
}
