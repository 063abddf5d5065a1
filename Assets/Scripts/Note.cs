/*
 * Runs a room character that sleeps or draws until the player, inside its trigger, presses down.
 * She then stands up, player control is turned off and a photo notebook opens. Animation events
 * move her through STAND_UP, STAND, SIT_DOWN and back to DRAW, and control returns on SIT_DOWN. In
 * STAND, keys, d-pad and stick page through three photo lists and switch sections. ShowPhoto keeps
 * the bookmarks, the image and the button links in step with _notePart and _notePage. Action3
 * plays the hide animation, whose event starts sitting down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Note : MonoBehaviour
{
    #region instance
    /// <summary>
    /// Set in Awake; if there are several instances, the last one to wake is kept.
    /// </summary>
    public static Note instance;
    #endregion

    #region enum
    public enum GirlState
    {
        NONE,
        SLEEP,
        DRAW,
        STAND,
        STAND_UP,
        SIT_DOWN
    }
    #endregion

    #region OutSide

    /// <summary>
    /// Each section has a left and a right bookmark button. ShowPhoto shows the current and earlier
    /// sections on the left and later sections on the right.
    /// </summary>
    [Header("UI配置")]
    [SerializeField]
    private Button _partnerButtonL;
    [SerializeField]
    private Button _creatureButtonL;
    [SerializeField]
    private Button _collectionButtonL;
    [SerializeField]
    private Button _partnerButtonR;
    [SerializeField]
    private Button _creatureButtonR;
    [SerializeField]
    private Button _collectionButtonR;
    [SerializeField]
    private Image _photoImage;

    [Header("组件配置")]
    [SerializeField]
    private Animator _animator;

    #endregion

    #region enum

    public enum NotePart
    {
        PARTNER,
        CREATURE,
        COLLECTION
    }
    #endregion

    #region private

    private bool _loadReady;
    private Control_LvRoom _control;

    private NotePart _notePart;
    /// <summary>
    /// Page index into the current section's photo list.
    /// </summary>
    private int      _notePage;

    private GirlState _girlState;

    private bool _inRange;
    /// <summary>
    /// Gamepad browsing is edge-triggered: a d-pad or stick move clears this flag, and it is set
    /// again only once both are released.
    /// </summary>
    private bool _axisResetSignal;
    protected InControl.InputDevice input;

    #endregion

    #region 生命周期

    private void Awake()
    {
        input = InControl.InputManager.ActiveDevice;
        Init();
    }

    #endregion

    #region 初始化

    private void Init()
    {
        // InitComponent must run before InitState, because entering SLEEP or DRAW calls
        // ActiveControl on _control. A Control_LvRoom must exist in the scene.
        InitInstance();
        InitComponent();
        InitState();
        InitButton();
    }

    private void InitInstance() { instance = this;}

    private void InitComponent()
    {
        _control            = FindObjectOfType<Control_LvRoom>();
    }
    [Header("初始化配置")]
    [SerializeField]
    private float _sleepProb = 0.5f;

    protected virtual void InitState()
    {
        // With float arguments Random.Range can also return 1.0. With _sleepProb 0.5, a prob of
        // 0.3 gives SLEEP and 0.7 gives DRAW. _girlState starts as NONE, so SwitchState always
        // runs the init for the chosen state.
        float prob = UnityEngine.Random.Range(0.0f, 1.0f);
        GirlState tempState = GirlState.NONE;
        if (prob < _sleepProb)
            tempState = GirlState.SLEEP;
        else
            tempState = GirlState.DRAW;

        SwitchState(tempState);
    }

    private void InitButton() { }

    #endregion

    #region Update

    private void Update()
    {
        // Fetched again each frame because the active gamepad can change.
        input = InControl.InputManager.ActiveDevice;
        switch (_girlState)
        {
            case GirlState.SLEEP:
                SleepStateUpdate();
                break;
            case GirlState.DRAW:
                DrawStateUpdate();
                break;
            case GirlState.STAND:
                StandStateUpdate();
                break;
            case GirlState.STAND_UP:
                StandUpStateUpdate();
                break;
            case GirlState.SIT_DOWN:
                SitDownStateUpdate();
                break;
        }
    }

    private void SleepStateUpdate()
    {
        if (_inRange)
        {
            // Any downward stick tilt counts, not only a tilt past a threshold.
            if (input.DPadDown || input.LeftStickY < 0)
            {
                SwitchState(GirlState.STAND_UP);
            }
        }
    }

    private void DrawStateUpdate()
    {
        if (_inRange)
        {
            if (input.DPadDown || input.LeftStickY < 0)
            {
                SwitchState(GirlState.STAND_UP);
            }
        }
    }

    private void StandStateUpdate()
    {
        // _hideUI is true until InitStandState clears it, and becomes true again once Action3
        // starts the hide animation, so browsing stops while the notebook closes.
        if (_hideUI)
            return;

        if (input.Action3)
        {
            _animator.Play(_hideUIAnimName);
            _hideUI = true;
            return;
        }

        // After any mouse click, the bookmark selection and links are rebuilt for the current
        // section.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2))
        {
            InitUISelect();
        }
        // && binds tighter than ||, so arrow and letter keys act on every press, while the d-pad
        // and stick need _axisResetSignal. Example with 3 photos: pages 0 and 1 advance, and page
        // 2 stays.
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D) || (input.DPadRight || input.LeftStickX > 0.5f) && _axisResetSignal)
        {
            _axisResetSignal = false;
            int count = 0;
            switch (_notePart)
            {
                case NotePart.PARTNER:
                    count = _partnerPhotoList.Count;
                    break;
                case NotePart.CREATURE:
                    count = _creaturePhotoList.Count;
                    break;
                case NotePart.COLLECTION:
                    count = _collectionPhotoList.Count;
                    break;
            }
            if (_notePage < count - 1)
            {
                ShowPhoto(_notePart, ++_notePage);
            }
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A) || (input.DPadLeft || input.LeftStickX < -0.5f) && _axisResetSignal)
        {
            _axisResetSignal = false;
            if (_notePage > 0)
            {
                ShowPhoto(_notePart, --_notePage);
            }
        }
        Debug.Log(input.LeftStickY + "   " + _axisResetSignal);
        // Sections follow the enum order PARTNER, CREATURE, COLLECTION. --_notePart and
        // ++_notePart step through it and open the new section at page 0, stopping at either end.
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) || (input.DPadUp || input.LeftStickY > 0.5f) && _axisResetSignal)
        {
            _axisResetSignal = false;
            if (_notePart != NotePart.PARTNER)
            {
                ShowPhoto(--_notePart, 0);
            }
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S) || (input.DPadDown || input.LeftStickY < -0.5f) && _axisResetSignal)
        {
            _axisResetSignal = false;
            if (_notePart != NotePart.COLLECTION)
            {
                ShowPhoto(++_notePart, 0);
            }
        }
        if(!input.DPad && !input.LeftStick)
        {
            _axisResetSignal = true;
        }
    }

    private void StandUpStateUpdate() { }

    private void SitDownStateUpdate() { }

    #endregion

    #region OnCollison

    void OnTriggerEnter2D(Collider2D collider)
    {
        // Only objects tagged Player set _inRange, and leaving the trigger clears it.
        if (collider.CompareTag("Player"))
        {
            _inRange = true;
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            _inRange = false;
        }
    }

    #endregion

    #region SwitchState

    protected void SwitchState(GirlState girlState)
    {
        if (_girlState == girlState)
            return;

        // The previous state is kept so that STAND_UP can choose the wake-up clip after SLEEP and
        // the stand-up clip otherwise. A request for the current state does nothing.
        GirlState preState = _girlState;
        _girlState = girlState;

        switch (_girlState)
        {
            case GirlState.SLEEP:
                InitSleepState();
                break;
            case GirlState.DRAW:
                InitDrawState();
                break;
            case GirlState.STAND:
                InitStandState();
                break;
            case GirlState.STAND_UP:
                InitStandUpState(preState);
                break;
            case GirlState.SIT_DOWN:
                InitSitDownState();
                break;
        }
    }
    [Header("动画配置")]
    [SerializeField]
    private string _sleepAnimName = "Sleep";
    [SerializeField]
    private string _wakeUpAnimName = "Wake Up";
    [SerializeField]
    private string _drawAnimName = "Draw";
    [SerializeField]
    private string _standUpAnimName = "Stand Up";
    [SerializeField]
    private string _sitDownAnimName = "Sit Down";
    [SerializeField]
    private string _showUIAnimName = "Show UI";
    [SerializeField]
    private string _hideUIAnimName = "Hide UI";

    private void InitSleepState()
    {
        // Layer 0 restarts this clip from normalized time 0.
        _animator.Play(_sleepAnimName, 0, 0);
        _control.ActiveControl();
    }
    private void InitDrawState()
    {
        _animator.Play(_drawAnimName, 0, 0);
        _control.ActiveControl();
    }
    private void InitStandState()
    {
        InitUI();
        // The notebook animation plays on animator layer 1 from its start. Clearing _hideUI then
        // lets StandStateUpdate read input.
        _animator.Play(_showUIAnimName, 1, 0);
        _hideUI = false;
        _control.DisactiveControl();
    }
    private void InitStandUpState(GirlState preState)
    {
        // InitUI resets the notebook to the first partner photo, so every visit starts there.
        // _partnerPhotoList needs at least one sprite.
        InitUI();
        if (preState == GirlState.SLEEP)
        {
            _animator.Play(_wakeUpAnimName, 0);
        }
        else
        {
            _animator.Play(_standUpAnimName, 0);
        }
        _control.DisactiveControl();
    }
    private void InitSitDownState()
    {
        _animator.Play(_sitDownAnimName, 0);
        _control.ActiveControl();
    }

    #endregion

    #region UI

    [Header("素材配置")]
    [SerializeField]
    private List<Sprite> _partnerPhotoList = new List<Sprite>();
    [SerializeField]
    private List<Sprite> _creaturePhotoList = new List<Sprite>();
    [SerializeField]
    private List<Sprite> _collectionPhotoList = new List<Sprite>();

    /// <summary>
    /// Starts true so that StandStateUpdate ignores input until the notebook is first shown.
    /// </summary>
    private bool _hideUI = true;

    private void InitUI()
    {
        ShowPhoto(NotePart.PARTNER, 0);
    }

    private void InitUISelect()
    {
        // Each case selects two buttons in turn, which leaves the current section's left bookmark
        // selected. It then links the three visible bookmarks in an up/down cycle. Navigation is a
        // struct, so each copy is assigned to its button by value.
        Navigation left_nav = new Navigation();
        Navigation right_nav = new Navigation();
        Navigation bottom_nav = new Navigation();

        left_nav.mode = Navigation.Mode.None;
        right_nav.mode = Navigation.Mode.None;
        bottom_nav.mode = Navigation.Mode.None;

        switch (_notePart)
        {
            case NotePart.PARTNER:
                _creatureButtonL.Select();
                _partnerButtonL.Select();

                // For PARTNER, the downward cycle is partnerL, creatureR, collectionR, then back
                // to partnerL.
                left_nav.selectOnDown = _creatureButtonR;
                left_nav.selectOnUp = _collectionButtonR;

                right_nav.selectOnDown = _collectionButtonR;
                right_nav.selectOnUp = _partnerButtonL;

                bottom_nav.selectOnDown = _partnerButtonL;
                bottom_nav.selectOnUp = _creatureButtonR;

                _partnerButtonL.navigation = left_nav;
                _creatureButtonR.navigation = right_nav;
                _collectionButtonR.navigation = bottom_nav;
                break;
            case NotePart.CREATURE:
                _partnerButtonR.Select();
                _creatureButtonL.Select();

                left_nav.selectOnDown = _creatureButtonL;
                left_nav.selectOnUp = _collectionButtonR;

                right_nav.selectOnDown = _collectionButtonR;
                right_nav.selectOnUp = _partnerButtonL;

                bottom_nav.selectOnDown = _partnerButtonL;
                bottom_nav.selectOnUp = _creatureButtonL;

                _partnerButtonL.navigation = left_nav;
                _creatureButtonL.navigation = right_nav;
                _collectionButtonR.navigation = bottom_nav;
                break;
            case NotePart.COLLECTION:
                _creatureButtonR.Select();
                _collectionButtonL.Select();

                left_nav.selectOnDown = _creatureButtonL;
                left_nav.selectOnUp = _collectionButtonL;

                right_nav.selectOnDown = _collectionButtonL;
                right_nav.selectOnUp = _partnerButtonL;

                bottom_nav.selectOnDown = _partnerButtonL;
                bottom_nav.selectOnUp = _creatureButtonL;

                _partnerButtonL.navigation = left_nav;
                _creatureButtonL.navigation = right_nav;
                _collectionButtonL.navigation = bottom_nav;
                break;
        }
    }

    private void ShowPhoto(NotePart notePart, int index)
    {
        // Callers keep index within the section's list; an index outside it makes the list indexer
        // throw. All six bookmarks are hidden first, and then the three for this section are
        // shown.
        _notePart = notePart;
        _notePage = index;

        ResetBookMark();
        switch(_notePart)
        {
            case NotePart.PARTNER:
                _partnerButtonL.gameObject.SetActive(true);
                _creatureButtonR.gameObject.SetActive(true);
                _collectionButtonR.gameObject.SetActive(true);

                _photoImage.sprite = _partnerPhotoList[index];
                break;
            case NotePart.CREATURE:
                _partnerButtonL.gameObject.SetActive(true);
                _creatureButtonL.gameObject.SetActive(true);
                _collectionButtonR.gameObject.SetActive(true);

                _photoImage.sprite = _creaturePhotoList[index];
                break;
            case NotePart.COLLECTION:
                _partnerButtonL.gameObject.SetActive(true);
                _creatureButtonL.gameObject.SetActive(true);
                _collectionButtonL.gameObject.SetActive(true);

                _photoImage.sprite = _collectionPhotoList[index];
                break;
        }
        InitUISelect();
    }

    private void ResetBookMark()
    {
        _partnerButtonL.gameObject.SetActive(false);
        _partnerButtonR.gameObject.SetActive(false);
        _creatureButtonL.gameObject.SetActive(false);
        _creatureButtonR.gameObject.SetActive(false);
        _collectionButtonL.gameObject.SetActive(false);
        _collectionButtonR.gameObject.SetActive(false);
    }

    private void OnButtonSelect(GameObject button)
    {
    }

    public void OnButtonDown(int n) { }

    #endregion

    #region AnimEvent

    /// <summary>
    /// Called from animation events. Each one moves the state machine on: stand-up to STAND,
    /// sit-down to DRAW, and hide-UI to SIT_DOWN.
    /// </summary>
    private void OnStandUpAnimEnd()
    {
        SwitchState(GirlState.STAND);
    }
    private void OnSitDownAnimEnd()
    {
        SwitchState(GirlState.DRAW);
    }
    private void OnHideUIAnimEnd()
    {
        SwitchState(GirlState.SIT_DOWN);
    }

    #endregion
}
