/*
 * Shows a banner at the best altitude reached and knocks it down when the yoyo climbs past it. Two
 * marker objects alternate, so a new marker can slide in while the previous one shrinks away.
 * SetAltitude raises the record and stores the catch index. FixedUpdate then beats the active
 * marker once the yoyo has been caught after that index, is alive and is above the marker. Reset
 * hides both markers and clears the record.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using TMPro;
using UnityEngine.UI;

public class AltitudeMarker : MonoBehaviour
{

	public GameObject marker_fab;
	public AudioClip altitude_beat_clip;
	public AudioClip altitude_reach_clip;

	private GameObject marker_0_go;
	private GameObject marker_1_go;
	private GameObject active_marker_go;

	/// <summary>
	/// A value of -1 lets any altitude above -1 set the first record after a Reset.
	/// </summary>
	private float best_altitude = -1;
	/// <summary>
	/// A value of -1 means no marker is waiting to be beaten. BeatActiveMarker sets it back to -1,
	/// so FixedUpdate stops checking until SetAltitude stores a new index.
	/// </summary>
	private int catch_idx = -1;

	public delegate void OnReachNewAltitudeFun (float altitude);

	public OnReachNewAltitudeFun on_reach_new_altitude;

	void Start ()
	{
		this.marker_0_go = CreateMarkerGO ();
		this.marker_1_go = CreateMarkerGO ();
		this.active_marker_go = marker_0_go;

	}

	GameObject CreateMarkerGO ()
	{
		var marker_go = Instantiate (marker_fab);
		marker_go.transform.SetParent (this.transform, false);
		marker_go.GetComponent<Parallax> ().observer = Camera.main.transform.parent;
		marker_go.GetComponent<Parallax> ().Reset ();
		var mrs = marker_go.GetComponentsInChildren<MeshRenderer>();
		foreach (var mr in mrs)
		{
			mr.sortingLayerName = "yoyo_trail";
		}
		marker_go.SetActive (false);
		return marker_go;
	}

	void FixedUpdate ()
	{
		// catch_idx <= times_caught - 1 needs at least one more catch than the stored index, e.g.
		// index 3 needs times_caught of 4 or more.
		if (catch_idx != -1
			&& catch_idx <= (Util.GetYoyoBody ().times_caught - 1)
			&& Util.GetYoyoBody ().transform.localPosition.y > active_marker_go.transform.localPosition.y
			&& Util.GetYoyoBody ().is_alive) 
		{
			this.BeatActiveMarker ();		
		}
	}

	public void SetAltitude (float altitude, int catch_idx)
	{
		if (altitude > best_altitude) {

			// A marker that is still visible (shown and scale not yet zeroed) is beaten before the
			// switch, so two markers never stay up together.
			if (this.active_marker_go.activeSelf && this.active_marker_go.transform.localScale.y != 0) {
				this.BeatActiveMarker ();
			}

			if (this.active_marker_go == this.marker_0_go) {
				this.active_marker_go = marker_1_go;
			} else {
				this.active_marker_go = marker_0_go;
			}

			this.active_marker_go.SetActive (true);
			// Restores the full scale that BeatActiveMarker tweened to zero on this reused object.
			this.active_marker_go.transform.localScale = Vector3.one;

			var alt_str = altitude.ToString ("N1") + " yo.";
			var alt_text = active_marker_go.transform.FindChild ("altitude_text").GetComponent<TextMeshPro> ();
			var alt_text_shadow = active_marker_go.transform.FindChild ("altitude_text_shadow").GetComponent<TextMeshPro> ();
			alt_text.text = alt_str;
			alt_text_shadow.text = alt_str;
			// Rebuilds the text mesh so the preferredWidth read below reflects the new string.
			alt_text.ForceMeshUpdate ();
			alt_text.GetComponent<ContentSizeFitter> ().SetLayoutHorizontal ();
			alt_text_shadow.GetComponent<ContentSizeFitter> ().SetLayoutHorizontal ();


			const float kArrowLeftEdge = 0.09f;
			const float kArrowWidth = 0.114f;
			const float kNubWidth = 0.068f;
			float alt_text_width = alt_text.preferredWidth * alt_text.transform.localScale.x;
			const float kRightPadding = 0.428f;


			const float kPixelsPerYo = 100f;


			// x position is right aligned, so compute it from the left offset.
			// Use the left edge of the arrow as the offset
			float x = -Screen.width / kPixelsPerYo / 2.0f;		// Screen left edge is -width/2
			x /= Util.GetRootScale ();
			// Worked: a 1920-pixel screen at root scale 1 gives -9.6, plus 0.7 of fixed widths, so
			// x is -8.9 plus the text width.
			x += kArrowLeftEdge + kArrowWidth + kNubWidth + alt_text_width + kRightPadding;

			this.active_marker_go.GetComponent<Parallax> ().layer_position = new Vector3 (x,
                                                         World.LayerToLayerTransform (0, 8, altitude * Util.GetRootScale ()), 0);
			
			active_marker_go.transform.localPosition = new Vector2( x, active_marker_go.transform.localPosition.y);

			var end_x = -4.0f;		// a few pixels from right edge of screen
			// From() makes the tween start at end_x and slide back to x with an overshoot.
			active_marker_go.transform.DOLocalMoveX (end_x, 0.5f).SetEase (Ease.OutBack).From ();

			// Position text depending on its width
			float x_intro = -(kRightPadding + kNubWidth + kArrowWidth + alt_text_width / 2);
			float y_intro = active_marker_go.transform.FindChild ("altitude_text").transform.localPosition.y;
			alt_text.transform.localPosition = new Vector3 (x_intro, y_intro, alt_text.transform.localPosition.z);
			// The shadow sits one pixel right of and below the text, at 100 pixels per yo.
			alt_text_shadow.transform.localPosition = new Vector3 (x_intro + 1f / kPixelsPerYo, y_intro - 1f / kPixelsPerYo, alt_text.transform.localPosition.z);

			this.best_altitude = altitude;


			Util.CallIfNotNull (this.on_reach_new_altitude, altitude);
			Util.GetRoot ().GetComponent<AudioPlayer> ().Play (altitude_reach_clip, 0.8f, ChannelNames.affected);
		}

		// Stored even when the altitude is not a record, which moves the catch that the beat check
		// waits for.
		this.catch_idx = catch_idx;
	}

	public void Reset ()
	{
		catch_idx = -1;
		this.best_altitude = -1;
		marker_0_go.SetActive (false);
		marker_1_go.SetActive (false);
	}

	public float GetBestAltitude ()
	{
		return this.best_altitude;
	}

	void BeatActiveMarker ()
	{
		Util.GetRoot ().GetComponent<AudioPlayer> ().Play (altitude_beat_clip, 0.3f, ChannelNames.affected);
		this.active_marker_go.transform.DOScaleY (0f, 0.25f);
		catch_idx = -1;
	}
}
