/*
 * Wires the debug controls. A button toggles the go-to dropdown, and picking an entry resets Yoyo
 * to that index and hides the dropdown half a second later. A toggle switches the camera state
 * machine between Debug and Init and shows or hides a scrubber. While the scrubber is visible, it
 * drifts back to centre when untouched, and its offset from centre moves the camera's parent up or
 * down.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPanel : MonoBehaviour
{
	public Button go_to_button;
	public Dropdown go_to_dropdown;
	public Toggle camera_debug_toggle;
	public Slider camera_scrubber;

	void Start()
	{
		go_to_button.onClick.AddListener( () =>
		{
			go_to_dropdown.gameObject.SetActive(
				!go_to_dropdown.gameObject.activeSelf );
		} );

		go_to_dropdown.onValueChanged.AddListener( (idx) =>
		{
			Yoyo yoyo = Util.GetYoyoBody().GetComponentInParent<Yoyo>();
			yoyo.Reset( idx, null );

			Util.GetRoot()
				.GetComponent<FunctionScheduler>()
				.CallDelayed( () =>
				{
					go_to_dropdown.gameObject.SetActive( false );
				}, 0.5f );
		} );

		camera_debug_toggle.onValueChanged.AddListener( (value) =>
		{
			camera_scrubber.gameObject.SetActive( value );

			if( value )
			{
				Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Debug>();
			}
			else
			{
				Camera.main.GetComponentInParent<StateMachine>().SetState<CameraStates.Init>();
			}
		} );

		Camera.main
			.GetComponentInParent<StateMachine>()
			.OnChangeState += this.OnChangeCameraState;
	}

	void OnChangeCameraState( string new_state, string old_state )
	{
		// Keeps the toggle in step when the camera leaves Debug some other way; turning isOn off
		// raises onValueChanged, which hides the scrubber and sets Init.
		if( new_state != "Debug" )
		{
			camera_debug_toggle.isOn = false;
		}
	}

	void FixedUpdate()
	{
		if( camera_scrubber.gameObject.activeInHierarchy == false )
			return;
		
		// Slowly anchor the camera scrubber back to the middle.
		if( PPTouchKit.GetTouches().Count == 0 )
		{
			// Each step closes 4 times deltaTime of the gap to 0.5, so at a 0.02 step a value of
			// 1.0 moves to 0.96.
			camera_scrubber.value += -(camera_scrubber.value - 0.5f) * 4 * Time.deltaTime;
		}

		// Move the camera bean when the camera scrubber is adjusted.
		float range = 60;
		Vector3 pos = Camera.main.transform.parent.localPosition;

		// Both branches equal 2 times (value minus 0.5): 0 gives -1, 0.75 gives 0.5.
		float intensity = (0.5f - camera_scrubber.value) * -2;	// <-- (-1, 1)
		if( camera_scrubber.value > 0.5f )
		{
			intensity = (camera_scrubber.value - 0.5f) * 2;
		}

		// At full deflection the camera parent moves 60 units per second.
		Camera.main.transform.parent.localPosition = new Vector3(
			pos.x,
			pos.y + range * intensity * Time.deltaTime,
			pos.z );
	}
}
