// Stand-in for the Introloop plug-in's IntroloopPlayer and IntroloopAudio (the plug-in is not here):
// nothing is heard; the player keeps what it plays (nowPlaying, a host hook) and StopFade fades the
// volume to 0 on unscaled time, then stops.
using UnityEngine;

public class IntroloopAudio : Object { }

public class IntroloopPlayer : MonoBehaviour
{
    static IntroloopPlayer instance;
    public IntroloopAudio nowPlaying { get; private set; }
    float volume, fadeSpeed;

    public static IntroloopPlayer Instance
    {
        get
        {
            if (!instance)
            {
                var go = new GameObject("IntroloopPlayer");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<IntroloopPlayer>();
            }
            return instance;
        }
    }

    public void Play(IntroloopAudio audio) { nowPlaying = audio; volume = 1f; fadeSpeed = 0f; }

    public void StopFade(float fadeLengthSeconds)
    {
        if (fadeLengthSeconds <= 0f) nowPlaying = null;
        else fadeSpeed = volume / fadeLengthSeconds;
    }

    void Update()
    {
        if (fadeSpeed <= 0f || !nowPlaying) return;
        volume -= fadeSpeed * Time.unscaledDeltaTime;
        if (volume <= 0f) { nowPlaying = null; fadeSpeed = 0f; }
    }
}
