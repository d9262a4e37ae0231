using UnityEngine;
using Lean;

public class CollectiblePoint : MonoBehaviour
{
	public AudioClip pickup_clip;
	public GameObject collect_fx_fab;			// <-- reference to the standard particles (super confetti)

	void Start()
	{
		GetComponent<CircularYoyoCollider>()
			.on_collision_begin += OnCollisionBegin;
	}

	void OnCollisionBegin( YoyoBody yoyo )
	{
		// Gems only react while Yoyo is rising in the Fly state, so a falling or otherwise-stated
		// Yoyo passes through without collecting.
		if( yoyo.velocity.y < 0 ||
			yoyo.GetComponent<StateMachine>().GetCurrentStateName() != "Fly" )
		{
			// Only allowing Yoyo to affect gem if he's in Fly state (flying up). (2015/04/02)
			// Was getting weird behavior where gems would affect Yoyo from below when Yoyo was
			// falling in Fall state.
			return;
		}

		GameObject fx = LeanPool.Spawn( collect_fx_fab );
		// Parent under the gem's parent so the effect lives in the same space as the gem, then
		// place it at the gem's world position.
		fx.transform.SetParent( transform.parent, false );
		fx.transform.position = transform.position;

		// Destroy the gem. Note that the gem has some code that somehow prevents collision with Yoyo, simulating
		// a sort of death behavior, so there's no issue with ordering of operations here.
		yoyo.world.KillWorldObject( this.gameObject );

		// Make Yoyo squirt using the squirt behavior on the Yoyo root.
		yoyo.Squirt();

		// Update num gems collected on yoyo.
		int num_gems_collected = yoyo.GetComponent<Blackboard>().Get<int>( "num_gems_collected", 0 );
		yoyo.GetComponent<Blackboard>().Set<int>( "num_gems_collected", num_gems_collected + 1 );

		// Add points.
		PointsStorage point_storage = GameObject.FindObjectOfType<PointsStorage>();

		point_storage.AddPoints( 50 );

		// Dip time scale quickly.
		Util.time_scale = 0.01f;
		// Time is nearly frozen for 0.25 seconds; the scheduler is assumed to run on unscaled
		// time, or the restore would be delayed by the same slowdown.
		Util.GetRoot().GetComponent<FunctionScheduler>().CallDelayed(
			this.ReturnToNormal,
			0.25f );

		// Play pickup sound.
		GameObject.FindObjectOfType<AudioPlayer>().Play(
			pickup_clip,
			0.13f,
			ChannelNames.affected,
			false,
			false );

		// Scale bounce yoyo.
		yoyo.ScaleBounce( 0.25f );
	}

	/// <summary>
	/// Restores full speed unconditionally, so overlapping pickups all end at 1 when the first
	/// delay expires.
	/// </summary>
	private void ReturnToNormal()
	{
		Util.time_scale = 1;
	}
}
