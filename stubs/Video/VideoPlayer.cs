// Stand-in for Unity's video player (namespace UnityEngine.Video): shows nothing; a clip that is
// played ends on the next frame (loopPointReached is raised then).
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        private bool _playing;

        public void Play()
        {
            _playing = true;
            PlayerLoop.OnNextFrame(() =>
            {
                if (this == null || !_playing)
                    return;
                _playing = false;
                loopPointReached?.Invoke(this);
            });
        }
    }
}
