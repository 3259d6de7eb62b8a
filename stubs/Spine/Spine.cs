// Stand-in for the Spine runtime (namespaces Spine and Spine.Unity), the skeletal animation player:
// nothing is drawn. A skeleton plays the animation it is set to (SetAnimation, or the prefab's
// AnimationName when it is enabled); a non-looping animation completes on the next frame and
// raises AnimationState.Complete, a looping one never does.
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, string animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public string Animation { get; }
        public bool Loop { get; }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private TrackEntry _playing;

        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) => _playing = new TrackEntry(trackIndex, animationName, loop);

        internal void Step()
        {
            if (_playing == null || _playing.Loop)
                return;
            var done = _playing;
            _playing = null;
            Complete?.Invoke(done);
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        /// <summary>Set on the prefab: the animation played when the skeleton is enabled.</summary>
        [SerializeField] public string AnimationName;
        [SerializeField] public bool loop;

        [SerializeField] public float timeScale = 1f;

        public Spine.AnimationState AnimationState { get; } = new Spine.AnimationState();
        public Spine.AnimationState state => AnimationState;

        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(AnimationName))
                AnimationState.SetAnimation(0, AnimationName, loop);
        }

        private void Update() => AnimationState.Step();
    }
}
