/*
 * Drives an Animator float named Speed. It holds _normalSpeed by default, switches to
 * _playbackSpeed while an object tagged Player overlaps the trigger, and goes back to _normalSpeed
 * when that object leaves.
 */
using UnityEngine;

/// <summary>
/// 甘蔗藤
/// </summary>
public class CaneVine : MonoBehaviour
{
    #region 组件对象

    private Animator _animator;

    #endregion

    #region 行为参数

    /// <summary>
    /// Caches the value last sent to the Animator, so repeated Stay callbacks only call SetFloat
    /// when the value actually changes.
    /// </summary>
    private float _speed; //速度
    [SerializeField] private float _normalSpeed = 0.5f; //速度
    [SerializeField] private float _playbackSpeed = -1; //速度

    #endregion

    #region 公共方法

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        _animator = GetComponent<Animator>();
        _speed = _normalSpeed;
        _animator.SetFloat("Speed", _speed);
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (!collider2D.gameObject.CompareTag("Player"))
        {
            return;
        }

        if (_speed != _playbackSpeed)
        {
            _speed = _playbackSpeed;
            _animator.SetFloat("Speed", _speed);
        }
    }

    private void OnTriggerStay2D(Collider2D collider2D)
    {
        if (!collider2D.gameObject.CompareTag("Player"))
        {
            return;
        }

        if (_speed != _playbackSpeed)
        {
            _speed = _playbackSpeed;
            _animator.SetFloat("Speed", _speed);
        }
    }

    /// <summary>
    /// Any player-tagged collider leaving restores normal speed, even if another player-tagged
    /// collider is still inside; that collider's next Stay callback sets playback speed again.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider2D)
    {
        if (!collider2D.gameObject.CompareTag("Player"))
        {
            return;
        }

        if (_speed != _normalSpeed)
        {
            _speed = _normalSpeed;
            _animator.SetFloat("Speed", _speed);
        }
    }

    #endregion
}
