/*
 * Drives the in-level HUD: digit sprites for deaths and rescued members, language-dependent target
 * labels, the level name text, and buttons for going back to the menu or restarting. Other code
 * reaches it through GetInstance and pushes counts through UpdateInfoUI and UpdateRescuedUI. Those
 * two run Init themselves if they arrive before Awake has cached the Image references. Language
 * changes arrive through PauseMenu's static event, which is subscribed in Awake and removed in
 * OnDestroy. On the Home_0 scene, Update also toggles hints and a level door from a saved pass
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 游戏UI
/// </summary>
public class GameSceneUI : MonoBehaviour
{
    private static GameSceneUI instance;

    /// <summary>
    /// Sprites are indexed directly by digit value, so the array needs at least ten entries with
    /// the sprite for 0 first.
    /// </summary>
    [Header("显示配置")]
    [SerializeField] private Sprite[] _numSprites;

    #region
    public GameObject Tip2;
    public GameObject Tip3;
    #endregion

    [SerializeField]
    private Text _lvlNameText;
    /// <summary>
    /// Both arrays hold the language 0 sprites in their first half and the language 1 sprites in
    /// the second; see getSpriteIdx.
    /// </summary>
    public Sprite[] LevelTarget;
    public Sprite[] LevelExtraTarget;


    private bool _hasReset;
    
    private Image _deathA;  //死亡次数个位
    private Image _deathB;  //死亡次数十位
    private Image _rescuedCount; //已解救数量
    
    /// <summary>
    /// 获取实例
    /// </summary>
    /// <returns>The instance.</returns>
    public static GameSceneUI GetInstance()
    {
        // Unity's null check also treats a destroyed instance as missing, so a stale reference is
        // replaced by a fresh scene search.
        if (!instance)
            instance = FindObjectOfType<GameSceneUI>();
        return instance;
    }

    public bool Get_hasReset()
    {
        return _hasReset;
    }

    private int getSpriteIdx(int idx, int length)
    {
        int language = PlayerPrefs.GetInt("Language", 0);

        // With a length of 4, language 0 gives idx and language 1 gives 2 + idx. The layout
        // expects language to be 0 or 1 and the array length to be even.
        return language * length / 2 + idx;
    }
    /// <summary>
    /// 改变语言
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="eventType"></param>
    private void languageChange(GameObject sender, EventBase.EventType eventType)
    {
        //改变Target文本

        if (LevelTarget.Length > 0)
        {
            // The label children are looked up by name on each call, and only the first sprite of
            // the current language's half is used.
            transform.Find("Label_MainTarget").
            GetComponent<Image>().sprite = LevelTarget[getSpriteIdx(0, LevelTarget.Length)];
        }

        if (LevelExtraTarget.Length > 0)
        {
            transform.Find("Label_ExtraTarget").
            GetComponent<Image>().sprite = LevelExtraTarget[getSpriteIdx(0, LevelExtraTarget.Length)];
        }
    }


    //生命周期函数
    private void Awake()
    {
        Init();
        //监听语言改变，并用处理函数模拟一次刷新一次语言字体
        languageChange(null, EventBase.EventType.LANGUAGE_CHANGE);
        // The handler was just called once by hand, so the labels match the stored language before
        // any event fires.
        PauseMenu.LanguageChangedEvent += languageChange;
    }
    /// <summary>
    /// OnDestroy is called when the MonoBehaviour will be destroyed.
    /// </summary>
    void OnDestroy()
    {
        //取消监听
        PauseMenu.LanguageChangedEvent -= languageChange;
    }
    private void Start()
    {

        // All ImageFlash objects restart together at scene start, so the non-scaling ones begin
        // their fade cycles in step.
        ImageFlash[] infos = FindObjectsOfType<ImageFlash>();
        foreach(ImageFlash info in infos)
        {
            info.Restart();
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        instance = this;
        
        // Init also runs lazily from the Update*UI methods, and each such run clears _hasReset
        // again.
        _hasReset = false;

        Transform escapeInfoTrans = this.transform.Find("EscapeInfo");

        // This expects EscapeInfo/Death_Count/Death_A and Death_B, plus
        // EscapeInfo/Rescued_Count/Rescued, under this object; a missing child throws here.
        _deathA = escapeInfoTrans.Find("Death_Count").Find("Death_A").GetComponent<Image>();
        _deathB = escapeInfoTrans.Find("Death_Count").Find("Death_B").GetComponent<Image>();

        _rescuedCount = escapeInfoTrans.Find("Rescued_Count").Find("Rescued").GetComponent<Image>();

    }
    /// <summary>
    /// 每帧更新
    /// </summary>
    void Update()
    {
        //如果在第一关，要检测是否可以隐藏掉第一个提示
        if (SceneManager.GetActiveScene().name == "Home_0")
        {

            Tip3.SetActive(false);

            // The flag is checked every frame, so the tip and the LevelDoor_S1 component follow it
            // as soon as it is saved; the component stays enabled only while the flag is 1.
            if (PlayerPrefs.HasKey("S1-9HasPass") && PlayerPrefs.GetInt("S1-9HasPass") == 1)
            {
                Tip2.SetActive(true);
                GameObject.Find("LevelDoor_S2_Basket/LevelDoor_S1").GetComponent<LevelDoor_S1>().enabled = true;
            }
            else
            {
                Tip2.SetActive(false);
                GameObject.Find("LevelDoor_S2_Basket/LevelDoor_S1").GetComponent<LevelDoor_S1>().enabled = false;
            }
        }
    }
    /// <summary>
    /// 返回
    /// </summary>
    public void Back_To_Level_Display()
    {
        // Ice box records are cleared when leaving as well as when restarting, so they do not
        // carry into the next scene load.
        TransitionScene.GetInstance().LoadScene("MainMenu", false);

        //清除可自动销毁的冰块的记录
        DestroyIceBox.ClearAutoDestroyIceBox();
    }
    /// <summary>
    /// 重置游戏
    /// </summary>
    public void Restart_Game()
    {
        ///正在播放胜利音效时返回
        if (_hasReset || LevelManager.GetInstance().Get_isComplete())
            return;
        // This is set before loading so that a second click during the transition is ignored. The
        // guard above also ignores clicks once LevelManager reports the level complete.
        _hasReset = true;
        //时间流速改为正常
        Time.timeScale = 1;
        //获取当前关卡名
        string currLevel = LevelManager.GetInstance().Get_currentLevelName();
        //清除可自动销毁的冰块的记录
        DestroyIceBox.ClearAutoDestroyIceBox();
        // Time.timeScale is global and survives a scene load, which is why it was reset to 1
        // before the current level is reloaded by name.
        TransitionScene.GetInstance().LoadScene(currLevel, false);
    }



    /// <summary>
    /// 更新已解救队员数量
    /// </summary>
    /// <param name="rescued">已解救队员的数量</param>
    public void UpdateRescuedUI(int rescued)
    {
        // This covers calls that arrive before Awake has cached the references.
        if(!_rescuedCount)
        {
            Init();
        }
        //显示修改，例如decr就是10减到1这种效果，现在直接是闪一下。

        _rescuedCount.sprite = _numSprites[rescued % 10];

        // Every ImageFlash is restarted, not only the rescued digit, so the whole HUD flashes on
        // each update.
        ImageFlash[] infos = FindObjectsOfType<ImageFlash>();
        foreach (ImageFlash info in infos)
        {
            info.Restart();
        }

    }
    /// <summary>
    /// 更新信息UI
    /// </summary>
    /// <param name="deathCount">死亡数量</param>
    public void UpdateInfoUI(int deathCount)
    {
        if (!_deathA)
        {
            Init();
        }
        // Only two digits exist: 123 deaths becomes 23, which shows 3 in the ones place and 2 in
        // the tens.
        int death = deathCount % 100;

        _deathA.sprite = _numSprites[death % 10];

        // For 0 to 9 deaths the tens image is hidden rather than showing a leading zero; 10 deaths
        // shows 1 and 0.
        if (death / 10 <= 0)
        {
            _deathB.enabled = false;
        }
        else
        {
            _deathB.enabled = true;
            _deathB.sprite = _numSprites[death / 10];
        }
    }
    /// <summary>
    /// 隐藏UI
    /// </summary>
    public void HideUI()
    {
        Transform escapeInfoTrans = this.transform.Find("EscapeInfo");

        //隐藏死亡数量
        Transform deathCountTrans = escapeInfoTrans.Find("Death_Count");
        // This iterates direct children only and fades each child's Image to alpha 0. Sprites and
        // enabled flags stay as they are, so ShowUI restores them by setting alpha back to 1.
        foreach (Transform child in deathCountTrans)
        {
            if (child.GetComponent<Image>())
            {
                Color c = child.GetComponent<Image>().color;
                c.a = 0;
                child.GetComponent<Image>().color = c;
            }
        }
    }

    /// <summary>
    /// 显示UI
    /// </summary>
    public void ShowUI()
    {
        Transform escapeInfoTrans = this.transform.Find("EscapeInfo");

        //显示死亡数量
        Transform deathCountTrans = escapeInfoTrans.Find("Death_Count");
        foreach (Transform child in deathCountTrans)
        {
            if (child.GetComponent<Image>())
            {
                Color c = child.GetComponent<Image>().color;
                c.a = 1;
                child.GetComponent<Image>().color = c;
            }
        }
    }

    public void ShowIntroText(string lvlName)
    {

        // This writes the serialized level-name label; nothing else in this class touches it.
        _lvlNameText.text = lvlName;
    }
}
