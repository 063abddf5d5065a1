/*
 * Manages a hidden collectible whose found flag persists in PlayerPrefs under the level name plus
 * "FinishExtra". On load, an item that was already found destroys itself; otherwise it shows and
 * waits for the player. Touching it writes the flag and then either destroys it at once or plays a
 * pickup sequence. In that sequence a chain of coroutines flies and grows the item toward a fixed
 * screen point, pins it there, fades in a tip, then fades out the tip and the sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 罐头物品脚本
/// 这里主要记录了是否收集成功
/// </summary>
public class ItemInLevel : MonoBehaviour
{

    /// <summary>
    /// NONE is the state before InitState has run; FixedUpdate retries InitState for as long as it
    /// lasts.
    /// </summary>
    public enum ItemState
    {
        NONE,
        SHOWING,
        HIDING
    }

    [Header("罐头配置")]
    [SerializeField]
    protected string _itemName;

    [SerializeField]
    protected ParticleSystem effect;
    [SerializeField]
    protected Animator scintillationAnimator;
    [SerializeField]
    protected SpriteRenderer scintillationSprite;

    [Space(10)]
    [Header("提示配置")]
    [SerializeField]
    private float _tipShowTime = 1f;
    [SerializeField]
    private float _tipHideTime = 1f;
    [SerializeField]
    protected SpriteRenderer tip;

    //缩放配置
    [Space(10)]
    [Header("罐头缩放配置")]
    [SerializeField]
    private bool openScale;
    [SerializeField]
    private float _scale;
    [SerializeField]
    private float _scaleTime;
    [SerializeField]
    private float _scaleHideTime;
    [SerializeField]
    private float _scaleStayTime;
    [SerializeField]
    private Vector3 _scaleViewportPosition;
    private Vector3 initViewportPosition;
    private Vector3 initScale;
    /// <summary>
    /// Handle of the Stay coroutine, which HideScaleSprite stops when its fade ends.
    /// </summary>
    private Coroutine coroutine;
    private Coroutine showTip;

    protected ItemState _itemState;
    protected Collider2D _collider2D;
    protected SpriteRenderer _spriteRenderer;



    protected virtual void Awake() {
        Init();
    }


    protected virtual void Init() {
        // Components are fetched before InitState because either state's setup touches the
        // collider and sprite. InitTransform after it still works when hiding, since Destroy takes
        // effect only at the end of the frame.
        InitComponent();
        InitState();
        InitTransform();
    }

    
    private void InitTransform() {
        initScale = transform.localScale;
    }


    protected virtual void InitComponent() {
        _collider2D = GetComponent<Collider2D>();
        // Needs a child named exactly Sprite with a SpriteRenderer; otherwise Find returns null
        // and this line throws.
        _spriteRenderer = transform.Find("Sprite").GetComponent<SpriteRenderer>();
    }


    protected virtual void InitState() {
        string activeSceneName = SceneManager.GetActiveScene().name;
        bool isPlayerPre = false;
        SteamStats steamStats = FindObjectOfType<SteamStats>();
        // For the listed levels the saved flag is also mirrored into a Gloa achievement field,
        // while any other level reads the key only if it exists. Only a stored value of exactly 1
        // counts as found.
        switch (activeSceneName) {
            case "S1-4":
                Gloa.ACH_FIND_CAN_ONE = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre =Gloa.ACH_FIND_CAN_ONE;
                break;
            case "S1-6":
                Gloa.ACH_FIND_CAN_TWO = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_TWO;
                break;
            case "S1-8":
                Gloa.ACH_FIND_CAN_THREE = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_THREE;
                break;
            case "S2-1":
                Gloa.ACH_FIND_CAN_FOUR = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_FOUR;
                break;
            case "S2-4":
                Gloa.ACH_FIND_CAN_FIVE = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_FIVE;
                break;
            case "S2-8":
                Gloa.ACH_FIND_CAN_SIX =PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_SIX;
                break;
            case "S3-1":
                Gloa.ACH_FIND_CAN_SEVEN= PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_SEVEN;
                break;
            case "S3-5":
                Gloa.ACH_FIND_CAN_EIGHT = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_EIGHT;
                break;
            case "S3-7":
                Gloa.ACH_FIND_CAN_NINE = PlayerPrefs.GetInt(activeSceneName + "FinishExtra") == 1;
                isPlayerPre = Gloa.ACH_FIND_CAN_NINE;
                break;
            default:
                if (PlayerPrefs.HasKey(activeSceneName + "FinishExtra")) {
                    int mask = PlayerPrefs.GetInt(activeSceneName + "FinishExtra");
                    isPlayerPre = mask == 1;
                }
                break;
        }
        // A found item goes to HIDING, which destroys it, so it does not appear again in that
        // level.
        SwitchState(isPlayerPre ? ItemState.HIDING : ItemState.SHOWING);
    }

    private void FixedUpdate() {
        if (_itemState == ItemState.NONE) {
            InitState();
        }
    }

    protected virtual void OnTriggerEnter2D(Collider2D collider2D) {
        if (collider2D.CompareTag("Player")) {
            FindHiddenItem();
        }
    }

    protected virtual void OnTriggerStay2D(Collider2D collider2D) {
        // Stay repeats the pickup check each step. The SHOWING guard, and the collider being
        // disabled during the pickup animation, keep it from firing again.
        if (collider2D.CompareTag("Player")) {
            FindHiddenItem();
        }
    }

    public virtual void ShowItem() {
        SwitchState(ItemState.SHOWING);
    }

    public virtual void HideItem() {
        SwitchState(ItemState.HIDING);
    }


    protected virtual void SwitchState(ItemState itemState) {
        if (itemState == _itemState) {
            return;
        }

        _itemState = itemState;

        switch (itemState) {
            case ItemState.SHOWING:
                InitShowingState();
                break;
            case ItemState.HIDING:
                InitHidingState();
                break;
        }

    }


    protected virtual void InitShowingState() {
        _collider2D.enabled = true;
        _spriteRenderer.enabled = true;
    }


    protected virtual void InitHidingState() {
        _collider2D.enabled = false;
        _spriteRenderer.enabled = false;
        // Hiding always ends in destruction, so ShowItem cannot bring the item back afterward.
        Destroy(gameObject);
    }

    protected virtual void FindHiddenItem() {

        if (_itemState == ItemState.SHOWING) {
           
            // The key is built from LevelManager's level name, but InitState reads it with the
            // active scene name, so a pickup counts on reload only when the two names match. Every
            // branch writes the same value, 1.
            string activeSceneName = LevelManager.GetInstance().Get_currentLevelName();
            switch (activeSceneName) {
                case "S1-4":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S1-6":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S1-8":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S2-1":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S2-4":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S2-8":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S3-1":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S3-5":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                case "S3-7":
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    break;
                default:
                    PlayerPrefs.SetInt(activeSceneName + "FinishExtra", 1);
                    Debug.Log(LevelManager.GetInstance().Get_currentLevelName());
                    PlayerPrefs.Save();
                    break;
            }
            Debug.Log(LevelManager.GetInstance().Get_currentLevelName());
            PlayerPrefs.Save();
            if (openScale) {
                // The start point is stored in viewport space, so the flight is measured on screen
                // and follows the camera.
                initViewportPosition = Camera.main.WorldToViewportPoint(transform.position);
                StartCoroutine(ScaleSprite());
            } else {
                HideItem();
            }
        }

    }


    IEnumerator Stay() {
        while (true) {
            // Re-pins the item to the same screen point after every frame, so it holds still on
            // screen while the camera moves, until HideScaleSprite stops it.
            yield return new WaitForEndOfFrame();
            transform.position = Camera.main.ViewportToWorldPoint(initViewportPosition);
        }
    }



    IEnumerator HideScaleSprite() {
        showTip = StartCoroutine(ShowTip());
        scintillationAnimator.gameObject.SetActive(false);
        effect.Play();

        var time = _scaleHideTime;

        yield return new WaitForSeconds(_scaleStayTime);
        StartCoroutine(HideTip());
        effect.Stop();

        // Alpha falls from 1 toward 0 across _scaleHideTime. The loop exits once time reaches 0 or
        // below, so the last alpha written is a small positive value, and the object is not
        // destroyed here.
        while (time>0) {
            _spriteRenderer.color = new Color(_spriteRenderer.color.r,_spriteRenderer.color.g,_spriteRenderer.color.b,time/ _scaleHideTime);
            time -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
       
        StopCoroutine(coroutine);
    }

    IEnumerator ShowTip() {
        // Alpha rises from 0.01/_tipShowTime to just under 1; HideTip stops this early if
        // _scaleStayTime is shorter than _tipShowTime.
        var time = 0.01f;
        while (time < _tipShowTime) {
            tip.color = new Color(tip.color.r, tip.color.g, tip.color.b, time / _tipShowTime);
            time += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    IEnumerator HideTip() {
        // Stopping ShowTip first keeps the two fades from writing alpha in the same frames.
        // showTip is always set by now, because HideScaleSprite starts ShowTip before HideTip.
        StopCoroutine(showTip);
        var time = _tipHideTime;
        while (time > 0) {
            tip.color = new Color(tip.color.r, tip.color.g, tip.color.b, time / _tipHideTime);
            time -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }

    IEnumerator ScaleSprite() {
        // Disabling the collider ends further trigger calls, which is what prevents repeated
        // pickups while the state stays SHOWING.
        _collider2D.enabled = false;
        var time = _scaleTime;
        // Per-second steps give linear motion and growth over _scaleTime, and zeroing z keeps the
        // viewport depth, the distance from the camera, unchanged. Example: initScale 1, _scale 2
        // and _scaleTime 0.5 give a scale step of 2 per second, so the item reaches about 2 after
        // 0.5 s. It can overshoot by up to one frame, since the loop runs while time is positive.
        var positionStep = (_scaleViewportPosition - initViewportPosition) / time;
        positionStep.z = 0;
        var scaleStep = (initScale * _scale - initScale) / time;
        while (time > 0) {
            initViewportPosition += positionStep * Time.deltaTime;
            transform.position = Camera.main.ViewportToWorldPoint(initViewportPosition);
            transform.localScale += scaleStep * Time.deltaTime;
            effect.transform.localScale = transform.localScale;
            time -= Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        // Both coroutines run together: Stay pins the item on screen while HideScaleSprite shows
        // the tip and fades everything out.
        StartCoroutine(HideScaleSprite());
        coroutine =StartCoroutine(Stay());
    }
}
