/*
 * Moves a guide character toward preset x positions instead of reading player input.
 * CheckCanUpdate returns false, so the inherited Update never reaches input handling. The
 * overridden FixedUpdate steps _guider toward _targetX. MoveToPoint picks a target and switches to
 * MOVE, and reaching the target switches back to IDLE.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Control_Guider : Control
{
    #region private

    [SerializeField] private Prisoner_Guider _guider;
    [SerializeField] private List<float> _pointList;

    private GuiderBehavior _guiderBehavior;
    private float _targetX;
    #endregion private

    #region enum

    private enum GuiderBehavior
    {
        IDLE,
        MOVE
    }

    #endregion enum

    #region 构造函数

    public Control_Guider()
    {
        // Serialized values set in the inspector replace these defaults when the component loads.
        _pointList = new List<float>()
        {
            -10.25f,
            -3.83f,
            .68f
        };
    }

    #endregion 构造函数

    protected override   void FixedUpdate()
    {
        float     moveDirection = 0;
        float     selfX         = _guider.transform.position.x;
        float     targetX       = _guider.transform.position.x;

        switch (_guiderBehavior)
        {
            case GuiderBehavior.IDLE:
                moveDirection = 0;

                break;

            case GuiderBehavior.MOVE:
                targetX       = _targetX;
                break;
        }

        // Within 0.01 of the target the guide stops. In IDLE the target is its own x, so the
        // direction stays 0. Example: at x -5 heading for -3.83, Move(1) runs on each step until
        // the gap closes.
        if (Mathf.Abs(targetX - selfX) <= 0.01f)
        {
            SwitchBehavior(GuiderBehavior.IDLE);
        }
        else
        {
            moveDirection = targetX > selfX ? 1 : -1;
        }

        _guider.Move(moveDirection);
    }

    protected override bool CheckCanUpdate() { return false; }

    private void SwitchBehavior(GuiderBehavior behavior)
    {
        if (_guiderBehavior == behavior)
            return;

        _guiderBehavior     = behavior;

        switch (_guiderBehavior)
        {
            case GuiderBehavior.IDLE:
                break;

            case GuiderBehavior.MOVE:
                break;
        }
    }

    protected override bool CheckReset() { return !GameSceneUI.GetInstance().Get_hasReset(); }
    protected override void SystemInput()
    {
    }

    public override void Move()
    {
    }

    public override void Jump()
    {
    }

    protected override bool LoadInput() { return false; }

    public void MoveToPoint(int num)
    {
        // Indices outside the list are ignored and leave the current behaviour unchanged.
        if (num >= _pointList.Count || num < 0)
            return;
        _targetX            = _pointList[num];
        SwitchBehavior(GuiderBehavior.MOVE);
    }
}
