// Plain stand-in for the Spine runtime (skeletal animation): a skeleton keeps its alpha and its current
// animation; nothing is drawn.
using UnityEngine;

namespace Spine
{
    public class Skeleton { public float A = 1; }
    public class TrackEntry { public string Animation; public bool Loop; }
    public class AnimationState
    {
        public TrackEntry Current;
        public TrackEntry SetAnimation(int track, string name, bool loop) { Current = new TrackEntry { Animation = name, Loop = loop }; return Current; }
        public TrackEntry AddAnimation(int track, string name, bool loop, float delay) { return new TrackEntry { Animation = name, Loop = loop }; }
    }
}

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.Skeleton Skeleton = new Spine.Skeleton();
    public Spine.AnimationState state = new Spine.AnimationState();
    public string AnimationName { get { return state.Current == null ? null : state.Current.Animation; } set { state.SetAnimation(0, value, true); } }
}
