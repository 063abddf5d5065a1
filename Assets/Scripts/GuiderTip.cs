/*
 * Turns the base sprite tip into a one-shot guide prompt for the prologue player. Each instance
 * adds itself to a shared static list in Init. When the player first enters, the tip shows and the
 * guider is sent to `_movePoint`. While this tip is showing, every other registered guider tip is
 * forced into NONE on each frame. Entering HIDING also marks the tip as triggered, so it cannot
 * show again.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuiderTip : SpriteTip
{
    [SerializeField] private Control_Guider _guiderControl;

    private bool _hasTriggered;

    [Header("移动点的序号，-1表示不移动")]
    [SerializeField] private int _movePoint = -1;

    /// <summary>
    /// Shared by all instances. Each GuiderTip adds itself once, during Init.
    /// </summary>
    private static List<GuiderTip> GUIDER_TIP_LIST = new List<GuiderTip>();
    
    #region Init

    protected override void Init()
    {
        base.Init();
        InitComponent();
        InitStatic();
    }

    private void InitComponent()
    {
        if (!_guiderControl)
            _guiderControl = FindObjectOfType<Control_Guider>();
    }

    private void InitStatic()
    {
        GUIDER_TIP_LIST.Add(this);
    }

    #endregion

    #region Tip中的状态切换

    protected override void OnTriggerEnter2D(Collider2D other)
    {
        // Enters only for a Player-tagged collider whose root carries `Prisoner_Prologue`, and
        // only on the first time.
        if (other.CompareTag("Player") 
            && other.transform.root.GetComponent<Prisoner_Prologue>()
            && !_hasTriggered)
        {
            // Set before showing, so any later entry by the player is ignored.
            _hasTriggered = true;
            if (!_prisoner)
                _prisoner = FindObjectOfType<Prisoner>();
            SwitchState(TipState.SHOWING);
            _guiderControl.MoveToPoint(_movePoint);
        }
    }

    protected override void OnTriggerExit2D(Collider2D other)
    {
        // Unlike the base class, exit goes straight to HIDING. It does not wait for the base
        // class's alpha-0.9 hide signal.
        if (other.CompareTag("Player") && other.transform.root.GetComponent<Prisoner_Prologue>())
            SwitchState(TipState.HIDING);
    }

    #endregion

    #region 当前状态中的函数

    protected override void UpdateShowingState()
    {
        for (int i = 0; i < GUIDER_TIP_LIST.Count; i++)
        {
            // NONE has an empty entry and an empty update. The other tips therefore freeze at
            // whatever alpha they currently have.
            if (GUIDER_TIP_LIST[i] != this)
            {
                GUIDER_TIP_LIST[i].SwitchState(TipState.NONE);
            }
        }   
        
        base.UpdateShowingState();
    } 

    #endregion


    #region Init states functions

    protected override void InitHidingState()
    {
        _hasTriggered = true;
    }

    #endregion

    #region Ohter functions

    protected override void AdjustTipPosition()
    {
        base.AdjustTipPosition();
    }

    #endregion

}
