using UnityEngine;
using System.Collections.Generic;

/* This component will monitor which world Yoyo is in and play music accordingly. */
public class Conductor : MonoBehaviour
{
	private BGMusic bg_music;
	private World world;

	// Leaving out 1K height, as we should be in transition before 2K. (2015/04/01)
	private Dictionary<int, AudioClip> earth_tracks = new Dictionary<int, AudioClip>();
	private Dictionary<int, AudioClip> void_tracks = new Dictionary<int, AudioClip>();

	private int last_cp_idx = -1;
	private WorldID last_world_id = WorldID.NONE;

	void Start()
	{
		AudioProvider audio_provider = GetComponent<AudioProvider>();

		earth_tracks[0] = audio_provider.Get( "souffle_5" );
		earth_tracks[2] = audio_provider.Get( "cosmic_dreams_minus_2db" );
		earth_tracks[6] = audio_provider.Get( "jupiter_minus_2db" );
		earth_tracks[8] = audio_provider.Get( "party_on_space_beach_minus_2db" );

		void_tracks[0] = audio_provider.Get( "thrashing_and_kicking_minus_4db" );

		world = Util.GetYoyoBody().world;
		bg_music = Util.GetRoot().GetComponent<BGMusic>();
	}

	/// <summary>
	/// Picks the track whose key is the largest not above the index, e.g. earth index 7 gives key
	/// 6. Both tables need a key 0, because FindLast returns 0 when nothing matches.
	/// </summary>
	AudioClip GetTuneForActiveCheckpoint( int checkpoint_idx )
	{
		Dictionary<int, AudioClip> track_dict = void_tracks;

		if( world.world_id == WorldID.EARTH )
		{
			track_dict = earth_tracks;
		}

		// Keys are taken in dictionary order, which matches ascending order here only because they
		// were inserted ascending.
		List<int> thresholds = new List<int>( track_dict.Keys );
		int threshold = thresholds.FindLast( key => key <= checkpoint_idx );

		return track_dict[ threshold ];
	}

	void Update()
	{
		// Find the highest checkpoint with a collider activated on it.
		WorldObject highest_cp = Util.GetYoyoBody().world.FindHighestActiveCheckpoint();
		int cp_idx = ((CheckpointData)highest_cp.data).idx;

		// The track is chosen again only when the checkpoint or the world changes, not on every
		// frame.
		if( cp_idx != last_cp_idx ||
			world.world_id != last_world_id )
		{
			// Determine if we're not already playing the tune we want to play.
			AudioClip raw_clip = GetTuneForActiveCheckpoint( cp_idx );

			// Skipping the fade when the clip is already playing stops the same tune from
			// restarting on a change of checkpoint that keeps it.
			if( bg_music.GetNowPlaying() != raw_clip )
			{
				// Fade the normal music in and let the BGMusic component handle fading everything out.
				bg_music.FadeIn(
					raw_clip,
					3,
					"bgm",
					1 );
			}

			last_cp_idx = cp_idx;
			last_world_id = world.world_id;
		}
	}
}
