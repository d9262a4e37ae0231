/*
 * Crossfades looping background music between two AudioSources that Start creates from the prefab.
 * FadeIn starts the new clip on whichever source is not active, fading it up from silence, and
 * routes it to the mixer group matching channel. It then fades the old source out and stops it,
 * and marks the new source active. FadeTo changes only the active source, and Mute sets both
 * sources. Start must run before the other methods, because they use the sources it creates.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

using DG.Tweening;


public class BGMusic : MonoBehaviour
{
    public GameObject audio_emitter_prefab;

    public bool is_mute = false;

    AudioSource active_source;
    AudioSource source_0;
    AudioSource source_1;


    void Start()
    {
        GameObject g = Instantiate(audio_emitter_prefab);
        g.transform.SetParent(transform, false);

        source_0 = g.GetComponent<AudioSource>();
        source_0.loop = true;

        g = Instantiate(audio_emitter_prefab);
        g.transform.SetParent(transform, false);

        source_1 = g.GetComponent<AudioSource>();
        source_1.loop = true;

        Mute(is_mute);
    }



    public void FadeIn(AudioClip clip, float fade_time = 3f, string channel = "bgm", float volume = 1f)
    {
        // On the first call active_source is null, so source_0 is picked.
        AudioSource next_source = (source_0 == active_source) ? source_1 : source_0;

        // Asking again for the clip that is already playing leaves it running rather than
        // restarting it.
        if (active_source != null && active_source.clip == clip)
        {
            return;
        }

        // start fading in the new clip now
        next_source.DOKill();
        next_source.clip = clip;
        next_source.Play();
        next_source.volume = volume;
        next_source.DOFade(0f, fade_time).From().SetUpdate(true);

        // The group is looked up in the mixer of the source's current output group, so the prefab
        // must already route to a mixer.
        var groups = next_source.outputAudioMixerGroup.audioMixer.FindMatchingGroups(channel);

        if (groups.Length < 1)
        {
            throw new Exception("mixer group not found");
        }

        next_source.outputAudioMixerGroup = groups[0];

        // On the first call no source is active yet, so there is nothing to fade out.
        if (active_source != null)
        {
            active_source.DOKill();

            // A local copy is captured so the callback stops the old source even after
            // active_source is reassigned below.
            AudioSource active_source_closure = active_source;
            active_source.DOFade(0f, fade_time).SetUpdate(true).OnComplete(delegate () { active_source_closure.Stop(); });
        }

        active_source = next_source;
    }

    /// <summary>
    /// This needs an earlier FadeIn, and DOKill cancels any fade-in still running.
    /// </summary>
    public void FadeTo(float gain, float time)
    {
        active_source.DOKill();
        active_source.DOFade(gain, time).SetUpdate(true);
    }

    public void Mute(bool mute)
    {
        is_mute = mute;

        source_0.mute = is_mute;
        source_1.mute = is_mute;
    }

    public AudioClip GetNowPlaying()
    {
        return (active_source != null) ? active_source.clip : null;
    }
}
