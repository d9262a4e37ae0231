/*
 * Gives this object an integer world scale: the root scale times scale_multiplier is rounded up
 * and then divided by the root scale. A root scale of 3 with 0.5 gives ceil(1.5) = 2 and a local
 * scale of 2/3.
 */
using UnityEngine;

public class RootScaleOverride : MonoBehaviour {

    public float scale_multiplier = 0.5f;

	void Start () {
        float root_scale = GameObject.Find("root").transform.lossyScale.x;
        int target_scale = Mathf.CeilToInt(root_scale * scale_multiplier);
        float local_scale = target_scale / root_scale;
        transform.localScale = new Vector3(local_scale, local_scale, local_scale);
	}
	
	
}
