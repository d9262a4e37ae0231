/*
 * Counts down from start_time and snaps the value to multiples of frequency. OnTick fires whenever
 * the snapped value changes, and OnTimeout fires when it reaches zero. Pause stops the decrement,
 * and SetTime jumps straight to a new value.
 */
using UnityEngine;

public class Countdown : MonoBehaviour
{
	// PROPERTIES ////////////////////////////////////////

	private float current_rounded_time
	{
		get
		{
			// Rounds to the nearest tick and clamps at 0. With frequency 1, 4.6 gives 5 and 4.4
			// gives 4, so zero is reached once current_time drops below 0.5.
			return Mathf.Max(
				0,
				Mathf.Round( current_time / frequency ) * frequency );
		}
	}

	private float current_time;
	private float last_time;

	// INIT /////////////////////////////////////////
	
	void Start()
	{
		current_time = start_time;
		last_time = current_time;
	}

	void Update()
	{
		if( is_paused )
		{
			return;
		}

		current_time = Mathf.Max( 0, current_time - Time.deltaTime );
		EmitEvents();
	}

	private bool is_paused;

	public void Pause( bool is_paused=true )
	{
		this.is_paused = is_paused;
	}

	public void SetTime( float time )
	{
		current_time = time;
		EmitEvents();
		last_time = current_rounded_time;
	}

	public float GetTime()
	{
		return current_rounded_time;
	}

	// INTERNAL /////////////////////////////////////

	private void EmitEvents()
	{
		if( current_rounded_time != last_time )
		{
			if( OnTick != null )
			{
				OnTick( current_rounded_time, last_time );
			}
			
			// Events fire only on a change and the value stays clamped at 0, so OnTimeout fires
			// once each time zero is reached.
			if( current_rounded_time == 0 && OnTimeout != null )
			{
				OnTimeout();
			}

			last_time = current_rounded_time;
		}
	}

	// PUBLIC ///////////////////////////////////////

	public delegate void OnTickFun( float current_time, float last_time );
	public OnTickFun OnTick;
	public delegate void OnTimeoutFun();
	public OnTimeoutFun OnTimeout;

	public float start_time = 120;
	public float frequency = 1;		// <-- how many seconds does one tick take?
}
