/*
 * Draws an explosion as a shader-driven quad. Start rebuilds the attached mesh as a 2×2 square
 * centred on the origin. Init passes the material a sprite texture, the spawn time, the sprite
 * size, the blast strength and the root scale. Init also flashes a pooled UI image on the canvas,
 * arms the DelayedDespawner and plays the explosion sound.
 */
using UnityEngine;
using DG.Tweening;
using Lean;

public class Yoplosion : MonoBehaviour {

	public GameObject flash_fab;
	public AudioClip yoplosion_clip;

	// Use this for initialization
	void Start () {
		var size = 2f;
		 // set up vertices
		var mesh = GetComponent<MeshFilter>().mesh;
		mesh.vertices = new Vector3[] {
		    new Vector3(-size/2, -size/2, 0),
		    new Vector3(size/2, -size/2, 0),
		    new Vector3(-size/2, size/2, 0),
		    new Vector3(size/2, size/2, 0)
		};

		// Two triangles, 0-2-1 and 2-3-1, cover the square. The corners are indexed bottom-left 0,
		// bottom-right 1, top-left 2 and top-right 3.
		mesh.triangles = new int[] { 0, 2, 1, 2, 3, 1 };

		mesh.normals = new Vector3[] {
		    -Vector3.forward,
		    -Vector3.forward,
		    -Vector3.forward,
		    -Vector3.forward
		    
		};

		mesh.uv = new Vector2[] { 
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(0,1),
			new Vector2(1,1) 
		};

		GetComponent<MeshRenderer>().sortingLayerName = "yoyo";
		GetComponent<MeshRenderer>().sortingOrder = 100;
	}
	
	public void Init(Sprite sprite, Canvas gui_canvas, float strength = 1f) {
		GetComponent<MeshRenderer>().material.SetTexture("_MainTex", sprite.texture);
		GetComponent<MeshRenderer>().material.SetFloat("_SpawnTime", Time.time);
		GetComponent<MeshRenderer>().material.SetFloat("_SpriteWidth", sprite.rect.width);
		GetComponent<MeshRenderer>().material.SetFloat("_SpriteHeight", sprite.rect.height);
		GetComponent<MeshRenderer>().material.SetFloat("_Blast", strength);
		GetComponent<MeshRenderer>().material.SetFloat("_RootScale", Util.GetRootScale());

		var flash_go = LeanPool.Spawn(this.flash_fab);
		flash_go.GetComponent<UnityEngine.UI.Image>().color = Color.white;

		var sequence = DOTween.Sequence();
		// Flash pattern: white to clear in 0.03 s, back to white in 0.03 s, then a fade to clear
		// over 0.25 s, about 0.31 s in total.
		sequence.Append(flash_go.GetComponent<UnityEngine.UI.Image>().DOColor(Color.clear, 0.03f));
		sequence.Append(flash_go.GetComponent<UnityEngine.UI.Image>().DOColor(Color.white, 0.03f));
		sequence.Append(flash_go.GetComponent<UnityEngine.UI.Image>().DOColor(Color.clear, 1f/4f));

		flash_go.transform.SetParent(gui_canvas.transform, false);
		// Making it the first sibling puts the flash behind every other child of the canvas.
		flash_go.transform.SetAsFirstSibling();

		this.GetComponent<DelayedDespawner>().Init();

		Util.GetRoot().GetComponent<AudioPlayer>().Play(this.yoplosion_clip, 1f, ChannelNames.unaffected, false, false);
	}
	
}
