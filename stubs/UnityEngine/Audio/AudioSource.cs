// Stand-in for UnityEngine's AudioSource (the engine is not here): nothing is heard; a played clip
// counts as playing until its length has run on unscaled time (times pitch), for ever when looping.
// AudioListener.pause holds it unless ignoreListenerPause; disabling the source stops it.
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;
        [field: SerializeField] public float pitch { get; set; } = 1f;
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;
        [field: SerializeField] public bool ignoreListenerPause { get; set; }
        [field: SerializeField] public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        void OnEnable() { if (playOnAwake && clip) { time = 0f; isPlaying = true; } }
        void OnDisable() => Stop();

        public void Play()
        {
            time = 0f;
            isPlaying = clip && isActiveAndEnabled;
        }

        public void Stop() { isPlaying = false; time = 0f; }

        void Update()
        {
            if (!isPlaying || (AudioListener.pause && !ignoreListenerPause)) return;
            if (!clip) { Stop(); return; }
            time += Time.unscaledDeltaTime * Mathf.Abs(pitch);
            if (time < clip.length) return;
            if (loop && clip.length > 0f) time %= clip.length;
            else Stop();
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class AudioListener : Behaviour
    {
        public static bool pause;
        public static float volume = 1f;
        static AudioListener() => EngineHost.resetting += () => { pause = false; volume = 1f; };
    }
}
