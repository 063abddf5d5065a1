/*
 * A floating item that slides horizontally at _xSpeed by moving its transform each fixed step. It
 * disables itself and returns to TrashSpawner's shared pool once it falls fast or drifts
 * _maxMoveDistance from where it was first created. Enabled brings a pooled item back at a given
 * position, and InitTrash sets its speed.
 */
using UnityEngine;

public class Trash : MonoBehaviour {
    [Header("组件配置")]
    [SerializeField] private SpriteRenderer _spriteRenderer;

    [Header("初始化配置")]
    [SerializeField]
    private float _initialSpeed = 1f;

    [Header("自动销毁配置")]
    [SerializeField]
    private float _maxMoveDistance = 48f;

    /// <summary>
    /// Read once in Awake, so a reused instance measures its drift from where it was first created.
    /// </summary>
    private float _originX;
    private float _xSpeed;
    private Rigidbody2D _rigidbody2D;
    private Collider2D _collider2D;

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitComponent();
        InitVariable();
    }

    //组件初始化
    private void InitComponent()
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _collider2D = GetComponent<Collider2D>();
    }

    //变量初始化
    private void InitVariable()
    {
        _xSpeed = _initialSpeed;
        _originX = transform.position.x;
    }

    //初始化垃圾
    public void InitTrash(float xSpeed)
    {
        _xSpeed = xSpeed;
    }

    private void FixedUpdate()
    {
        // The collider's enabled flag doubles as the active flag. A pooled item does nothing.
        if (!_collider2D.enabled)
            return;

        MoveFixUpdate();
        DestroyCheckerFixUpdate();
    }

    //移动
    private void MoveFixUpdate()
    {
        Vector2 pos = transform.position;
        pos.x += _xSpeed * Time.deltaTime;
        transform.position = pos;
    }

    //自动销毁检测
    private void DestroyCheckerFixUpdate()
    {
        // A downward speed of 10 or more counts as falling away. At the default speed of 1, the
        // 48-unit limit is reached after 48 seconds.
        if (_rigidbody2D.velocity.y <= -10f)
        {
            Disabled();
        }
        else if (Mathf.Abs(transform.position.x - _originX) >= _maxMoveDistance)
        {
            Disabled();
        }
    }

    //检测是否为同种垃圾
    public bool IsSame(Trash trash)
    {
        // Two items are the same kind when their sprites match.
        if (_spriteRenderer.sprite == trash._spriteRenderer.sprite)
            return true;
        return false;
    }

    //是否启用
    public void Enabled(Vector2 pos)
    {
        // Made Dynamic so gravity acts on the item again. While pooled it is Static.
        _rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        _spriteRenderer.enabled = true;
        _collider2D.enabled = true;
        transform.position = pos;
    }

    //是否禁用
    public void Disabled()
    {
        _rigidbody2D.bodyType = RigidbodyType2D.Static;
        _spriteRenderer.enabled = false;
        _collider2D.enabled = false;
        TrashSpawner.AddIntoTrashPool(this);
    }
    

}
