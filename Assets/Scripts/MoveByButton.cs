/*
 * Menu and pause controller for game scenes, reached through a lazily found static instance. Pause
 * creates the pause menu from the English or default prefab on first use, and Resume drops the
 * reference so the next Pause builds a new one. Button handlers only set flags on Gloab for other
 * code to act on. Outside the prologue, Update shows one interstitial ad each time IsShowGameOver
 * is set. A frame-rate sampler keeps a ring of recent FPS readings for averaging.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

//点击按钮后跳转场景，实例化对应按钮的画面
public class MoveByButton : LevelDoor
{
    public GameObject ReturnButton;
    public GameObject ResumeTimeButton;
    PauseMenu _pauseMenu;
    public GameObject PassButton;
    public GameObject MenuInfo;
    /// <summary>
    /// 帧数刷新的时间
    /// </summary>
    private float f_UpdateInterval = 0.5f;
    /// <summary>
    /// 上一次刷新到目前累计的时间
    /// </summary>
    private float f_LastInterval;
    /// <summary>
    /// 记录上一秒中的FPS
    /// </summary>
    private int i_Frames;
    /// <summary>
    /// 记录的平均FPS
    /// </summary>
    private float f_Fps;
    /// <summary>
    /// 判定达到平均帧数的数组长度
    /// </summary>
    private float[] fpsArray = new float[fpsArrayLen];
    private const int fpsArrayLen = 8;
    /// <summary>
    /// Next slot to write in fpsArray; it wraps from 7 back to 0.
    /// </summary>
    private int fpsIndex;
    /// <summary>
    /// 判定帧数标准
    /// </summary>
    private const int standardFPS = 26;

    void FPSUpdate()
    {
        i_Frames++;
        // Computes FPS once per 0.5 s window: e.g. 30 frames over 0.6 s gives 50, which is stored
        // in the next ring slot.
        if (Time.realtimeSinceStartup > f_LastInterval + f_UpdateInterval)
        {
            f_Fps = i_Frames / (Time.realtimeSinceStartup - f_LastInterval);
            i_Frames = 0;
            f_LastInterval = Time.realtimeSinceStartup;

            fpsArray[fpsIndex] = f_Fps;
            fpsIndex = ++fpsIndex % fpsArrayLen;
        }
    }

    bool IsStandFPS()
    {
        float allfps = 0;
        for (int i = 0; i < fpsArray.Length; i++)
        {
            allfps += fpsArray[i];
        }

        // Slots not yet filled count as 0, so the average stays low until all eight readings
        // exist; an average below 26 returns false.
        float averageFPS = allfps / fpsArray.Length;
        Debug.Log("averageFPS =" + averageFPS);
        if (averageFPS < standardFPS)
        {
            return false;
        }
        return true;
    }



    private static MoveByButton instance;
    public static MoveByButton GetInstance()
    {
        if (instance == null)
        {
            // The lazy lookup covers callers that run before Awake assigns the instance.
            instance = FindObjectOfType<MoveByButton>();
        }
        return instance;
    }

    private bool _isPause;
    [SerializeField]
    private PauseMenu _pauseMenuPrefab;
    [SerializeField]
    private PauseMenu _pauseMenuPrefab_EN;
    public bool IsPause
    {
        get
        {
            return _isPause;
        }
        private set
        {
        }
    }

    void Awake()
    {
        instance = this;
        if (_pauseMenu != null)
        {
            _pauseMenu.CloseMenu();
        }
        Resume();
    }

    void Start()
    {
        // Home_0 hides the return, resume-time and pass buttons; the prologue hides only
        // resume-time and pass.
        if (SceneManager.GetActiveScene().name == "Home_0")
        {
            if (ReturnButton != null || ResumeTimeButton != null)
            {
                ReturnButton.SetActive(false);
                ResumeTimeButton.SetActive(false);
                PassButton.SetActive(false);
            }
            else
            {
                return;
            }
        }
        else if (SceneManager.GetActiveScene().name == "Prologue")
        {
            if (ReturnButton != null || ResumeTimeButton != null)
            {
                ResumeTimeButton.SetActive(false);
                PassButton.SetActive(false);
            }
            else
            {
                return;
            }
        }
    }

    IEnumerator StandFps()
    {
        yield return new WaitForSeconds(2);
        IsStandFPS();
    }


    void Update()
    {
        if (SceneManager.GetActiveScene().name != "Prologue")
        {
            // The flag is cleared right after the ad call, so one game over shows one ad; on other
            // frames MenuInfo stays visible.
            if (Gloab.IsShowGameOver)
            {
                Debug.Log("播放通过插屏广告");
                MyLife.Advertisement.Instance.ShowInterstitial();
                MenuInfo.SetActive(false);
                Gloab.IsShowGameOver = false;
            }
            else
            {
                MenuInfo.SetActive(true);
            }
        }
    }

    IEnumerator ShowGameOver()
    {
        yield return new WaitForSeconds(2);
        Gloab.IsShowGameOver = false;
    }

    void FixedUpdate()
    {

        
    }




    public void Pause()
    {
        _isPause = true;
        if (_pauseMenu == null)
        {
            // Language 1 selects the English prefab; any other value, including an unset key, uses
            // the default prefab.
            int isEnglish = PlayerPrefs.GetInt("Language");
            if (isEnglish == 1)
            {
                _pauseMenu = Instantiate(_pauseMenuPrefab_EN);
            }
            else
            {
                _pauseMenu = Instantiate(_pauseMenuPrefab);
            }
        }
        // The menu is activated and re-initialised on every Pause, even when it already exists.
        _pauseMenu.gameObject.SetActive(true);
        _pauseMenu.Init();
    }
    public void Resume()
    {
        // Only forgets the reference; the menu object itself is not closed here.
        _pauseMenu = null;
        _isPause = false;
    }

    public void TimeResume()
    {
        Gloab.IsResumeTime = true;
    }

    public void ReturnStart()
    {
        Gloab.IsRuturn = true;
    }

    /// <summary>
    /// Sets the flag that TimeResumeUp clears.
    /// </summary>
    public void TimeResumeDown()
    {
        Gloab.IsTimeresumeDown = true;
    }
    public void TimeResumeUp()
    {
        Gloab.IsTimeresumeDown = false;
    }

    public void ShowChooseSelect()
    {
        Gloab.IsStartChoose = true;
    }

    public void PrologueRestart()
    {
        // Reloads the active scene by name, so it starts over from scratch.
        string segName = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(segName);
    }
}
