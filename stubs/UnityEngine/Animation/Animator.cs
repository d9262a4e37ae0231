// Stand-in for UnityEngine's Animator (the engine is not here): no curves are sampled; the current
// state just plays for its clip's length (AnimationClip, default 0.5 s) on scaled time, times speed.
// A trigger, once set, moves the animator into the state of the same name (then is consumed).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        public float speed { get; set; } = 1f;
        string state;
        float stateTime, stateLength;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { if (controller != value) { controller = value; Restart(); } }
        }

        void OnEnable() => Restart();

        void Restart()
        {
            triggers.Clear();
            var clips = controller ? controller.animationClips : null;
            Enter(clips != null && clips.Length > 0 && clips[0] ? clips[0].name ?? "" : "", 0f);
        }

        void Enter(string name, float normalizedTime)
        {
            state = name;
            stateLength = 0.5f;
            var clips = controller ? controller.animationClips : null;
            if (clips != null && clips.Length > 0)
            {
                // A state name that matches no clip still becomes the current state, timed by the
                // first clip. Unity's Play instead warns that the state could not be found and
                // keeps the current state.
                var clip = System.Array.Find(clips, c => c && c.name == name) ?? clips[0];
                if (clip) stateLength = clip.length;
            }
            stateTime = normalizedTime * stateLength;
        }

        void Update()
        {
            if (!controller) return;
            if (triggers.Count > 0) { var t = triggers[0]; triggers.RemoveAt(0); Enter(t, 0f); }
            else stateTime += Time.deltaTime * speed;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (string.IsNullOrEmpty(stateName)) { Debug.LogWarning("Animator.Play: State could not be found"); return; }
            Enter(stateName, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime);
        }

        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>
        /// Any parameter name is accepted here, and an unknown one reads 0 without a warning; Unity
        /// warns when a parameter does not exist in the controller.
        /// </summary>
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => controller
            ? new AnimatorStateInfo { name = state, length = stateLength, normalizedTime = stateLength > 0 ? stateTime / stateLength : 1f }
            : default;
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        /// <summary>
        /// Only the bare state name matches here; Unity's IsName also accepts the layer-qualified
        /// path such as "Base Layer.Idle".
        /// </summary>
        public bool IsName(string name) => this.name == name;
    }
}
