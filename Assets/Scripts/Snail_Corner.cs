/*
 * Wall-crawling snail that walks along surfaces and wraps around corners. In MOVE it sets
 * rigidbody velocity each physics step from its mirrored scale and z rotation. A SnailCorner
 * trigger calls TurnCorner, which freezes it, snaps it to the corner and plays the inside or
 * outside corner animation. EndMoveCorner then rotates it 90 degrees by corner type, steps it half
 * its length forward and resumes walking; it reads the corner stored by TurnCorner, so it must
 * come after it. A solid collider ahead flips its facing.
 */
using UnityEngine;

public class Snail_Corner : MonoBehaviour 
{
    public enum Direction
    {
        UP,
        DOWN,
        FRONT,
        BACK
    }

    private enum SnailState
    {
        MOVE,
        CORNER
    }

    [Header("基础配置")]

    [SerializeField]
    private float _length = 0.52f;

    [SerializeField]
    private float _moveSpeed = 0.5f;

    [Header("四向碰撞体配置")]

    [SerializeField]
    private SnailCollision _upSnailCollision;

    [SerializeField]
    private SnailCollision _downSnailCollision;

    [SerializeField]
    private SnailCollision _frontSnailCollision;

    [SerializeField]
    private SnailCollision _backSnailCollision;

    private Rigidbody2D _rigidbody2D;

    private Animator _animator;

    [Header("动画配置")]

    [SerializeField]
    private string _walkAnimName = "Walk";

    [SerializeField]
    private string _shrinkAnimName = "Shrink";

    [SerializeField]
    private string _outsideAnimName = "OutCorner";

    [SerializeField]
    private string _insideAnimName = "InCorner";

    /// <summary>
    /// Defaults to MOVE, the first enum value, so the snail walks without any initial SwitchState
    /// call.
    /// </summary>
    private SnailState _snailState;

    /// <summary>
    /// Set by TurnCorner and read by EndMoveCorner; null before the first corner.
    /// </summary>
    private SnailCorner _corner;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitVariable();

