/*
 * Plays the game's music and sound effects and keeps the on/off settings. Music and PlaySfx go
 * through Unity AudioSources, muted or unmuted by switching AudioMixer snapshots. The named
 * effects (complete, place, replace, click, stars) go through AndroidNativeAudio instead, gated by
 * IS_SFX_ON. Awake reads the saved settings, Start applies them and loads the native sounds, and
 * OnApplicationQuit releases them. The Switch methods flip a setting, save it and notify
 * subscribers.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioController : ManualSingleton<AudioController>
{
    [SerializeField]
    private AudioSource _music;
    [SerializeField]
    private AudioSource _sfx;
    [SerializeField]
    private AudioMixerSnapshot _musicOn;
    [SerializeField]
    private AudioMixerSnapshot _musicOff;
    [SerializeField]
    private AudioMixerSnapshot _sfxOn;
    [SerializeField]
    private AudioMixerSnapshot _sfxOff;
    [SerializeField]
    private AudioClip _complete;
    [SerializeField]
    private AudioClip _place;
    [SerializeField]
    private AudioClip _replace;
    [SerializeField]
    private AudioClip _click;
    [SerializeField]
    private AudioClip[] _stars;

    private const string PATH = "Audio/";

    /// <summary>
    /// Handles returned by AndroidNativeAudio.load in Start; each one is later passed to play and
    /// to unload, so they are meaningful only between Start and OnApplicationQuit.
    /// </summary>
    private int AUDIO_COMPLETE, AUDIO_PLACE, AUDIO_REPLACE, AUDIO_CLICK, AUDIO_STAR1, AUDIO_STAR2, AUDIO_STAR3;
    /// <summary>
    /// Copy of _isSfxOn that gates the native Play* methods; it stays false until Start sets it, so
    /// those methods play nothing before then.
    /// </summary>
    private bool IS_SFX_ON;

    private bool _isMusicOn;
    public bool IsMusicOn { get { return _isMusicOn; } }
    private bool _isSfxOn;
    public bool IsSfxOn { get { return _isSfxOn; } }

    public Action<bool> OnMusicChange;
    public Action<bool> OnSoundChange;

    protected override void Awake()
    {
        base.Awake();
        // A missing key reads as 1, so music and effects both default to on; any stored value
        // above zero counts as on.
        _isMusicOn = PlayerPrefs.GetInt("Music", 1) > 0;
        _isSfxOn = PlayerPrefs.GetInt("SFX", 1) > 0;
    }

    void Start()
    {
        if(_isMusicOn)
        {
            _musicOn.TransitionTo(0.01f);
        }
        else
        {
            _musicOff.TransitionTo(0.01f);
        }

        if(_isSfxOn)
        {
            _sfxOn.TransitionTo(0.01f);
        }
        else
        {
            _sfxOff.TransitionTo(0.01f);
        }

        // The pool is made before any load. Each path comes from the clip asset's name, so a clip
        // named click needs a matching Audio/click.ogg file for the native loader.
        AndroidNativeAudio.makePool (16);
        AUDIO_COMPLETE = AndroidNativeAudio.load (PATH + _complete.name + ".ogg");
        AUDIO_PLACE = AndroidNativeAudio.load (PATH + _place.name + ".ogg");
        AUDIO_REPLACE = AndroidNativeAudio.load (PATH + _replace.name + ".ogg");
        AUDIO_CLICK = AndroidNativeAudio.load (PATH + _click.name + ".ogg");
        // _stars must hold at least three clips; only indices 0 to 2 are loaded.
        AUDIO_STAR1 = AndroidNativeAudio.load (PATH + _stars[0].name + ".ogg");
        AUDIO_STAR2 = AndroidNativeAudio.load (PATH + _stars[1].name + ".ogg");
        AUDIO_STAR3 = AndroidNativeAudio.load (PATH + _stars[2].name + ".ogg");
        IS_SFX_ON = _isSfxOn;
    }

    void OnApplicationQuit()
    {
        AndroidNativeAudio.unload(AUDIO_COMPLETE);
        AndroidNativeAudio.unload(AUDIO_PLACE);
        AndroidNativeAudio.unload(AUDIO_REPLACE);
        AndroidNativeAudio.unload(AUDIO_CLICK);
        AndroidNativeAudio.unload(AUDIO_STAR1);
        AndroidNativeAudio.unload(AUDIO_STAR2);
        AndroidNativeAudio.unload(AUDIO_STAR3);
        AndroidNativeAudio.releasePool ();
    }

    /// <summary>
    /// This plays through the Unity AudioSource, so only the sfx mixer snapshot silences it, not
    /// IS_SFX_ON.
    /// </summary>
    public void PlaySfx(AudioClip clip)
    {
        _sfx.PlayOneShot(clip);
    }

    /// <summary>
    /// Flips the state, moves to the matching snapshot, saves it under the same key Awake reads,
    /// then passes the new value to OnMusicChange subscribers.
    /// </summary>
    public void SwitchMusic()
    {
        _isMusicOn = !_isMusicOn;
        if(_isMusicOn)
        {
            _musicOn.TransitionTo(0.01f);
        }
        else
        {
            _musicOff.TransitionTo(0.01f);
        }

        PlayerPrefs.SetInt("Music", _isMusicOn ? 1 : 0);

        if(OnMusicChange != null)
        {
            OnMusicChange(_isMusicOn);
        }
    }

    /// <summary>
    /// Like SwitchMusic, this moves to the matching snapshot; the native Play* methods follow the
    /// new state too.
    /// </summary>
    public void SwitchSfx()
    {
        _isSfxOn = !_isSfxOn;
        if(_isSfxOn)
        {
            _sfxOn.TransitionTo(0.01f);
            IS_SFX_ON = _isSfxOn;
        }
        else
        {
            _sfxOff.TransitionTo(0.01f);
            IS_SFX_ON = _isSfxOn;
        }

        PlayerPrefs.SetInt("SFX", _isSfxOn ? 1 : 0);

        if(OnSoundChange != null)
        {
            OnSoundChange(_isSfxOn);
        }
    }

    public void PlayComplete()
    {
        if(IS_SFX_ON)
            AndroidNativeAudio.play (AUDIO_COMPLETE);
    }

    public void PlayPlace()
    {
        if(IS_SFX_ON)
            AndroidNativeAudio.play (AUDIO_PLACE);
    }

    public void PlayReplace()
    {
		if(IS_SFX_ON)
		    AndroidNativeAudio.play (AUDIO_REPLACE);
    }

    public void PlayClick()
    {
		if(IS_SFX_ON)
		    AndroidNativeAudio.play (AUDIO_CLICK);
    }

    /// <summary>
    /// Index 0, 1 and 2 play the first, second and third star sounds; any other index plays
    /// nothing.
    /// </summary>
    public void PlayStars(int index)
    {
        if(IS_SFX_ON)
        {
            switch(index)
            {
                case 0:
                    AndroidNativeAudio.play (AUDIO_STAR1);
                    break;

                case 1:
                    AndroidNativeAudio.play (AUDIO_STAR2);
                    break;

                case 2:
                    AndroidNativeAudio.play (AUDIO_STAR3);
                    break;

                default:
                    break;
            }
        }
    }
}
