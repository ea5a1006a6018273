// Stand-in for Unity's AudioSource and AudioClip: state holders; a clip that doesn't loop plays for its length
// (default 1 s) in unscaled simulated time.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        bool _playing;
        float _end;

        public bool isPlaying => _playing && isActiveAndEnabled && (loop || Time.unscaledTime < _end);
        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _end = Time.unscaledTime + clip.length;
        }
        public void Stop() => _playing = false;
    }
}
