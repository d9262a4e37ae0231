// Stand-in for UnityEngine.Audio's AudioMixer, AudioMixerGroup and AudioMixerSnapshot (the engine is
// not here): state only. The host builds a mixer with AddGroup("Master/sfx") and AddSnapshot(name);
// currentSnapshot (host hook) is the snapshot last transitioned to.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public AudioMixerGroup AddGroup(string path)
        {
            var g = new AudioMixerGroup { name = path.Substring(path.LastIndexOf('/') + 1), path = path, audioMixer = this };
            groups.Add(g);
            return g;
        }

        public AudioMixerSnapshot AddSnapshot(string name)
        {
            var s = new AudioMixerSnapshot { name = name, audioMixer = this };
            snapshots.Add(s);
            return s;
        }

        public AudioMixerGroup[] FindMatchingGroups(string subPath) =>
            groups.FindAll(g => g.path.IndexOf(subPath, StringComparison.OrdinalIgnoreCase) >= 0).ToArray();

        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.Find(s => s.name == name);

        /// <summary>
        /// Any name is stored and true is returned; Unity's SetFloat returns false for a name that
        /// is not an exposed parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { floats[name] = value; return true; }
        public bool GetFloat(string name, out float value) => floats.TryGetValue(name, out value);
        public bool ClearFloat(string name) => floats.Remove(name);
    }

    public class AudioMixerGroup : Object
    {
        internal string path;
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; internal set; }
        /// <summary>
        /// Switches at once; Unity blends to the snapshot over timeToReach seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) => audioMixer.currentSnapshot = this;
    }
}
