/*
 * Pool of 15 preloaded audio sources. Play takes a free source, routes it to the mixer group
 * matching the channel and marks it busy. Update returns sources that have stopped to the free
 * list. With no free source the request is dropped silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioPlayer : MonoBehaviour
{
	public GameObject audio_emitter_prefab;
	private List<AudioSource> available_sources = new List<AudioSource>();
	private List<AudioSource> unavailable_sources = new List<AudioSource>();

	void Start ()
	{
		const int kNumPreloadedAudioSources = 15;
		for (int i = 0; i < kNumPreloadedAudioSources; i++)
		{
			var go = Instantiate(audio_emitter_prefab);
			go.transform.SetParent(this.transform, false);
            available_sources.Add(go.GetComponent<AudioSource>());
		}
    }

	void Update ()
	{
		// Walks backwards so RemoveAt does not skip entries. A looping source stays busy while it
		// plays.
		for (int i = unavailable_sources.Count - 1; i >= 0; i--)
		{
            if (!unavailable_sources[i].isPlaying)
			{
				available_sources.Add(unavailable_sources[i]);
				unavailable_sources.RemoveAt(i);
			}
		}
	}

	public void Play(AudioClip clip, float volume=1, string channel=ChannelNames.affected, bool loop = false, bool ignore_pause = false)
	{
		if (available_sources.Count > 0)
		{
			var source = available_sources[available_sources.Count - 1];
			source.clip = clip;
			// Searches the mixer of the source's current group and takes the first match. No match
			// throws, leaving the source in the free list.
			var groups = source.outputAudioMixerGroup.audioMixer.FindMatchingGroups(channel);
			if (groups.Length < 1)
			{
				throw new System.Exception("mixer group not found");
			}
			source.outputAudioMixerGroup = groups[0];
            source.volume = volume;
			source.loop = loop;
            source.ignoreListenerPause = ignore_pause;
			source.Play();
			unavailable_sources.Add(source);
			available_sources.RemoveAt(available_sources.Count - 1);
		}

	}
	
	public void PlayRaw(AudioClip clip, float volume=1)
	{
		Play (clip, volume, ChannelNames.gui, false, true);
	}
}
