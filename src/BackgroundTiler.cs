/*
 * Makes the background seem endless by keeping three child tiles stacked around the camera's
 * height. Start turns tile_h into world units using the root's x scale. Each frame Update finds
 * the tile index nearest the camera, and calls ReflowTiles when that index changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackgroundTiler : MonoBehaviour
{
    public Camera cam;
    public float tile_h = 0f;

	void Start()
    {
        GameObject root = Util.GetRoot();
        tile_h = tile_h * root.transform.lossyScale.x;
	}

    void Update()
    {
        float y = cam.transform.position.y;
        // Rounds to the nearest index by adding half a tile away from zero before truncating. With
        // tile_h 10, y 14 gives 19/10, which truncates to 1, and y -14 gives -1.
        int tile_idx = (int)((y + 0.5f * tile_h * Mathf.Sign(y)) / tile_h);

        Transform current_tile = transform.FindChild("current_tile");
        if (current_tile.GetComponent<BackgroundTile>().tile_idx != tile_idx)
        {
            ReflowTiles(tile_idx);
        }
    }

    void ReflowTiles(int current_idx)
    {
        Transform current_tile = transform.FindChild("current_tile");
        current_tile.GetComponent<BackgroundTile>().tile_idx = current_idx;
        current_tile.transform.position = new Vector3(0f, current_idx * tile_h, current_tile.transform.position.z);

        Transform previous_tile = transform.FindChild("previous_tile");
        previous_tile.GetComponent<BackgroundTile>().tile_idx = current_idx + 1;
        // "previous" sits one tile above the current one and "next" one below, and both share the
        // current tile's z.
        previous_tile.transform.position = new Vector3(0f, (current_idx + 1) * tile_h, current_tile.transform.position.z);

        Transform next_tile = transform.FindChild("next_tile");
        next_tile.GetComponent<BackgroundTile>().tile_idx = current_idx - 1;
        next_tile.transform.position = new Vector3(0f, (current_idx - 1) * tile_h, current_tile.transform.position.z);
    }

}
