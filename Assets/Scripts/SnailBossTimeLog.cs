/*
 * Extends TransformTimeLog with the boss snail's sprite, state, hasInit flag, timer, animator
 * normalized time and shell collider world position. LoadTime applies the sprite, hasInit, timer
 * and shell position immediately and holds the state and normalized time in temp fields.
 * LoadToSaveEvent re-enables the animator that SaveToLoadEvent disabled. It calls InitState when
 * every snapshot has been popped, and otherwise resumes the held state through SwitchState.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnailBossTimeLog : TransformTimeLog
{
    [Header("组件配置")]

    [SerializeField] private Snail_Boss _boss;

    private List<Sprite> _spriteList = new List<Sprite>();
    private List<Snail_Boss.SnailState> _stateList = new List<Snail_Boss.SnailState>();
    private List<bool> _hasInitList = new List<bool>();
    private List<float> _timerList = new List<float>();
    private List<float> _normalizeTimeList = new List<float>();

    /// <summary>
    /// Stored as a Vector2 world position. Writing it back to transform.position converts it to a
    /// Vector3 with z set to 0.
    /// </summary>
    private List<Vector2> _shellPosList = new List<Vector2>();

    private float _tmpNormalizeTime;
    /// <summary>
    /// The state is held instead of being written to the boss, because SwitchState applies it in
    /// LoadToSaveEvent.
    /// </summary>
    private Snail_Boss.SnailState _tmpState;

    public override void SaveTime()
    {
        base.SaveTime();
        _spriteList.Add(_boss.spriteRenderer.sprite);
        _stateList.Add(_boss.snailState);
        _hasInitList.Add(_boss.hasInit);
        _timerList.Add(_boss.timer);
        _normalizeTimeList.Add(_boss.animator.GetCurrentAnimatorStateInfo(0).normalizedTime);
        _shellPosList.Add(_boss.shellCollider.transform.position);
    }

    public override bool LoadTime()
    {
        // A list count cannot be negative, so this is the same as checking for zero.
        if (_spriteList.Count <= 0)
        {
            EmptyEvent();
            return false;
        }
        
        base.LoadTime();
        
        _boss.spriteRenderer.sprite = _spriteList[_spriteList.Count - 1];
        _spriteList.RemoveAt(_spriteList.Count - 1);
        _tmpState = _stateList[_stateList.Count - 1];
        _stateList.RemoveAt(_stateList.Count - 1);
        _boss.hasInit = _hasInitList[_hasInitList.Count - 1];
        _hasInitList.RemoveAt(_hasInitList.Count - 1);
        _boss.timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        _tmpNormalizeTime = _normalizeTimeList[_normalizeTimeList.Count - 1];
        _normalizeTimeList.RemoveAt(_normalizeTimeList.Count - 1);

        _boss.shellCollider.transform.position = _shellPosList[_shellPosList.Count - 1];
        _shellPosList.RemoveAt(_shellPosList.Count - 1);
        
        return true;
    }

    protected override void LoadToSaveEvent()
    {
        base.LoadToSaveEvent();

        _boss.animator.enabled = true;
        // Example: after three saves and three loads the list is empty, so resuming goes through
        // InitState. After only two loads, one entry remains and SwitchState resumes the popped
        // state at _tmpNormalizeTime.
        if (_normalizeTimeList.Count == 0)
        {
            Debug.Log("Init");
            _boss.InitState();
            return;
        }
        // Reached only while snapshots remain, so _tmpState and _tmpNormalizeTime come from the
        // latest LoadTime.
        _boss.SwitchState(_tmpState,_tmpNormalizeTime);
    }

    protected override void SaveToLoadEvent()
    {
        base.SaveToLoadEvent();
        _boss.animator.enabled = false;
    }

    protected override void EmptyEvent()
    {
        base.EmptyEvent();
    }
}
