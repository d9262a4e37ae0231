// Stand-in for UnityEngine's RuntimeAnimatorController and AnimationClip (the engine is not here):
// named assets; a controller lists its clips (host-set; default one 0.5 s clip), a clip only has a length.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = { new AnimationClip() };
    }

    public class AnimationClip : Object
    {
        public float length { get; set; } = 0.5f;
    }
}
