// Stand-in for Unity's Animation, Animator and AnimationClip: state holders; a played clip "plays" for its length
// (default 1 s, settable through GetClip(name).length) in simulated time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        AnimationClip _playing;
        float _end;

        public bool isPlaying => _playing != null && Time.time < _end;
        public bool IsPlaying(string name) => isPlaying && _playing.name == name;
        /// <summary>
        /// An unknown name creates and stores a 1 s clip here, where Unity returns null, so
        /// Play(name) always returns true.
        /// </summary>
        public AnimationClip GetClip(string name)
        {
            if (!_clips.TryGetValue(name, out var c)) _clips[name] = c = new AnimationClip { name = name };
            return c;
        }
        // Without a default clip set, Play() plays a blank one.
        public bool Play() => Play(clip != null ? clip : GetClip(""));
        public bool Play(string name) => Play(GetClip(name));
        bool Play(AnimationClip c) { _playing = c; _end = Time.time + c.length; return true; }
        public void Stop() => _playing = null;
    }

    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
        public float weight;
    }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode;
        Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        AnimationClip _current;

        public AnimationClip GetClip(string name)
        {
            if (!_clips.TryGetValue(name, out var c)) _clips[name] = c = new AnimationClip { name = name };
            return c;
        }
        /// <summary>
        /// The layer and normalizedTime arguments are ignored, while Unity uses them.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => _current = GetClip(stateName);
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
            => _current == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = _current, weight = 1f } };
    }
}
