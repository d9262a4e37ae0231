/*
 * Draws a circle outline with a LineRenderer and forwards pointer-down touches to on_pointer_down.
 * SetRadius keeps the collider and the drawn points in step with the radius. PrettyDestroy adds a
 * filled disc, waits an eighth of a second, then grows the circle toward double size while fading
 * both the disc and the outline. When the growth finishes, the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DiminishingCircle : MonoBehaviour
{
	public int segments;
	public float radius;
	public GameObject fill_fab;

	private LineRenderer line;

	private GameObject fill_go;
	private float destroy_start_time = -1;

	// EVENTS ///////////////////////////////////////
	
	public delegate void OnPointerDownFun( TKTouch touch );
	public event OnPointerDownFun on_pointer_down;

	// INIT /////////////////////////////////////////

	void Awake()
	{
		this.line = gameObject.GetComponent<LineRenderer>();
		float root_scale = Util.GetRoot().transform.lossyScale.x;
		// Width is 0.015 in root units, so the stroke keeps its proportion whatever the root is
		// scaled to.
		this.line.SetWidth( 0.015f * root_scale, 0.015f * root_scale );
		// One extra vertex repeats the first point so the outline closes.
		this.line.SetVertexCount( this.segments + 1 );
		PPTouchKit.listeners.Add( gameObject );

	}

	void Start()
	{
		this.line.useWorldSpace = false;
		this.line.sortingLayerName = "yoyo";
		this.CreatePoints();
	}

	void OnDestroy()
	{
		PPTouchKit.listeners.Remove( gameObject );
	}

	/* Implement changing the radius of the circle. */
	public void SetRadius( float radius )
	{
		this.radius = radius;
		GetComponent<CircleCollider2D>().radius = radius;
		this.CreatePoints();
	}

	public void PrettyDestroy()
	{
		// Create a circle filler.
		fill_go = Instantiate( fill_fab );
		fill_go.transform.SetParent( transform, false );

		StartCoroutine( "DoPrettyDestroy" );
	}

	// INTERNAL /////////////////////////////////////

	void OnPointerDown( TKTouch touch )
	{
		Util.CallIfNotNull(
			this.on_pointer_down,
			touch );
	}

	IEnumerator DoPrettyDestroy()
	{
		destroy_start_time = Time.time;
		float destroy_duration = 1.0f;

		// Fill scale is the diameter, so radius 0.5 gives scale 1.
		float scale = radius * 2;
		fill_go.transform.localScale = new Vector3( scale, scale, scale );
		fill_go.GetComponent<MeshRenderer>().material.color = Color.white;

		yield return new WaitForSeconds( 0.125f );

		// Scale up and fade out the ripple.
		float og_radius = radius;

		// Elapsed time counts from before the 0.125 second wait, so with radius 1 the first frame
		// gives radius 1.125 and alpha 0.875. The loop ends once a full second has passed and the
		// radius has doubled.
		while( radius < (og_radius * 2) )
		{
			SetRadius( og_radius + (og_radius * (Time.time - destroy_start_time) / destroy_duration) );

			// Scale fill up and apply fade out.
			scale = radius * 2;
			fill_go.transform.localScale = new Vector3( scale, scale, scale );

			Color cur_color = fill_go.GetComponent<MeshRenderer>().material.color;
			float alpha = 1.0f - ((Time.time - destroy_start_time) / destroy_duration);
			Color new_color = new Color( cur_color.r, cur_color.g, cur_color.b, alpha );

			fill_go.GetComponent<MeshRenderer>().material.color = new_color;

			// Apply fade out.
			line.SetColors(
				new_color,
				new_color
				);

			yield return 0;
		}

		GameObject.Destroy( gameObject );
	}

	/// <summary>
	/// Places segments+1 points at equal steps clockwise from 20 degrees past the top; with
	/// segments 4 the angles are 20, 110, 200, 290 and 380.
	/// </summary>
	private void CreatePoints()
	{
		float x;
		float y;
		float z = 0.0f;

		float angle = 20f;

		for (int i = 0; i < (this.segments + 1); i++)
		{
			x = Mathf.Sin (Mathf.Deg2Rad * angle) * this.radius;
			y = Mathf.Cos (Mathf.Deg2Rad * angle) * this.radius;

			this.line.SetPosition (i,new Vector3(x,y,z) );

			angle += (360f / this.segments);
		}
	}
}
