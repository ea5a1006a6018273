using UnityEngine;

namespace Dordevel
{
    public static class SoundManager
    {
        public static float GetMusicLevel() { return 0; }
        public static float GetSoundLevel() { return 0; }
        public static void SetMusicLevel(int level) { }
        public static void SetSoundLevel(int level) { }
        public static void Play(string name) { }
        public static void Play(string name, bool loop) { }
        public static void Play(string name, Vector3 position, bool loop) { }
        public static void Play(SoundName[] names, Vector3 position, bool loop = false) { }
        public static void PlayClick() { }
        public static void PlayMusic(string name) { }
    }
}
