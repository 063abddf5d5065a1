/*
 * Runs a persistent single-instance state machine for scene transitions. It is stepped in
 * FixedUpdate and changes state only through SwitchState, which the NarratorSystem may refuse. A
 * load request either goes straight to TRANSITION for a direct load, or passes through TURN_OFF
 * and EXIT, where the scene's Lamp, Fluorescent and SearchLight objects are switched off one at a
 * time or all at once at random intervals before an asynchronous load behind a black curtain. Once
 * the new scene is up, INTRO and TURN_ON relight its lights and RUNNING spawns the prisoner at the
 * StartDoor. Awake also picks background music from the active scene name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TransitionScene : MonoBehaviour
{
    public static TransitionScene Instance;
    private static TransitionScene instance;
    /// <summary>
    /// Returns the cached instance, falling back to a scene search when it is unset or the cached
    /// object has been destroyed.
    /// </summary>
    public static TransitionScene GetInstance()
    {
        if(!instance)
        {
            instance = FindObjectOfType<TransitionScene>();
        }

        return instance;
    }

    public enum LightMode
    {
        MEANWHILE, // 同时点灭所有灯
        IN_TURN // 依次点亮每个灯
    }

    [SerializeField]
    private GameObject _blackCurtainPrefab;

    [Header("亮灯模式")]
    [SerializeField]
    private LightMode _lightMode = LightMode.IN_TURN;
    [Tooltip("进入持续时间")]
    [SerializeField]
    private float _enterDuration = 2f;
    [Tooltip("离开持续时间")]
    [SerializeField]
    private float _exitDuration = 2f;
    [Tooltip("最短关灯间隔")]
    [SerializeField]
    private float _minTurnOff = 0.2f;
    [Tooltip("最长关灯间隔")]
    [SerializeField]
    private float _maxTurnOff = 1f;

    [Header("Home 与解锁配置")]
    [SerializeField]
    private List<string> _homeName;
    [SerializeField]
    private List<string> _unlockLvlName;

    private string _nextLevelName;
    /// <summary>
    /// True selects the asynchronous load followed by a timed INTRO; false loads the scene directly
    /// and skips the intro wait.
    /// </summary>
    private bool _needIntro = false;

    // 状态机
    public enum TransitionState
    {
        NONE, // 还没进入状态机
        INTRO, // 进入
        TURN_ON, // 灯逐渐点亮
        RUNNING, // 运行
        TURN_OFF, // 灯逐渐关灭
        EXIT, // 离开
        TRANSITION // 场景转换过程，非动画
    }

    private TransitionState _transitionState;
    public TransitionState GetTransitionState()
    {
        return _transitionState;
    }

    /// <summary>
    /// Random gap between _minTurnOff and _maxTurnOff, waited before each light switch in both
    /// TURN_ON and TURN_OFF.
    /// </summary>
    private float _curTurnOffInterval;
    private float _timer;
    private GameObject _blackCurtain;
    /// <summary>
    /// Set by LoadScene and ReturnHome so further requests are ignored; cleared only when TURN_ON
    /// begins in the new scene.
    /// </summary>
    private bool _loading = false;
    /// <summary>
    /// Set only on the asynchronous path and cleared by IntroStateInit, so EnterNextScene does
    /// nothing outside a pending load.
    /// </summary>
    private AsyncOperation _asyncOperation;
    private int _loadFrame;     // 非异步加载场景时的帧数

    // 灯
    // 这三个数组需要在转场开始之前记录，因为先把灯点亮之后再统计，会导致需要的时间过长
    private List<Lamp> _lamps = new List<Lamp>();

    private List<Fluorescent> _fluorescents = new List<Fluorescent>();

    private List<SearchLight> _searchLights = new List<SearchLight>();

    // 事件声明
    private event EventBase.EventDelegate _bgmMainMenuEvent;

    private event EventBase.EventDelegate _bgmS1Event;

    private event EventBase.EventDelegate _bgmS2Event;

    private event EventBase.EventDelegate _bgmS3Event;

    private event EventBase.EventDelegate _lightOnEvent;

    private event EventBase.EventDelegate _lightOffEvent;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
        instance = this;

        MyLife.Advertisement.Instance.Init();
        MyLife.Advertisement.Instance.HideBanner(MyLife.Pos.Bottom);
    }

    private void Init()
    {
        InitInstance();
        InitNarrator();
        InitXML();
        InitEvent();
        InitBGM();
    }

    /// <summary>
    /// DontDestroyOnLoad keeps this object and its state machine alive across the loads it starts,
    /// and it only works on root objects, hence the detach first. A second copy arriving with a
    /// later scene destroys itself.
    /// </summary>
    private void InitInstance()
    {
        transform.parent = null;
        DontDestroyOnLoad(gameObject);
        if(!instance)
        {
            instance = this;
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }
    }

    private void InitNarrator()
    {
        if(NarratorSystem.GetInstance())
        {
            NarratorSystem.GetInstance().StartSystem();
        }
    }

    private void InitXML()
    {
        string xmlPath = "Loading/LoadingCharacter";
        string XmlString = Resources.Load(xmlPath).ToString();
    }

    private void InitEvent()
    {
        this._bgmMainMenuEvent += AudioSystem.GetInstance().Play;
        this._bgmS1Event += AudioSystem.GetInstance().Play;
        this._bgmS2Event += AudioSystem.GetInstance().Play;
        this._bgmS3Event += AudioSystem.GetInstance().Play;
        this._lightOnEvent += AudioSystem.GetInstance().Play;
        this._lightOffEvent += AudioSystem.GetInstance().Play;
    }

    /// <summary>
    /// Scene names are read as a two-character stage prefix plus a final digit and need at least
    /// two characters. "S2-9" ends in '9', so it is a boss level and plays BGM_S2_B, while "S2-3"
    /// plays BGM_S2. Names starting with "te" reuse the stage 3 track, other prefixes play nothing,
    /// and without a LevelManager the main menu track plays.
    /// </summary>
    private void InitBGM()
    {
        if(!LevelManager.GetInstance())
        {
            this._bgmMainMenuEvent(null, EventBase.EventType.BGM_MAIN_MENU);
        }
        else
        {
            string sceneName = SceneManager.GetActiveScene().name;
            bool isBoss = sceneName[sceneName.Length - 1] == '9'; // 当前关卡是否为boss关
            string subSceneName = sceneName[0] + "" + sceneName[1];

            if(isBoss)
            {
                switch (subSceneName)
                {
                    case "S1":
                        this._bgmS1Event(null, EventBase.EventType.BGM_S1_B);
                        break;
                    case "S2":
                        this._bgmS2Event(null, EventBase.EventType.BGM_S2_B);
                        break;
                    case "S3":
                        this._bgmS3Event(null, EventBase.EventType.BGM_S3_B);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (subSceneName)
                {
                    case "S1":
                        this._bgmS1Event(null, EventBase.EventType.BGM_S1);
                        break;
                    case "S2":
                        this._bgmS2Event(null, EventBase.EventType.BGM_S2);
                        break;
                    case "S3":
                        this._bgmS3Event(null, EventBase.EventType.BGM_S3);
                        break;
                    case "te":
                        this._bgmS3Event(null, EventBase.EventType.BGM_S3);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only the current state's update runs each physics step; if the narrator refuses a switch,
    /// the state stays put and retries on the next step.
    /// </summary>
    private void FixedUpdate()
    {
        switch (_transitionState)
        {
            case TransitionState.INTRO:
                IntroFixUpdate();
                break;
            case TransitionState.TURN_ON:
                TurnOnFixUpdate();
                break;
            case TransitionState.RUNNING:
                RunningFixUpdate();
                break;
            case TransitionState.TURN_OFF:
                TurnOffFixUpdate();
                break;
            case TransitionState.EXIT:
                ExitFixUpdate();
                break;
            case TransitionState.TRANSITION:
                TransitionFixUpdate();
                break;
            default:
                break;
        }
        // 死亡插屏广告
        if(Gloab.DeadTime>2)  //播放
        {
            MyLife.Advertisement.Instance.ShowInterstitial();
            Gloab.DeadTime = 0;
            Debug.Log("播放插屏广告");
        }
    }

    /// <summary>
    /// Waits _enterDuration after an asynchronous load, with every light off, before relighting
    /// begins.
    /// </summary>
    private void IntroFixUpdate()
    {
        if (_timer >= _enterDuration)
        {
            _needIntro = false;
            SwitchState(TransitionState.TURN_ON);
        }
        else
        {
            _timer += Time.deltaTime;
        }
    }

    /// <summary>
    /// Relights one light per random interval, or all of them at once in MEANWHILE mode. RUNNING
    /// follows on the first step the lists are empty, so three lamps take three intervals plus one
    /// step.
    /// </summary>
    private void TurnOnFixUpdate()
    {
        int lightCount = _lamps.Count + _fluorescents.Count + _searchLights.Count;
        if (lightCount == 0)
        {
            SwitchState(TransitionState.RUNNING);
            return;
        }

        if (_timer >= _curTurnOffInterval)
        {
            TurnOnLight();
        }

        _timer += Time.deltaTime;
    }

    private void RunningFixUpdate()
    {

    }

    /// <summary>
    /// Unlike TURN_ON, EXIT waits one more full interval after the last light goes out.
    /// </summary>
    private void TurnOffFixUpdate()
    {
        int lightCount = _lamps.Count + _fluorescents.Count + _searchLights.Count;
        if (lightCount == 0 && _timer >= _curTurnOffInterval)
        {
            SwitchState(TransitionState.EXIT);
            return;
        }

        if (_timer >= _curTurnOffInterval)
        {
            TurnOffLight();
        }

        _timer += Time.deltaTime;
    }

    private void ExitFixUpdate()
    {
        if (_timer >= _exitDuration)
        {
            SwitchState(TransitionState.TRANSITION);
            return;
        }

        _timer += Time.deltaTime;
    }

    /// <summary>
    /// On the asynchronous path, Unity holds a load at progress 0.9 while scene activation is off,
    /// so the loading UI is told it is ready on every such step, and isDone only turns true after
    /// EnterNextScene allows activation. On the direct path, it waits until the new scene is active
    /// and at least one frame has passed since the load call.
    /// </summary>
    private void TransitionFixUpdate()
    {
        if (_needIntro)
        {
            if (_asyncOperation.progress.CompareTo(0.9f) == 0 && LoadingUI.instance != null)
            {
                LoadingUI.instance.OnLoadReady();
            }

            if (_asyncOperation.isDone)
            {
                SwitchState(TransitionState.INTRO);
                return;
            }
        }
        else
        {
            if (SceneManager.GetActiveScene().name == _nextLevelName && Time.frameCount > _loadFrame)
            {
                SwitchState(TransitionState.INTRO);
                return;
            }
        }
    }

    /// <summary>
    /// Advances to the next enum value, wrapping from TRANSITION back to INTRO, so it depends on
    /// the enum's declared order.
    /// </summary>
    private void GoNextState()
    {
        if (_transitionState >= TransitionState.TRANSITION)
        {
            SwitchState(TransitionState.INTRO);
        }
        else
        {
            SwitchState(++_transitionState);
        }
    }

    /// <summary>
    /// When the narrator vetoes a transition, neither the state nor _timer changes. Otherwise the
    /// timer resets and the new state's init runs, which may itself switch again.
    /// </summary>
    private void SwitchState(TransitionState transitionState)
    {
        if (NarratorSystem.GetInstance() && !NarratorSystem.GetInstance().CanContinueTransition(transitionState))
        {
            return;
        }

        _transitionState = transitionState;
        _timer = 0;

        switch (transitionState)
        {
            case TransitionState.INTRO:
                IntroStateInit();
                break;
            case TransitionState.TURN_ON:
                TurnOnStateInit();
                break;
            case TransitionState.RUNNING:
                RunningStateInit();
                break;
            case TransitionState.TURN_OFF:
                TurnOffStateInit();
                break;
            case TransitionState.EXIT:
                ExitStateInit();
                break;
            case TransitionState.TRANSITION:
                TransitionStateInit();
                break;
            default:
                break;
        }
    }

    private void IntroStateInit()
    {
        if (_blackCurtain)
        {
            _blackCurtain.SetActive(false);
        }

        _asyncOperation = null;

        // SetLight gathers the new scene's lights so they can all be switched off at once; that
        // call empties the lists again, so TurnOnStateInit's SetLight gathers them afresh for
        // relighting.
        SetLight();
        TurnLight(false, true);
        if (!_needIntro)
        {
            SwitchState(TransitionState.TURN_ON);
            return;
        }
    }

    private void TurnOnStateInit()
    {
        _loading = false;

        SetLight();
    }

    private void RunningStateInit()
    {
        // Without a StartDoor in the scene, RUNNING neither restarts the narrator nor spawns a
        // prisoner.
        if(!StartDoor.GetInstance())
        {
            return;
        }
        
        if(NarratorSystem.GetInstance())
        {
            NarratorSystem.GetInstance().StartSystem();
        }
        StartDoor.GetInstance().SpawnPrisoner(); 
    }

    private void TurnOffStateInit()
    {
        if(NarratorSystem.GetInstance())
        {
            NarratorSystem.GetInstance().Disable();
        }

        SetLight();
    }

    private void ExitStateInit()
    {

    }

    /// <summary>
    /// The asynchronous load keeps activation off, so the new scene appears only after
    /// EnterNextScene is called. The curtain prefab is instantiated once as a child and reused on
    /// later loads.
    /// </summary>
    private void TransitionStateInit()
    {
        if (_needIntro)
        {
            if (_blackCurtain)
            {
                _blackCurtain.SetActive(true);
            }
            else
            {
                _blackCurtain = Instantiate(_blackCurtainPrefab, transform);
                _blackCurtain.transform.position = Vector3.zero;
            }
            Gloab.IsShowGameOver = true;
            _asyncOperation = SceneManager.LoadSceneAsync(_nextLevelName);
            _asyncOperation.allowSceneActivation = false;
            if (LoadingUI.instance != null)
            {
                LoadingUI.instance.ShowLoadingUI();
            }
        }
        else
        {
            DestroyIceBox.ClearAutoDestroyIceBox();
            // The frame is recorded so TransitionFixUpdate waits for a later frame before treating
            // the load as done.
            _loadFrame = Time.frameCount;
            SceneManager.LoadScene(_nextLevelName);
        }
    }

    private void TurnOffLight()
    {
        switch(_lightMode)
        {
            case LightMode.IN_TURN:
                TurnLight(false, false);
                // The off sound is not played in the MainMenu scene.
                if(SceneManager.GetActiveScene().name != "MainMenu")
                {
                    this._lightOffEvent(this.gameObject, EventBase.EventType.TURN_OFF);
                }
                break;
            case LightMode.MEANWHILE:
                TurnLight(false, true);
                if (SceneManager.GetActiveScene().name != "MainMenu")
                {
                    this._lightOffEvent(this.gameObject, EventBase.EventType.TURN_OFF);
                }
                break;
        }
        // Each switch rerolls the gap and restarts the timer for the next one.
        _curTurnOffInterval = Random.Range(_minTurnOff, _maxTurnOff);
        _timer = 0;
    }

    private void TurnOnLight()
    {
        switch (_lightMode)
        {
            case LightMode.IN_TURN:
                TurnLight(true, false);
                this._lightOffEvent(this.gameObject, EventBase.EventType.TURN_ON);
                break;
            case LightMode.MEANWHILE:
                TurnLight(true, true);
                this._lightOffEvent(this.gameObject, EventBase.EventType.TURN_ON);
                break;
        }

        _curTurnOffInterval = Random.Range(_minTurnOff, _maxTurnOff);
        _timer = 0;
    }

    /// <summary>
    /// MEANWHILE switches every light in all three lists, skipping destroyed ones, and then clears
    /// the lists. One-at-a-time mode takes the last lamp, moves to fluorescents once lamps run out,
    /// then to search lights; a destroyed entry is removed and uses up that turn without switching
    /// anything. Setting enabled to isOn also stops a switched-off light's own updates, such as a
    /// SearchLight's sweep.
    /// </summary>
    private void TurnLight(bool isOn, bool isMeanwhile)
    {
        if (isMeanwhile)
        {
            for (int i = 0; i < _lamps.Count; i++)
            {
                if (!_lamps[i])
                {
                    continue;
                }

                if (isOn)
                {
                    _lamps[i].TurnOn();
                }
                else
                {
                    _lamps[i].TurnOff();
                }
                _lamps[i].enabled = isOn;
            }
            _lamps.Clear();

            for (int i = 0; i < _fluorescents.Count; i++)
            {
                if (!_fluorescents[i])
                {
                    continue;
                }

                if (isOn)
                {
                    _fluorescents[i].TurnOn();
                }
                else
                {
                    _fluorescents[i].TurnOff();
                }
                _fluorescents[i].enabled = isOn;
            }
            _fluorescents.Clear();

            for (int i = 0; i < _searchLights.Count; i++)
            {
                if (!_searchLights[i])
                {
                    continue;
                }

                if (isOn)
                {
                    _searchLights[i].TurnOn();
                }
                else
                {
                    _searchLights[i].TurnOff();
                }
                _searchLights[i].enabled = isOn;
            }
            _searchLights.Clear();
        }
        else
        {
            if (_lamps.Count > 0)
            {
                if (!_lamps[_lamps.Count - 1])
                {
                    _lamps.RemoveAt(_lamps.Count - 1);
                    return;
                }

                if (isOn)
                {
                    _lamps[_lamps.Count - 1].TurnOn();
                }
                else
                {
                    _lamps[_lamps.Count - 1].TurnOff(); 
                }
                _lamps[_lamps.Count - 1].enabled = isOn;
                _lamps.RemoveAt(_lamps.Count - 1);
            }
            else if (_fluorescents.Count > 0)
            {
                if (!_fluorescents[_fluorescents.Count - 1])
                {
                    _fluorescents.RemoveAt(_fluorescents.Count - 1);
                    return;
                }

                if (isOn)
                {
                    _fluorescents[_fluorescents.Count - 1].TurnOn();
                }
                else
                {
                    _fluorescents[_fluorescents.Count - 1].TurnOff();
                }
                _fluorescents[_fluorescents.Count - 1].enabled = isOn;
                _fluorescents.RemoveAt(_fluorescents.Count - 1);
            }
            else if (_searchLights.Count > 0)
            {
                if (!_searchLights[_searchLights.Count - 1])
                {
                    _searchLights.RemoveAt(_searchLights.Count - 1);
                    return;
                }

                if (isOn)
                {
                    _searchLights[_searchLights.Count - 1].TurnOn();
                }
                else
                {
                    _searchLights[_searchLights.Count - 1].TurnOff();
                }
                _searchLights[_searchLights.Count - 1].enabled = isOn;
                _searchLights.RemoveAt(_searchLights.Count - 1);
            }
        }
    }

    /// <summary>
    /// Rerolls the interval on every call but refills the lists from the scene only when all three
    /// are empty, so a partly processed sequence keeps its remaining lights.
    /// </summary>
    private void SetLight()
    {
        _curTurnOffInterval = Random.Range(_minTurnOff, _maxTurnOff);
        if (_lamps.Count != 0 || _fluorescents.Count != 0 || _searchLights.Count != 0)
        {
            return;
        }

        Lamp[] lamps = FindObjectsOfType<Lamp>();
        Fluorescent[] fluorescents = FindObjectsOfType<Fluorescent>();
        SearchLight[] searchLights = FindObjectsOfType<SearchLight>();

        _lamps.Clear();
        _fluorescents.Clear();
        _searchLights.Clear();
        for (int i = 0; i < lamps.Length; i++)
        {
            _lamps.Add(lamps[i]);
        }
        for (int i = 0; i < fluorescents.Length; i++)
        {
            _fluorescents.Add(fluorescents[i]);
        }
        for (int i = 0; i < searchLights.Length; i++)
        {
            _searchLights.Add(searchLights[i]);
        }
    }

    public void ReturnHome()
    {
        if (_loading)
        {
            return;
        }
        _loading = true;
        // _needIntro is cleared first, so returning home always takes the direct load path.
        _needIntro = false;

        _nextLevelName = GetHomeName();

        if (!_needIntro)
        {
            SwitchState(TransitionState.TRANSITION);
        }
        else
        {
            SwitchState(TransitionState.TURN_OFF);
        }
    }

    public void LoadScene(string nextLevelName, bool needIntro)
    {
        // Ignored while another load is in progress. needIntro chooses between dimming the lights
        // before an asynchronous load and switching straight to a direct load.
        if (_loading)
        {
            return;
        }
        _loading = true;
        _needIntro = needIntro;
        _nextLevelName = nextLevelName;

        if(!_needIntro)
        {
            SwitchState(TransitionState.TRANSITION);
        }
        else
        {
            SwitchState(TransitionState.TURN_OFF);
        }
    }

    /// <summary>
    /// Lets a pending asynchronous load activate its scene; TransitionFixUpdate then sees isDone
    /// and moves to INTRO.
    /// </summary>
    public void EnterNextScene()
    {
        if (_asyncOperation != null)
            _asyncOperation.allowSceneActivation = true;
    }

    /// <summary>
    /// Walks the unlock list in order and keeps the home paired with the last consecutively passed
    /// level, stopping at the first level not passed. For example, with A and B passed but C not,
    /// the home at index 1 is returned. With nothing passed the result stays "Home_0", and
    /// _homeName needs at least as many entries as _unlockLvlName.
    /// </summary>
    private string GetHomeName()
    {
        string homeName = "Home_0";
        if (_homeName.Count <= 0 ||  _unlockLvlName.Count <= 0)
        {
            Debug.LogError("Home 解锁信息不完善，请阅读文档并配置");
        }
        else
        {
            for(int i = 0; i < _unlockLvlName.Count; ++i)
            {
                if (HasPassLevel(_unlockLvlName[i])) 
                {
                    homeName = _homeName[i];
                }
                else
                {
                    break;
                }
            }
        }

        if (homeName == string.Empty)
        {
            Debug.LogError("没有找到已解锁的关卡");
        }
        return homeName;
    }

    /// <summary>
    /// When a SteamStats object has a stat with id 2, the level name is turned into a number and
    /// compared with it; "S1-3" becomes 1*10+3 = 13 and counts as passed when the stat is 13 or
    /// more. That path needs a one-character prefix followed by two integers joined by '-', or
    /// int.Parse throws. Otherwise the PlayerPrefs key levelName + "HasPass" being 1 decides.
    /// </summary>
    private bool HasPassLevel(string levelName)
    {
        SteamStats steamStats = FindObjectOfType<SteamStats>();
        if(steamStats != null)
        {
            Stat_t levelStat = steamStats.GetStatByID(2);
            if(levelStat != null)
            {
                string[] s = levelName.Substring(1).Split('-');
                int levelNumber = int.Parse(s[0])*10 + int.Parse(s[1]);
                if(levelNumber <= levelStat.m_iValue)
                {
                    return true;
                }
            }

        }
        if(PlayerPrefs.HasKey(levelName + "HasPass"))
        {
            if (PlayerPrefs.GetInt(levelName + "HasPass") == 1)
            {
                return true;
            }
            return false;
        }
            return false;
    }

    public void JumpButtonDown()
    {
        _timer = 0;
        bool isQuick = true;
        _timer += Time.deltaTime;
        if(_timer>= 0.3f)
        {
            isQuick = false;
        }
        if(isQuick)
        {
        }

    }
}
