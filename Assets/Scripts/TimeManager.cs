/*
 * Coordinates recording and rewinding for every registered BaseTimeLog, stepping a mode machine in
 * FixedUpdate. In SAVE, each fixed step asks every log to record. StartLoad switches to LOAD and
 * shows a playback canvas and an old-movie camera filter. Each LOAD step then pops several
 * records, and the pace doubles at intervals up to a cap. When no log has a record left, EndLoad
 * hides the overlay and returns to SAVE. Destroyed logs are pruned before every pass.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    #region 字段
    /// <summary>
    /// Cached singleton, filled lazily by GetInstance.
    /// </summary>
    private static TimeManager instance;

    [Tooltip("回放速度")]
    [SerializeField] private int _playbackSpeed = 2;
    [SerializeField]
    private float _doubleInterval = 2f;
    [SerializeField]
    private int _maxPlaybackSpeed = 8;
    [SerializeField]
    private GameObject _playbackCanvasPrefab;

    [HideInInspector]
    public bool _startLoadingSignal;
    private float _currPlaybackSpeed;
    private float _doubleTimer;

    private TimeMode _timeMode;

    private List<BaseTimeLog> _logList = new List<BaseTimeLog>();

    private CameraFilterPack_TV_Old_Movie _oldMovieCameraEffect;
    private Camera _camera;
    private GameObject _playbackCanvas;
    #endregion

    #region 枚举
    public enum TimeMode
    {
        NONE,
        SAVE,
        LOAD,
        WAIT_LOAD //加载完成，进入等待状态
    }
    #endregion

    #region 获取单例
    public static TimeManager GetInstance()
    {
        // Unity's null check is also true for a destroyed instance, so a stale cache triggers a
        // fresh search.
        if (!instance)
        {
            instance = GameObject.FindObjectOfType<TimeManager>();
        }

        return instance;
    }
    #endregion

    #region 帧函数
    private void Awake()
    {
        // Recording starts on the first fixed step, without any call from outside.
        _timeMode = TimeMode.SAVE;
    }

    private void FixedUpdate()
    {
        switch (_timeMode)
        {
            case TimeMode.NONE:
                break;
            case TimeMode.SAVE:
                SaveUpdate();
                break;
            case TimeMode.LOAD:
                LoadUpdate();
                break;
            case TimeMode.WAIT_LOAD:
                WaitLoadUpdate();
                break;
        }
    }

    private void SaveUpdate()
    {
        SaveTime();
    }

    private void LoadUpdate()
    {
        _doubleTimer += Time.deltaTime;
        // Time.deltaTime inside FixedUpdate is the fixed step. The cap is tested before doubling:
        // with defaults 2, 2 s and 8, the speed goes 2, 4, 8 and then stays. A start of 3 would go
        // 3, 6, 12.
        if (_doubleTimer >= _doubleInterval && _currPlaybackSpeed < _maxPlaybackSpeed)
        {
            _doubleTimer = 0;
            _currPlaybackSpeed = _currPlaybackSpeed * 2;
        }

        // Each fixed step rewinds _currPlaybackSpeed recorded steps. If one of them calls EndLoad,
        // the mode becomes SAVE, and the remaining iterations return at LoadTime's mode guard.
        for (int i = 0; i < _currPlaybackSpeed; i++)
        {
            LoadTime();
        }
    }

    void WaitLoadUpdate()
    {
        LoadTime();
    }
    #endregion

    #region 时光回溯管理函数
    public void AddTimeLog(BaseTimeLog timeLog)
    {
        // Duplicate registrations are ignored, so a log is never saved or loaded twice per step.
        if (_logList.Contains(timeLog))
            return;
        _logList.Add(timeLog);
    }

    private void LoadTime()
    {
        if (_timeMode != TimeMode.LOAD && _timeMode != TimeMode.WAIT_LOAD)
        {
            return;
        }

        // Runs on every load pass, including each extra pass at higher speeds.
        AudioSystem.GetInstance().PlaybackBGM();

        bool hasTimeRecord = false;

        hasTimeRecord |= CommonTimeLoad();

        if (!hasTimeRecord)
        {
            EndLoad();
        }
    }

    private bool CommonTimeLoad()
    {
        bool hasTimeRecord = false;

        /* 检查是否有已被销毁的TimeLog，有则在_logList中删除对应引用 */
        for (int i = _logList.Count - 1; i >= 0; i--)
        {
            // A destroyed log tests false. Walking backwards keeps the indices still to be visited
            // valid after a removal.
            if (!_logList[i])
            {
                _logList.RemoveAt(i);
            }
        }

        for (int i = 0; i < _logList.Count; i++)
        {
            // The |= operator does not short-circuit, so every log is loaded even after one
            // returns true. The rewind continues while any log still has records.
            hasTimeRecord |= _logList[i].LoadTime();
        }

        return hasTimeRecord;
    }

    private void SaveTime()
    {
        if (_timeMode != TimeMode.SAVE)
        {
            return;
        }

        AudioSystem.GetInstance().RecoverPlay();
        
        CommonTimeSave();
    }

    private void CommonTimeSave()
    {
        /* 检查是否有已被销毁的TimeLog，有则在_logList中删除对应引用 */
        for (int i = _logList.Count - 1; i >= 0; i--)
        {
            if (!_logList[i])
            {
                _logList.Remove(_logList[i]);
            }
        }

        for (int i = 0; i < _logList.Count; i++)
        {
            _logList[i].SaveTime();
        }
    }

    public void SetSavePoint(bool isSavePoint)
    {

    }

    public void StartLoad()
    {
        // A repeated call during LOAD keeps the current speed and timer. From any other mode,
        // including WAIT_LOAD, loading restarts at _playbackSpeed.
        if (_timeMode == TimeMode.LOAD)
            return;
        
        _currPlaybackSpeed = _playbackSpeed;
        _doubleTimer = 0;

        _timeMode = TimeMode.LOAD;
        // The canvas is created once from the prefab and reused for later loads.
        if (!_playbackCanvas)
        {
            _playbackCanvas = Instantiate<GameObject>(_playbackCanvasPrefab);
        }
        _playbackCanvas.SetActive(true);
        if (!_oldMovieCameraEffect)
        {
            // The filter is added to the first camera found and is only toggled afterwards.
            _camera = GameObject.FindObjectOfType<Camera>();
            _oldMovieCameraEffect = _camera.gameObject.AddComponent<CameraFilterPack_TV_Old_Movie>();
        }
        _oldMovieCameraEffect.enabled = true;
    }

    public void EndLoad()
    {
        if (_timeMode == TimeMode.WAIT_LOAD)
            Time.timeScale = 1f;

        // EndLoad always ends in SAVE, so recording resumes on the next fixed step.
        _timeMode = TimeMode.SAVE;
        // EndLoad can run before any StartLoad, so it also creates the canvas and filter before
        // hiding them.
        if (!_playbackCanvas)
        {
            _playbackCanvas = Instantiate<GameObject>(_playbackCanvasPrefab);
        }
        _playbackCanvas.SetActive(false);
        if (!_oldMovieCameraEffect)
        {
            _camera = GameObject.FindObjectOfType<Camera>();
            _oldMovieCameraEffect = _camera.gameObject.AddComponent<CameraFilterPack_TV_Old_Movie>();
        }
        _oldMovieCameraEffect.enabled = false;
        _startLoadingSignal = false;
    }

    public TimeMode GetLoadState()
    {
        return _timeMode;
    }

    /// <summary>
    /// True only for LOAD. WAIT_LOAD returns false here, although LoadTime treats it as loading.
    /// </summary>
    public bool IsLoad()
    {
        if (_timeMode == TimeMode.LOAD)
            return true;
        return false;
    }
    #endregion

}
