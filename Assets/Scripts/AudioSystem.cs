/*
 * Plays audio clips keyed by event type through one persistent instance. GetInstance finds or
 * creates that instance, and Awake makes it survive scene loads, then builds a looping music
 * source. Play sends event types whose names start with "BGM_" to the music source. Every other
 * type gets its own AudioSource, added the first time that type is played and reused afterwards.
 * Volume and mute are read from PlayerPrefs at startup and pushed to every source by SetVolume,
 * which does not write them back. PlaybackBGM and RecoverPlay flip the music pitch for time
 * rewind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音频系统：按事件类型播放背景音乐与音效，跨场景保留
/// </summary>
public class AudioSystem : MonoBehaviour
{
    #region 字段
    /// <summary>
    /// Cached instance, set either by Awake or by GetInstance.
    /// </summary>
    private static AudioSystem instance;

    [Tooltip("每种事件类型的音频，空位不播放")]
    [SerializeField] private List<EventClip> _clipList = new List<EventClip>();

    private float _musicVolume = 1.0f;
    private float _sfxVolume = 1.0f;
    private bool _mute;

    private AudioSource _bgmSource;
    /// <summary>
    /// One source per sound-effect event type. Each type therefore plays at most one sound at a
    /// time, while different types can overlap.
    /// </summary>
    private Dictionary<EventBase.EventType, AudioSource> _sfxSourceDict = new Dictionary<EventBase.EventType, AudioSource>();
    #endregion

    #region 类
    [Serializable]
    public class EventClip
    {
        public EventBase.EventType type;
        public AudioClip clip;
    }
    #endregion

    #region 获取单例
    public static AudioSystem GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<AudioSystem>();
            if (instance)
            {
                instance.Awake(); //场景中的音频系统可能还未Awake
            }
        }

        if (!instance)
        {
            instance = new GameObject("AudioSystem").AddComponent<AudioSystem>();
        }

        return instance;
    }
    #endregion

    #region 帧函数
    private void Awake()
    {
        // Guards against running twice. GetInstance may call Awake by hand before Unity does, and
        // the later call then returns here without adding a second music source.
        if (_bgmSource)
        {
            return;
        }

        // A second copy, such as one placed in a newly loaded scene, destroys itself so the first
        // instance is kept.
        if (instance && instance != this)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        // DontDestroyOnLoad only applies to root objects, so the object is detached from any
        // parent first.
        transform.parent = null;
        DontDestroyOnLoad(gameObject);
        InitVariable();
    }

    private void InitVariable()
    {
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            _musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }

        if (PlayerPrefs.HasKey("SFXVolume"))
        {
            _sfxVolume = PlayerPrefs.GetFloat("SFXVolume");
        }

        // A missing "Mute" key reads as 0, meaning not muted.
        _mute = PlayerPrefs.GetInt("Mute", 0) != 0;

        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.loop = true;
        // SetVolume writes to _bgmSource, so it must come after the source is added.
        SetVolume(_musicVolume, _sfxVolume, _mute);
    }
    #endregion

    #region 播放
    public void Play(GameObject sender, EventBase.EventType eventType)
    {
        Play(sender, eventType, 1f);
    }

    /// <summary>
    /// BGM_* 切换循环的背景音乐，其余类型播放音效（正在播放则不重播）
    /// </summary>
    public void Play(GameObject sender, EventBase.EventType eventType, float pitch)
    {
        AudioClip clip = GetClip(eventType);
        if (!clip)
        {
            return;
        }

        // Routing depends on the enum name. BGM_S1 goes to the music source, and PRI_JUMP goes to
        // its own effect source. Asking again for the track already playing leaves it running
        // instead of restarting it.
        if (eventType.ToString().StartsWith("BGM_"))
        {
            if (_bgmSource.clip != clip || !_bgmSource.isPlaying)
            {
                _bgmSource.clip = clip;
                _bgmSource.Play();
            }
            return;
        }

        AudioSource source;
        if (!_sfxSourceDict.TryGetValue(eventType, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            _sfxSourceDict.Add(eventType, source);
        }

        source.clip = clip;
        // Volume and mute are copied on every call because the source may have been created after
        // the last SetVolume.
        source.volume = _sfxVolume;
        source.mute = _mute;
        source.pitch = pitch;
        // A source that is still playing is not restarted, but the new pitch applies to it at
        // once.
        if (!source.isPlaying)
        {
            source.Play();
        }
    }

    private AudioClip GetClip(EventBase.EventType eventType)
    {
        // The first entry with a matching type wins. If there is no entry, or its clip is empty,
        // Play returns without sound.
        for (int i = 0; i < _clipList.Count; i++)
        {
            if (_clipList[i].type == eventType)
            {
                return _clipList[i].clip;
            }
        }

        return null;
    }
    #endregion

    #region 音量
    /// <summary>
    /// These values are not saved to PlayerPrefs here. The method needs _bgmSource, which only
    /// exists after InitVariable.
    /// </summary>
    public void SetVolume(float music, float sfx, bool mute)
    {
        _musicVolume = music;
        _sfxVolume = sfx;
        _mute = mute;

        _bgmSource.volume = _musicVolume;
        _bgmSource.mute = _mute;
        foreach (AudioSource source in _sfxSourceDict.Values)
        {
            source.volume = _sfxVolume;
            source.mute = _mute;
        }
    }

    public float Get_sfxVolume()
    {
        return _sfxVolume;
    }
    #endregion

    #region 时光回溯
    /// <summary>
    /// 回溯时倒放背景音乐
    /// </summary>
    public void PlaybackBGM()
    {
        _bgmSource.pitch = -1f;
    }

    /// <summary>
    /// 恢复正常播放
    /// </summary>
    public void RecoverPlay()
    {
        _bgmSource.pitch = 1f;
    }
    #endregion
}
