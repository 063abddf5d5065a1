/*
 * Runs the title screen. On first launch it picks a language from the system language, then sets
 * the press-any-key tip sprite to match. It decides from a saved flag or a loaded Steam
 * achievement whether the prologue was finished. Input has two phases switched by _beginEnter:
 * while it is true, any key calls Skip, which jumps the menu animator ahead by whichever skip flag
 * is set. Once ReadyEnter clears it, the first non-Escape key fades every collected ImageFade and
 * PrepareEnterGame tints the foreground and plays the enter animation. Escape quits in either
 * phase.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuTip : MonoBehaviour
{
    [Header("菜单动画配置")]
    [SerializeField]
    private Animator _menuAnimator;
    [SerializeField]
    private string _ready = "Ready";
    [SerializeField]
    private string _showHandle = "ShowHandle";
    [SerializeField]
    private string _enterAnimName = "Enter";
    [SerializeField]
    private string _opSceneName = "OpeningAnimation";

    [Header("转场配置")]
    [SerializeField]
    private Image _fgImage;
    [SerializeField]
    private Color _enterFGColor;
    [SerializeField]
    private Color _opFGColor;

    /// <summary>
    /// Set by the saved flag or the achievement and never cleared here; picks the foreground colour
    /// and whether EnterGame returns home or loads _opSceneName.
    /// </summary>
    private bool _hasPassPrologue;
    /// <summary>
    /// Starts true, so keys only drive Skip until ReadyEnter switches to the press-any-key phase.
    /// </summary>
    private bool _beginEnter = true;
    private bool canSkipLogo = false;
    private bool canSkipHandle = false;
    private List<ImageFade> _imageFadeList = new List<ImageFade>();

    private void Awake()
    {

    }

    private void OnDestroy()
    {
        // Pairs with the subscription in InitVariable so the static event stops calling into this
        // destroyed object.
        SteamStats.StatLoadEvent -= SteamStatsOnStatLoadEvent;
    }

    private void Init()
    {
        InitVariable();
        InitComponent();
    }

    private void InitVariable()
    {
        SteamStats.StatLoadEvent += SteamStatsOnStatLoadEvent;

        // Only a stored value of exactly 1 counts; a missing key or any other value leaves the
        // flag false, though the achievement check can still set it.
        if (PlayerPrefs.HasKey("PrologueHasPass") && PlayerPrefs.GetInt("PrologueHasPass") == 1)
        {
            _hasPassPrologue = true;
        }

        // 1 selects the English sprite; 0, a missing key or any other value falls to the Chinese
        // one. Start writes this key on first launch before calling Init, so the choice is ready
        // here.
        if (PlayerPrefs.GetInt("Language", 0) == 1)
        {
            //英文版本
            transform.Find("MainMenu/Tip_Start/Tip").GetComponent<Image>().sprite = Resources.Load<Sprite>("Localization/EN/Tip_PressAnyKey_MainMenu");
        }
        else
        {
            transform.Find("MainMenu/Tip_Start/Tip").GetComponent<Image>().sprite = Resources.Load<Sprite>("Localization/CN/Tip_PressAnyKey_MainMenu");
        }
    }

    private void Start()
    {
        // LateUpdate writes this key every frame, so only the first Start after the key is absent
        // takes the language-detection branch.
        if (PlayerPrefs.HasKey("AlreadyComming"))
        {
            Debug.Log("不是第一次进来了");
        }
        else
        {
            //检测系统语言进行转换
            string tempLanName = Application.systemLanguage.ToString();
            // Compares the name of the SystemLanguage enum value; any of the three Chinese names
            // stores 0, every other language stores 1.
            if (tempLanName.CompareTo("ChineseSimplified") == 0 ||
                tempLanName.CompareTo("ChineseTraditional") == 0 ||
                tempLanName.CompareTo("Chinese") == 0)                  //中文版
            {
                Debug.Log("中文地区");
                PlayerPrefs.SetInt("Language", 0);
            }
            else
            {
                Debug.Log("外文地区");
                PlayerPrefs.SetInt("Language", 1); //外文版
            }
        }
        Init();
    }

    private void LateUpdate()
    {
        // Only the key's existence is read (HasKey in Start); the stored value is not used by this
        // class.
        PlayerPrefs.SetInt("AlreadyComming", 10);
    }

    private void SteamStatsOnStatLoadEvent(GameObject sender, EventBase.EventType eventType)
    {
        // Looked up each time the event fires; the flag is only ever raised, so a missing
        // SteamStats or unmet achievement leaves an earlier true in place.
        SteamStats steamStats = FindObjectOfType<SteamStats>();
        if (steamStats != null)
        {
            Achievement_t tempFinishPrologue = steamStats.GetAchievement("ACH_FINISH_THE_PROLOGUE");
            if (tempFinishPrologue != null)
            {
                if (tempFinishPrologue.m_bAchieved)
                {
                    _hasPassPrologue = true;
                }
            }
        }
    }

    private void InitComponent()
    {
        // Snapshot taken once in Init; ImageFade objects created later are not faded.
        ImageFade[] temp = FindObjectsOfType<ImageFade>();
        for (int i = 0; i < temp.Length; i++)
        {
            _imageFadeList.Add(temp[i]);
        }
    }

    private void Update()
    {
        InputUpdate();
    }

    private void InputUpdate()
    {
        if (!_beginEnter)
        {
            if (Input.anyKeyDown)
            {
                // Escape is excluded so the quit key does not also start entering the game.
                if (!Input.GetKeyDown(KeyCode.Escape))
                {
                    _beginEnter = true;
                    AudioSystem.GetInstance().Play(null, EventBase.EventType.ANYKEY_ENTER);
                    if (_imageFadeList.Count > 0)
                    {
                        for (int i = 0; i < _imageFadeList.Count; i++)
                        {
                            // The handler is added once per fade, so PrepareEnterGame can run once
                            // per finished fade; its enter-state check keeps later calls from
                            // replaying the animation.
                            _imageFadeList[i].onFadeEnd += PrepareEnterGame;
                            _imageFadeList[i].FadeOut();
                        }
                    }
                    else
                    {
                        PrepareEnterGame();
                    }
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        // Runs in the same frame after the block above, so the key that started entering also
        // reaches Skip, which does nothing once ReadyEnter has cleared both skip flags.
        if (_beginEnter)
        {
            if (Input.anyKeyDown)
            {
                Skip();
            }
        }
    }

    private void PrepareEnterGame()
    {
        // Checks layer 0; if the enter animation is already current, the colour and restart are
        // skipped.
        if (_menuAnimator.GetCurrentAnimatorStateInfo(0).IsName(_enterAnimName))
        {
            return;
        }

        if (_hasPassPrologue)
        {
            _fgImage.color = _enterFGColor;
        }
        else
        {
            _fgImage.color = _opFGColor;
        }

        // Normalized time 0 plays the enter state from its start on layer 0.
        _menuAnimator.Play(_enterAnimName, 0, 0);
    }

    private void EnterGame()
    {
        if (_hasPassPrologue)
        {
            TransitionScene.GetInstance().ReturnHome();
        }
        else
        {
            TransitionScene.GetInstance().LoadScene(_opSceneName, false);
        }
    }

    private void Skip()
    {
        // canSkipLogo is tested first; with neither flag set a key press changes nothing.
        if (canSkipLogo)
        {
            _menuAnimator.Play(_showHandle);
        }
        else if (canSkipHandle)
        {
            _menuAnimator.Play(_ready);
        }
    }

    private void SendSkipHandle()
    {
        // These setters keep the two skip flags exclusive, so Skip jumps to exactly one state.
        canSkipHandle = true;
        canSkipLogo = false;
    }
    private void SendSkipLogo()
    {
        canSkipHandle = false;
        canSkipLogo = true;
    }

    private void ReadyEnter()
    {
        // Opens the press-any-key phase and disables both skips.
        _beginEnter = false;
        canSkipHandle = false;
        canSkipLogo = false;
    }
}
