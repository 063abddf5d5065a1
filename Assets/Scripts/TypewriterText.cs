/*
 * Presents narrator lines either as text typed one character at a time or as a picture that fades
 * in, and reports each finish through `endEvent`. Init wires `endEvent` to NarratorSystem's OnEnd.
 * ShowText and ShowPicture reset the shared timer, count and flags and choose a mode. FixedUpdate
 * then advances that mode's show or hide step while the time log is not loading. When a line ends,
 * `showing` turns false and the hide step fades it out. `canShow` becomes true once the fade
 * reaches zero or Reset is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class TypewriterText : MonoBehaviour
{
    /// <summary> 成员 </summary>
    private static TypewriterText _instance;

    /// <summary> 每个字符出现的间隔 </summary>
    [Header("打字间隔")]
    [SerializeField]
    private float _typeInterval = 0.2f;
    
    /// <summary> 读出时间 </summary>
    [Header("出现时间")]
    [SerializeField]
    private float _appearanceTime = 2f;

    /// <summary> 显示时间 </summary>
    [Header("显示时间")]
    [SerializeField]
    private float _showTime = 2f;
    
    /// <summary> 消失时间 </summary>
    [Header("消失时间")]
    [SerializeField]
    private float _disappearTime;
    
    [SerializeField, Header("正常颜色")]
    private Color _normalColor = Color.white;
    
    [SerializeField, Header("回溯颜色")]
    private Color _loadColor = Color.grey;

    /// <summary> 讯息 </summary>
    [HideInInspector]
    public string content = string.Empty;

    [Header("UI配置")]
    [SerializeField]
    public Text text;
    [SerializeField]
    public Image picture;
    [SerializeField]
    private Sprite nullSprite;

    [Header("事件记录模块配置")]
    [SerializeField] private TypewriterTextTimeLog _timeLog;
    
    
    /// <summary> 事件委托 </summary>
    public delegate void OnEndDelegate(GameObject sender, int num);

    /// <summary> 事件 </summary>
    public event OnEndDelegate endEvent;

    [HideInInspector]
    public bool showing;
    
    [HideInInspector]
    public int currCount;

    [HideInInspector]
    public float timer;
    
    [HideInInspector]
    bool canShow;

    [HideInInspector]
    public int _narratorNum;

    [HideInInspector]
    public bool showPicture;
    
 
    /// <summary>
    /// Static and shared. Awake and the language event rewrite it, and ShowPicture prefixes
    /// resource names with it.
    /// </summary>
    public static string path = "Narrator/CN/";
    
    #region Unity methods
    
    private void Awake()
    {
        Init();
        // Only language 1 changes the prefix here; any other value keeps the current one.
        int type = PlayerPrefs.GetInt("Language", 0);
        if (type == 1)
        {
            path = "Narrator/EN/";
        }
        
        PauseMenu.LanguageChangedEvent += PauseMenuOnLanguageChangedEvent;
        
    }

    void PauseMenuOnLanguageChangedEvent(GameObject sender, EventBase.EventType eventType)
    {
        Debug.Log("Language changed");
        int type = PlayerPrefs.GetInt("Language", 0);
        if (type == 1)
        {
            path = "Narrator/EN/";
        }
        else
        {
            path = "Narrator/CN/";
        }
    }
    
    #endregion
    
    #region Init functions

    private void Init()
    {
        _instance = this;
        // Every `endEvent` raised below reaches the narrator system through this subscription.
        endEvent += NarratorSystem.GetInstance().OnEnd;
        
        picture.sprite = nullSprite;
        text.text = string.Empty;
    }

    void OnDestroy()
    {
        PauseMenu.LanguageChangedEvent -= PauseMenuOnLanguageChangedEvent;
    }

    #endregion
    
    #region Function methods

    /// <summary> 函数 </summary>
    private void FixedUpdate()
    {
        // While loading, nothing advances: the timer, typing and fades all pause.
        if(_timeLog.IsLoad())
            return;

        // Text steps return early in picture mode and picture steps return early in text mode.
        // Each pair splits on `showing`, so only one step does work per tick.
        ShowTextFixedUpdate();
        HideTextFixedUpdate();
        ShowPictureFixedUpdate();
        HidePictureFixedUpdate();
    }

    void ShowTextFixedUpdate()
    {
        if(showPicture)
            return;
        
        if (showing)
        {
            // Character n appears once the timer reaches n × `_typeInterval`. With 0.2, the first
            // character shows at 0 s and the second at 0.2 s.
            if (timer >= currCount * _typeInterval) ShowNewWord();
            timer += Time.deltaTime;
        }
    }

    void HideTextFixedUpdate()
    {
        if(showPicture)
            return;
        
        if (!showing)
        {
            if (text.color.a <= 0) return;

            float alpha = text.color.a;

            // A zero `_disappearTime` hides the text in one step. Otherwise alpha is 1 −
            // elapsed/`_disappearTime`; for example, 0.5 s of 2 s gives 0.75. Once alpha reaches 0
            // or below, ChangeTextAlpha sets `canShow`.
            if (_disappearTime == 0)
                alpha = 0;
            else
                alpha = (_disappearTime - timer) / _disappearTime;
            
            ChangeTextAlpha(alpha);
            timer += Time.deltaTime;
        }
    }

    void ShowPictureFixedUpdate()
    {
        if (!showPicture)
            return;
        
        if (showing)
        {
            // Alpha rises linearly; with `_appearanceTime` 2 and a timer of 1 it is 0.5. Unlike
            // text, there is no extra hold before `endEvent` fires.
            if (timer <= _appearanceTime)
                ChangePictureAlpha(timer / _appearanceTime);
            else
            {
                endEvent(this.gameObject, _narratorNum);
                showing = false;
                timer = 0;
            }

            timer += Time.deltaTime;
        }
    }

    void HidePictureFixedUpdate()
    {
        if(!showPicture)
            return;
        
        if (!showing)
        {
            if (picture.color.a <= 0) return;

            float alpha = picture.color.a;
            // Fades over `_disappearTime`. Once the timer passes that time, or is exactly 0, alpha
            // snaps to 0 and `canShow` is set.
            if (timer <= _disappearTime && timer != 0)
                alpha = (_disappearTime - timer) / _disappearTime;
            else
            {
                alpha = 0;
                canShow = true;
            }

            ChangePictureAlpha(alpha);
            timer += Time.deltaTime;
        }
    }

    /// <summary> 显示新词 </summary>
    void ShowNewWord()
    {
        if (currCount >= content.Length)
        {
            // After the last character, waits `_showTime` more. For example, 10 characters at 0.2
            // s with `_showTime` 2 finish once the timer reaches 4 s.
            if (timer >= currCount * _typeInterval + _showTime)
            {
                endEvent(this.gameObject, _narratorNum);
                content = string.Empty;
                showing = false;
                currCount = 0;
                timer = 0;
            }

            return;
        }

        currCount++;
        // Rebuilds the string from the start each time, so the text is exactly the first
        // `currCount` characters.
        text.text = string.Empty;
        for (int i = 0; i < currCount; i++) text.text += content[i];
    }
    
    public void ShowPicture(string picture, int num)
    {
        showPicture = true;
        canShow = false;
        timer = 0;
        showing = true;
        content = string.Empty;
        // Loads from the language folder in `path`. The size is then set to the sprite's rect, so
        // the picture shows at its native pixel size.
        var sprite = Resources.Load(path + picture, typeof(Sprite)) as Sprite;
        this.picture.sprite = sprite;
        this.picture.rectTransform.sizeDelta = sprite.rect.size;
        currCount = 0;
        text.text = string.Empty;
        // Starts invisible; ShowPictureFixedUpdate fades it in.
        ChangePictureAlpha(0);
        _narratorNum = num;
    }

    public void ShowText(string content, int num)
    {
        showPicture = false;
        canShow = false;
        timer = 0;
        showing = true;
        this.content = content;
        picture.sprite = nullSprite;
        currCount = 0;
        text.text = string.Empty;
        // The text is opaque from the start; only its characters appear gradually.
        ChangeTextAlpha(1);
        _narratorNum = num;
    }
    
    public void Reset()
    {
        // Sets `canShow` at once, with no fade.
        canShow = true;
        timer = 0;
        showing = false;
        currCount = 0;
        text.text = string.Empty;
        ChangeTextAlpha(1);
        ChangePictureAlpha(0);
        picture.sprite = null;
    }

    public void ChangeTextAlpha(float alpha)
    {
        // Only text reaching zero alpha sets `canShow`; ChangePictureAlpha never does.
        if (alpha <= 0)
            canShow = true;
        Color color = text.color;
        color.a = alpha;
        // Both stored colors take the same alpha, so their getters match the current fade.
        _loadColor.a = alpha;
        _normalColor.a = alpha;
        text.color = color;
    }

    public void ChangePictureAlpha(float alpha)
    {
        Color color = picture.color;
        color.a = alpha;
        _loadColor.a = alpha;
        _normalColor.a = alpha;
        picture.color = color;
    }

    public void Disable()
    {
        text.enabled = false;
    }
    
    public Color Get_normalColor()
    {
        return _normalColor;
    }

    public Color Get_loadColor()
    {
        return _loadColor;
    }

    public bool GetCanShow()
    {
        return canShow;
    }
    
    public static TypewriterText GetInstance()
    {
        if (!_instance) // 单例
            _instance = FindObjectOfType<TypewriterText>();

        return _instance;
    }

    #endregion
}
