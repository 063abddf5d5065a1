/*
 * Drives an in-world prompt sprite through four states, switched by the player's trigger events.
 * Entering the trigger while eligible switches to SHOWING. SHOWING picks a sprite for the active
 * input device and the saved language, follows the prisoner, and fades alpha up over `_showTime`.
 * Leaving the trigger only latches a hide signal. Update acts on it once alpha reaches 0.9. HIDING
 * then waits `_hideDelay`, fades out over `_hideTime` and returns to IDLE. Tips can be gated on
 * every DestroyBox being broken, and an EscapeDoor event can blank the sprite.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

public class SpriteTip : MonoBehaviour
{
    /// <summary>
    /// NONE and IDLE do no per-frame work. Entering IDLE zeroes alpha, while entering NONE changes
    /// nothing, so a tip put in NONE keeps its current alpha.
    /// </summary>
    protected enum TipState
    {
        NONE,
        IDLE,
        SHOWING,
        HIDING,
    }
    
    /// <summary>
    /// Declaration order matters in two ways. Each value's integer is the sprite index within one
    /// language's half of `_sprites`. Device names are also tested against the names in this order.
    /// </summary>
    protected enum ControllerType
    {
        KEYBOARD,
        PLAYSTATION,
        XBOX,
        MAX,
    }

    [Header("提示属性配置")]
    [SerializeField] protected bool _showTip = true;
    [SerializeField] protected bool _followPrisoner = true;
    [Tooltip("开始消失的延迟")]
    [SerializeField] protected float _hideDelay = 1;
    [Tooltip("渐入所需的时间")]
    [SerializeField] protected float _showTime = 1;
    [Tooltip("渐出所需的时间")]
    [SerializeField] protected float _hideTime = 1;
    [SerializeField] protected bool _allBoxesAreBroken = false;
    [Tooltip("提示图片")]
    [SerializeField] protected List<Sprite> _sprites;
    [Tooltip("提示图片的位置偏移")]
    [SerializeField] protected Vector3 _tipOffset;

    [Header("Component配置")]
    [SerializeField] protected SpriteRenderer _spriteTipSR;
    [SerializeField] protected Prisoner _prisoner;

    /// <summary>
    /// Starts as the default NONE; Awake's InitState moves it to IDLE.
    /// </summary>
    protected TipState _tipState;
    protected float _timer = 0;
    protected bool _noBox = false;
    /// <summary>
    /// Recomputed each frame: true while alpha is at least 0.9.
    /// </summary>
    protected bool _readySwitchHiddingSignal = false;
    /// <summary>
    /// Latched by a player exit and cleared by a player entry or when HIDING is entered.
    /// </summary>
    protected bool _switchHiddingSignal = false;
    
    #region language功能 

    /// <summary>
    /// `_sprites` is treated as two equal halves, one per language. For example, with 6 sprites,
    /// language 1 and idx 2, the index is 1×6/2+2 = 5. PlayerPrefs is read on every call.
    /// </summary>
    int getSpriteIdx(int idx)
    {
        int type = PlayerPrefs.GetInt("Language", 0);
        return type * _sprites.Count / 2 + idx;
    }

    void languageChange(GameObject sender, EventBase.EventType eventType)
    {
        // Only logs. A new language still takes effect on the next UpdateShowingState, because
        // getSpriteIdx reads PlayerPrefs each time.
        Debug.Log("THis may cause sth wrong!!!!" + gameObject.name);
    }

    #endregion
    
    #region Unity methods

    protected void Awake()
    {
        Init();
        
        PauseMenu.LanguageChangedEvent += languageChange;
    }

    void OnDestroy()
    {
        PauseMenu.LanguageChangedEvent -= languageChange;
    }

    #endregion

    #region Init functions

    protected virtual void Init()
    {
        InitState();
        InitEvent();
    }

    protected void InitEvent()
    {
        // HideSprite is registered only if an EscapeDoor instance exists when this tip wakes.
        if (EscapeDoor.GetInstance())
            EscapeDoor.GetInstance().AddEvent(HideSprite);
    }
    
    protected void InitState()
    {
        SwitchState(TipState.IDLE);
    }

    #endregion

    #region State machine

    protected void Update()
    {
        // The box check and alpha test run before the hide signal is consumed. The state switch
        // therefore uses values from this frame.
        CheckBrokenBoxes();
        alphaTest();
        ReadySwitchHiddingUpdate();
        switch (_tipState)
        {
            case TipState.NONE:
                NoneStateUpdate();
                break;
            case TipState.IDLE:
                IdleStateUpdate();
                break;
            case TipState.SHOWING:
                ShowingStateUpdate();
                break;
            case TipState.HIDING:
                HidingStateUpdate();
                break;
        }
    }

    protected void CheckBrokenBoxes()
    {
        if (_allBoxesAreBroken)
        {
            // Rescans the scene every frame. A box counts as remaining only if it is neither
            // destroyed nor starting to be destroyed. A scene with no boxes also sets `_noBox`.
            var boxes = FindObjectsOfType<DestroyBox>();
            var count = 0;
            for (int i = 0; i < boxes.Length; i++)
            {
                if (boxes[i].isDestroyed || boxes[i].isStartDestroy)
                    continue;
                count++;
            }

            if (count == 0)
            {
                
                if (!_prisoner)
                    _prisoner = FindObjectOfType<Prisoner>();
                _noBox = true;
            }
            else
            {
                _noBox = false;
            }
        }
    }

    protected void ReadySwitchHiddingUpdate()
    {
        // Both the exit latch and alpha at or above 0.9 are needed. An exit during fade-in waits
        // until alpha crosses 0.9, and a re-entry cancels it.
        if (_readySwitchHiddingSignal && _switchHiddingSignal)
        {            
            SwitchState(TipState.HIDING);
            _switchHiddingSignal = false;
        }        
    }

    protected void NoneStateUpdate()
    {
    }

    protected void IdleStateUpdate()
    {
    }

    protected void ShowingStateUpdate()
    {
        UpdateShowingState();
        AdjustTipPosition();

        // Adds 1/`_showTime` per second; with `_showTime` 1 at 60 fps that is about 0.0167 per
        // frame. SetSRColorAlpha ignores any step that would exceed 1, so alpha can settle just
        // below 1.
        if (_spriteTipSR.color.a < 1)
            SetSRColorAlpha(_spriteTipSR.color.a + 1 / _showTime * Time.deltaTime);
    }

    protected void alphaTest()
    {
        if (_spriteTipSR.color.a >= 0.9f)
            _readySwitchHiddingSignal = true;
        else
            _readySwitchHiddingSignal = false;
    }

    /// <summary>
    /// Changes alpha only, not state. In SHOWING, the following frames fade the sprite back in.
    /// </summary>
    public void HideSprite()
    {
        SetSRColorAlpha(0);
    }
    
    protected void HidingStateUpdate()
    {
        AdjustTipPosition();
        
        // SwitchState resets `_timer`, so the delay is measured from entering HIDING.
        if (_timer < _hideDelay)
        {
            _timer += Time.deltaTime;
        }
        else
        {
            if (_spriteTipSR.color.a > 0)
                SetSRColorAlpha(Mathf.Max(0, _spriteTipSR.color.a - 1 / _hideTime * Time.deltaTime));
            else
                SwitchState(TipState.IDLE);
        }
    }

    #endregion

    #region Switch state machine

    protected void SwitchState(TipState tipState)
    {
        // Requesting the current state is a no-op, so staying in SHOWING does not rerun its entry.
        // Entering SHOWING sets the sprite immediately through UpdateShowingState.
        if (_tipState == tipState)
            return;
        
        _tipState = tipState;
        _timer = 0;

        switch (_tipState)
        {
            case TipState.NONE:
                InitNoneState();
                break;
            case TipState.IDLE:
                InitIdleState();
                break;
            case TipState.SHOWING:
                UpdateShowingState();
                break;
            case TipState.HIDING:
                InitHidingState();
                break;
        }
    }

    #endregion
    
    #region Init states functions

    protected void InitNoneState()
    {
    }

    protected void InitIdleState()
    {
        var color = _spriteTipSR.color;
        if (!color.a.Equals(0))
            SetSRColorAlpha(0);
    }

    protected virtual void UpdateShowingState()
    {
        // With `_showTip` off, the sprite is the first one in the current language's half.
        if (!_showTip)
        {
            if (_spriteTipSR.sprite != _sprites[getSpriteIdx(0)])
            {
                _spriteTipSR.sprite = _sprites[getSpriteIdx(0)];
            }

            return;
        }

        var device = InControl.InputManager.ActiveDevice;
        var type = ControllerType.KEYBOARD;
        // Matches each enum name as a case-insensitive substring of the device name. The first
        // match wins, and KEYBOARD stays if nothing matches.
        foreach (var item in Enum.GetValues(typeof(ControllerType)))
        {
            if (device.Name.IndexOf(item.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
            {
                type = (ControllerType) item;
                break;
            }
        }

        // For this int-based enum, GetHashCode yields the value's integer. For example, XBOX is 2;
        // with 6 sprites and language 1 the index is 5.
        if (_spriteTipSR.sprite != _sprites[getSpriteIdx(type.GetHashCode())])
        {
            _spriteTipSR.sprite = _sprites[getSpriteIdx(type.GetHashCode())];
        }
    }

    protected virtual void InitHidingState()
    {
    }

    #endregion

    #region Switch state machine functions

    protected virtual void OnTriggerEnter2D(Collider2D other)
    {
        // With `_allBoxesAreBroken` set, entry shows the tip only once `_noBox` is true. Any
        // Player-tagged collider counts, and entry clears a pending exit.
        if (!_allBoxesAreBroken)
        {
            if (other.CompareTag("Player"))
            {
                _switchHiddingSignal = false;
                if (!_prisoner)
                    _prisoner = FindObjectOfType<Prisoner>();
                SwitchState(TipState.SHOWING);
            }
        }
        else
        {
            if (_noBox && other.CompareTag("Player"))
            {
                _switchHiddingSignal = false;
                if (!_prisoner)
                    _prisoner = FindObjectOfType<Prisoner>();
                SwitchState(TipState.SHOWING);
            }
        }
    }

    protected virtual void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            _switchHiddingSignal = true;            
        }
    }

    #endregion

    #region 功能函数

    protected void SetSRColorAlpha(float a)
    {
        // Values outside 0 to 1 are ignored, not clamped, so callers clamp where needed. A missing
        // renderer is also skipped.
        if (a > 1)
            return;
        
        if(a < 0)
            return;
        
        if (_spriteTipSR)
        {
            var color = _spriteTipSR.color;
            if (!color.a.Equals(a))
            {
                color = _spriteTipSR.color;
                color.a = a;
                _spriteTipSR.color = color;
            }
        }
    }

    protected virtual void AdjustTipPosition()
    {
        // Without a prisoner, or with `_followPrisoner` off, the tip stays where it was placed.
        if (!_prisoner)
            return;
        
        if (_followPrisoner)
            if (!_spriteTipSR.transform.position.Equals(_prisoner.transform.position + _tipOffset))
                _spriteTipSR.transform.position = _prisoner.transform.position + _tipOffset;
    }

    #endregion
}