        InitCollision();
    }

    private void InitVariable()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();

        _animator = GetComponent<Animator>();
    }

    private void InitCollision()
    {
        // Each sensor is optional; only assigned ones are subscribed.
        if (_upSnailCollision)
        {
            _upSnailCollision.UpCollideEvent += UpCollision;
        }

        if (_downSnailCollision)
        {
            _downSnailCollision.DownCollideEvent += DownCollision;
        }

        if (_frontSnailCollision)
        {
            _frontSnailCollision.FrontCollideEvent += FrontCollision;
        }

        if (_backSnailCollision)
        {
            _backSnailCollision.BackCollideEvent += BackCollision;
        }
    }

    /// <summary>
    /// Any solid collider ahead other than itself flips the walking direction.
    /// </summary>
    public void FrontCollision(Collider2D collider)
    {
        if (collider.gameObject == gameObject)
        {
            return;
        }

        Flip();
    }

    public void BackCollision(Collider2D collider)
    {
    }

    public void UpCollision(Collider2D collider)
    {
    }

    public void DownCollision(Collider2D collider)
    {
    }

    private void FixedUpdate()
    {
        MoveFixedUpdate();
    }

    private void MoveFixedUpdate()
    {
        if (_snailState != SnailState.MOVE)
        {
            return;
        }

        // Velocity is overwritten every step, so the body moves at exactly _moveSpeed along its
        // current surface direction.
        _rigidbody2D.velocity = CalcuteVelocity();
    }

    /// <summary>
    /// Maps the four right-angle rotations to axis-aligned velocities, with mirrored scale
    /// reversing them. Example: scale 1 and rotation 90 give (0, _moveSpeed), and scale -1 gives
    /// (0, -_moveSpeed). Any other scale or rotation returns zero.
    /// </summary>
    private Vector2 CalcuteVelocity()
    {
        float scale = transform.localScale.x;
        float rot = transform.localEulerAngles.z;

        Vector2 vel = Vector2.zero;

        if (CommonFunction.EqualTo(scale, 1))
        {
            if (CommonFunction.EqualTo(rot, 0))
            {
                vel = new Vector2(_moveSpeed, 0);
            }
            else if (CommonFunction.EqualTo(rot, 90))
            {
                vel = new Vector2(0, _moveSpeed);
            }
            else if (CommonFunction.EqualTo(rot, 180))
            {
                vel = new Vector2(-_moveSpeed, 0);
            }
            else if (CommonFunction.EqualTo(rot, 270))
            {
                vel = new Vector2(0, -_moveSpeed);
            }
        }
        else if (CommonFunction.EqualTo(scale, -1))
        {
            if (CommonFunction.EqualTo(rot, 0))
            {
                vel = new Vector2(-_moveSpeed, 0);
            }
            else if (CommonFunction.EqualTo(rot, 90))
            {
                vel = new Vector2(0, -_moveSpeed);
            }
            else if (CommonFunction.EqualTo(rot, 180))
            {
                vel = new Vector2(_moveSpeed, 0);
            }
            else if (CommonFunction.EqualTo(rot, 270))
            {
                vel = new Vector2(0, _moveSpeed);
            }
        }

        return vel;
    }

    public void TurnCorner(SnailCorner corner)
    {
        _corner = corner;

        // Switching first zeroes velocity, and MoveFixedUpdate stops writing it while in CORNER.
        SwitchState(SnailState.CORNER);

        transform.position = corner.transform.position;

        switch (corner.Get_cornerType())
        {
            case SnailCorner.CornerType.Outside_Clockwise:
            case SnailCorner.CornerType.Outside_Anti_clockwise:
                _animator.Play(_outsideAnimName);
                break;

            case SnailCorner.CornerType.Inside_Clockwise:
            case SnailCorner.CornerType.Inside_Anti_clockwise:
                _animator.Play(_insideAnimName);
                break;
        }
    }

    public void EndMoveCorner()
    {
        // Returns to MOVE so the next FixedUpdate resumes writing velocity in the new direction.
        SwitchState(SnailState.MOVE);

        Vector3 localAngle = transform.localEulerAngles;

        // Clockwise types subtract 90 and anti-clockwise types add 90; inside and outside corners
        // differ only in the animation played.
        switch (_corner.Get_cornerType())
        {
            case SnailCorner.CornerType.Outside_Clockwise:
                localAngle.z -= 90;
                break;

            case SnailCorner.CornerType.Outside_Anti_clockwise:
                localAngle.z += 90;
                break;

            case SnailCorner.CornerType.Inside_Clockwise:
                localAngle.z -= 90;
                break;

            case SnailCorner.CornerType.Inside_Anti_clockwise:
                localAngle.z += 90;
                break;
        }

        transform.eulerAngles = localAngle;

        // Example: scale 1 and rotation 0 through Outside_Clockwise become -90, read back as 270.
        // That gives direction (0,-1), so with _length 0.52 the snail steps 0.26 down.
        Vector2 vel = CalcuteVelocity().normalized;

        Vector2 pos = transform.position;

        pos += vel * _length / 2;

        transform.position = pos;

        _animator.Play(_walkAnimName);
    }

    private void SwitchState(SnailState snailState)
    {
        // A repeat TurnCorner while already in CORNER still snaps and replays the animation; only
        // the velocity reset is skipped.
        if (_snailState == snailState)
        {
            return;
        }

        _snailState = snailState;

        switch (_snailState)
        {
            case SnailState.CORNER:
                _rigidbody2D.velocity = Vector2.zero;
                break;

            case SnailState.MOVE:
                break;
        }
    }

    private void Flip()
    {
        // Negating x scale reverses the direction CalcuteVelocity produces on the next step.
        Vector3 scale = transform.localScale;

        scale.x = -scale.x;

        transform.localScale = scale;
    }
}
