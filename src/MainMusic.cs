/*
 * Keeps one looping music AudioSource alive across scene loads. The first instance becomes the
 * persistent owner and binds the static Play, Stop and volume delegates to its source. Any later
 * instance passes its clip and volume to that owner, applies its own playOnAwake choice, then
 * destroys itself. Play, Stop, RefreshVolume and setting Volume need an instance to have run
 * Awake, since the delegates are null until then.
 */
using System;
using UnityEngine;

public class MainMusic : MonoBehaviour
{
    AudioSource source;
    static Action _play = null;
    static Action _stop = null;
    static Action<bool> _setVolume = null;
    static MainMusic me;

    void Awake()
    {
        source = GetComponent<AudioSource>();
        if (me != null)
        {
            // Only a different clip is adopted, together with its volume. If the same clip comes
            // again and is still playing, it is not restarted.
            if (source != null && me.source.clip != source.clip)
            {
                me.source.clip = source.clip;
                // _startVol is static, so the newest clip's volume becomes the one Volume
                // restores.
                _startVol = source.volume;
            }

            if (playOnAwake && StaticData.Music)
            {
                if (!me.source.isPlaying)
                    Play();
                me.source.volume = _startVol;
            }
            else
                Stop();
            Destroy(gameObject);
            return;
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }

        _startVol = source.volume;
        DontDestroyOnLoad(this);
        source.loop = true;
        me = this;
        InitDelegates();
        if (playOnAwake && StaticData.Music)
            Play();
        else
            Stop();
    }


    public static void Play()
    {
        _play();
    }

    public static void Stop()
    {
        _stop();
    }

    public static void RefreshVolume()
    {
        _setVolume(StaticData.Music);
    }

    public static bool Volume
    {
        get
        {
            return StaticData.Music;
        }
        set
        {
            StaticData.Music = value;
            _setVolume(value);
        }
    }

    private void InitDelegates()
    {
        _play = () =>
        {
            source.Play();
        };
        _stop = () =>
        {
            source.Stop();
        };
        // True restores _startVol and false sets 0; the source keeps playing either way.
        _setVolume = (vol) =>
        {
            if (vol)
                source.volume = _startVol;
            else
                source.volume = 0f;
        };

    }

    public bool playOnAwake;
    static float _startVol;
}
