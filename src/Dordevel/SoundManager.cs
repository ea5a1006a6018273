/*
 * Sound effects share a pool of at most 16 AudioSources under one object that survives scene
 * loads. Each Play takes an idle source, or reuses the first source in the list when all are busy.
 * Sounds are looked up by name in SoundList, and music goes through MainMusic objects; the first
 * music AudioSource is remembered for later level changes. Setting a level updates StaticData and
 * writes 0 or 1 to SavePrefs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordevel
{
    /// <summary>
    /// Plays the sounds of SoundList through pooled AudioSources kept across scenes, and the music through
    /// MainMusic. Sound and music levels are on (1) or off (0): StaticData.Sound/Music, kept in the save.
    /// </summary>
    public static class SoundManager
    {
        /// <summary>
        /// Cap on pooled sources; once it is reached, FreeSource recycles a source instead of
        /// creating one.
        /// </summary>
        const int MaxSources = 16;

        static GameObject _root;
        static List<AudioSource> _sources;
        /// <summary>
        /// AudioSource of the first music object. Only the first PlayMusic call sets it.
        /// </summary>
        static AudioSource _music;

        public static float GetSoundLevel() { return StaticData.Sound ? 1f : 0f; }

        public static float GetMusicLevel() { return StaticData.Music ? 1f : 0f; }

        /// <summary>
        /// Any level above 0 turns sound on, and 0 or below turns it off. Turning sound off stops
        /// every pooled source, looping ones included; turning it back on restarts none of them.
        /// </summary>
        public static void SetSoundLevel(int level)
        {
            StaticData.Sound = level > 0;
            SavePrefs.SetInt("Sound", StaticData.Sound ? 1 : 0);
            // A null _root means the pool has not been made yet, so _sources is still null as
            // well.
            if (!StaticData.Sound && _root != null)
                foreach (var source in _sources)
                    source.Stop();
        }

        public static void SetMusicLevel(int level)
        {
            StaticData.Music = level > 0;
            SavePrefs.SetInt("Music", StaticData.Music ? 1 : 0);
            // Before the first PlayMusic only the flag and the saved value change.
            if (_music == null)
                return;
            // Turning music off only calls RefreshVolume; this method does not stop the source.
            MainMusic.RefreshVolume();
            if (StaticData.Music && !_music.isPlaying)
                MainMusic.Play();
        }

        public static void Play(string name) { Play(name, Vector3.zero, false); }

        public static void Play(string name, bool loop) { Play(name, Vector3.zero, loop); }

        /// <summary>One of the names, picked at random.</summary>
        public static void Play(SoundName[] names, Vector3 position, bool loop = false)
        {
            // A null or empty array plays nothing. Integer Random.Range excludes its upper bound,
            // so every index from 0 to Length-1 can be picked.
            if (names != null && names.Length > 0)
                Play(names[Random.Range(0, names.Length)].Name, position, loop);
        }

        public static void PlayClick() { Play("click"); }

        public static void Play(string name, Vector3 position, bool loop)
        {
            // While sound is off, nothing is played and the pool is not touched.
            if (!StaticData.Sound)
                return;
            var sound = Find(name);
            if (sound == null)
                return;
            var source = FreeSource();
            source.transform.position = position;
            // Each play picks one of the sound's clips at random; Find guarantees there is at
            // least one.
            source.clip = sound.Clips[Random.Range(0, sound.Clips.Length)];
            source.volume = sound.Volume;
            // A looping sound keeps its source busy until it is stopped, so it counts toward the
            // 16 until then.
            source.loop = loop;
            source.Play();
        }

        /// <summary>
        /// A new MainMusic object holding the clip: the first one stays across scenes, a later one hands its
        /// clip to the first and goes (MainMusic.Awake). It plays when music is on.
        /// </summary>
        public static void PlayMusic(string name)
        {
            var sound = Find(name);
            if (sound == null)
                return;
            // The object is built inactive, so MainMusic's Awake runs only at SetActive(true),
            // after the AudioSource and playOnAwake are in place.
            var go = new GameObject("Music");
            go.SetActive(false);
            var source = go.AddComponent<AudioSource>();
            // Music uses only the sound's first clip.
            source.clip = sound.Clips[0];
            source.volume = sound.Volume;
            go.AddComponent<MainMusic>().playOnAwake = true;
            go.SetActive(true);
            if (_music == null)
                _music = source;
        }

        static SoundList.Sound Find(string name)
        {
            // A null or empty name, an unknown name, and a sound with no clips all log a warning
            // and return null.
            var sound = string.IsNullOrEmpty(name) ? null : SoundList.Get(name);
            if (sound == null || sound.Clips.Length == 0)
            {
                Debug.LogWarning("SoundManager: no sound " + name);
                return null;
            }
            return sound;
        }

        static AudioSource FreeSource()
        {
            // The pool is created on first use and kept across scenes by DontDestroyOnLoad.
            if (_root == null)
            {
                _root = new GameObject("SoundManager");
                Object.DontDestroyOnLoad(_root);
                _sources = new List<AudioSource>();
            }
            foreach (var source in _sources)
                if (!source.isPlaying)
                    return source;
            // Example: with 16 sources all playing, the first in the list is moved to the end and
            // returned, and Play replaces its current clip with the new one.
            if (_sources.Count >= MaxSources)
            {
                var oldest = _sources[0];
                _sources.RemoveAt(0);
                _sources.Add(oldest);
                return oldest;
            }
            var go = new GameObject("Sound");
            go.transform.parent = _root.transform;
            var added = go.AddComponent<AudioSource>();
            _sources.Add(added);
            return added;
        }
    }
}
