using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound names and their clips (one is picked at random), from the Resources/SoundList asset.
/// </summary>
public class SoundList : ScriptableObject
{
    [Serializable]
    public class Sound
    {
        public string Name;
        public AudioClip[] Clips;
        public float Volume = 1f;
    }

    public Sound[] Sounds;

    static Dictionary<string, Sound> _items;

    public static void Init()
    {
        if (_items != null)
            return;
        _items = new Dictionary<string, Sound>();
        foreach (var sound in Resources.Load<SoundList>("SoundList").Sounds)
            _items[sound.Name] = sound;
    }

    /// <summary>The sound of that name, or null.</summary>
    public static Sound Get(string name)
    {
        Init();
        Sound sound;
        return _items.TryGetValue(name, out sound) ? sound : null;
    }
}
