/*
 * Runs an in-level character that starts asleep and stands up on its own as soon as a
 * Player-tagged collider is inside its trigger, with no button press. Animation events then move
 * it through STAND, SIT_DOWN and DRAW. While standing, it turns to face the player when the player
 * is far enough away. Unlike the room version, it has no notebook and does not touch player
 * control. Both _girlState and SwitchState are public, so its state can be set from outside.
 */
using UnityEngine;
using UnityEngine.UI;
public class NoteInLevel : MonoBehaviour
{
    #region instance
    public static NoteInLevel instance;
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

    [Header("组件配置")]
    [SerializeField]
    private Animator _animator;

    #endregion

    /// <summary>
    /// Public and serialized. SwitchState ignores a request equal to this value, so its value at
    /// Awake decides whether the initial SLEEP setup runs.
    /// </summary>
    public GirlState _girlState;

    private bool _inRange;

    #region 生命周期

    private void Awake()
    {
        Init();
    }

    #endregion

    #region 初始化

    private void Init()
    {
        InitInstance();
        InitState();
        InitButton();
    }

    private void InitInstance() { instance = this;}

    protected virtual void InitState()
    {
        GirlState tempState = GirlState.SLEEP;
        SwitchState(tempState);
    }

    private void InitButton() { }

    #endregion

    #region Update

    private void Update()
    {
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
                TurnUpdate();
                break;
            case GirlState.STAND_UP:
                StandUpStateUpdate();
                break;
            case GirlState.SIT_DOWN:
                SitDownStateUpdate();
                break;
        }
    }
    [Header("行为配置")]
    [SerializeField]
    private float maxTurnDistance = 3f;
    /// <summary>
    /// Can be cleared from outside to freeze the facing direction.
    /// </summary>
    public bool canTurn = true;
    private void TurnUpdate()
    {
        if (!canTurn)
            return;
        // Looks up the Prisoner on each call; if there is none in the scene, nothing turns.
        Prisoner player = FindObjectOfType<Prisoner>();
        if (player)
        {
            Transform playerTransform = player.transform;
            // Turns only at or beyond maxTurnDistance. Example with a distance of 3: at x 0 with
            // the player at x 5, scale.x becomes +|scale.x|. With the player at x -4 it becomes
            // negative, and with the player at x 2 the current facing is kept.
            if (Mathf.Abs(transform.position.x - playerTransform.position.x) >= maxTurnDistance)
            {
                Vector3 tempScale = transform.localScale;
                tempScale.x = Mathf.Sign(playerTransform.position.x - transform.position.x) * Mathf.Abs(transform.localScale.x);
                transform.localScale = tempScale;
            }
        }
    }


    private void SleepStateUpdate()
    {
        if (_inRange)
        {
            // Entering the range is enough to wake; no input is read.
            SwitchState(GirlState.STAND_UP);
        }
    }

    private void DrawStateUpdate()
    {
        if (_inRange)
        {
            // After sitting down the state is DRAW, so if the player is still in range the
            // character stands up again on the next frame.
            SwitchState(GirlState.STAND_UP);
        }
    }

    private void StandStateUpdate()
    {
    }

    private void StandUpStateUpdate() { }

    private void SitDownStateUpdate() { }

    #endregion

    #region OnCollison

    void OnTriggerEnter2D(Collider2D collider)
    {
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

    public void SwitchState(GirlState girlState)
    {
        if (_girlState == girlState)
            return;

        // The previous state picks the wake-up clip after SLEEP and the stand-up clip otherwise.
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
        _animator.Play(_sleepAnimName, 0, 0);
    }
    private void InitDrawState()
    {
        _animator.Play(_drawAnimName, 0, 0);
    }
    /// <summary>
    /// Standing needs no setup here; the TurnUpdate call in Update handles facing.
    /// </summary>
    private void InitStandState()
    {
    }
    private void InitStandUpState(GirlState preState)
    {
        if (preState == GirlState.SLEEP)
        {
            _animator.Play(_wakeUpAnimName, 0);
        }
        else
        {
            _animator.Play(_standUpAnimName, 0);
        }
    }
    private void InitSitDownState()
    {
        _animator.Play(_sitDownAnimName, 0);
    }
    #endregion

    #region AnimEvent

    /// <summary>
    /// Called from animation events to chain STAND_UP to STAND and SIT_DOWN to DRAW, while
    /// OnHideUIAnimEnd leads to SIT_DOWN.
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
