/*
 * Shows an achievement popup through a single persistent instance. The first instance to wake
 * claims the static slot and survives scene loads, and any later copy destroys itself.
 * OnCompleteAchieve has an event-handler signature and leads to ShowAchievement. ShowAchievement
 * builds the popup once under a Canvas, sets its sprite and replays its animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour
{
    public enum AchievementType
    {
        TEST
    }
    
    
    /// <summary>
    /// Filled either by the first Awake or by a scene lookup in GetInstance.
    /// </summary>
    private static AchievementManager _INSTANCE = null;

    #region 成就提示面板配置
    [Header("成就提示配置")]
    [SerializeField] private Animator _achievePadPrefab = null;
    [SerializeField] private string _achieveAnimName = "Show Achievement";
    [SerializeField] private Sprite[] _achieveSprites = null;

    private string _currAchiName = "";

    private string _currAchiDes = "";

    private Animator _achievePad = null;


    #endregion

    public static AchievementManager GetInstance()
    {
        if (!_INSTANCE)
        {
            _INSTANCE = FindObjectOfType<AchievementManager>();
        }

        return _INSTANCE;
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitInstance();
        
        InitEvent();
    }

    private void InitInstance()
    {
        // A later copy, such as one in a newly loaded scene, destroys itself, and the return keeps
        // it from claiming the slot.
        if (_INSTANCE && _INSTANCE != this)
        {
            Destroy(gameObject);
            return;
        }

        _INSTANCE = this;
        // DontDestroyOnLoad only works on root objects, so the object is detached from its parent
        // first.
        this.transform.parent = null;
        DontDestroyOnLoad(gameObject);
    }

    private void InitEvent()
    {
    }
    
    public void OnCompleteAchieve(GameObject sender, EventBase.EventType eventType)
    {
        // The sender and event type are ignored, so every call shows the TEST entry.
        ShowAchievement(AchievementType.TEST);
    }
    

    private void ShowAchievement(AchievementType type)
    {
        // The pad is created on the first show under the first Canvas found and then reused.
        if (!_achievePad)
        {
            _achievePad = Instantiate(_achievePadPrefab);
            _achievePad.transform.parent = FindObjectOfType<Canvas>().transform;
            _achievePad.transform.localPosition = Vector3.zero;
            _achievePad.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        
        var image = _achievePad.transform.Find("Image");
        // The enum value indexes the sprite array, so TEST (0) needs at least one sprite assigned.
        image.GetComponent<Image>().sprite = _achieveSprites[(int)type];
        
        // Starting at normalized time 0 on layer 0 replays the animation even if it is already
        // playing.
        _achievePad.Play(_achieveAnimName, 0, 0f); 
    }
}
