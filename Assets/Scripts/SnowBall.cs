/*
 * Grows a procedurally drawn snowball as it rolls. Rotation measured each physics step builds up
 * until it earns one more pixel of diameter, and then the circle texture is redrawn and the
 * collider radius rescaled to match. FaceFixedUpdate sets animator flags and random blinks from
 * spin speed and size, while RotateFixedUpdate handles growth, camera shake and the rolling sound
 * events wired to the audio system in Awake. While the attached time log reports a load, growth
 * and sound pause but the face keeps updating.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewSnowBall : MonoBehaviour
{
}

public class SnowBall : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer _faceSpriteRenderer;

    [Header("组件模式")]
    [SerializeField]
    private SpriteRenderer _spriteRenderer;
    /// <summary>
    /// new hides the obsolete Component property of the same name, so these public fields are used
    /// instead.
    /// </summary>
    public new Rigidbody2D rigidbody2D;
    public new CircleCollider2D collider2D;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private CameraShake _cameraShake;
    [SerializeField]
    private SnowballTimeLog _timeLog;

    /// <summary>
    /// Z angle from the previous physics step, used to measure how far the ball has turned since
    /// then.
    /// </summary>
    private float _oldRotationZ;
    private Sprite _circleSprite;
    private float _rotationDelta = 0f;

    [Tooltip("雪球大小")]
    public int diameter = 64;
    [Tooltip("雪球颜色分布")]
    [SerializeField]
    private Color[] _colorDistribution = new Color[10];

    [Tooltip("缩放比率，表示增加一像素需要旋转多少度")]
    [SerializeField]
    private float _scaleRate = 30;

    [Tooltip("达到这个速度以后音效才等速播放")]
    [SerializeField]
    private float _baseRotateSpeed = 360 * 1;

    [Header("雪球表情配置")]
    [Tooltip("刺激速度")]
    [SerializeField]
    private float _coolSpeed = 60;

    [Tooltip("自信大小")]
    [SerializeField]
    private int _confidentDia = 140;

    [SerializeField]
    private float _maxBlinkInterval = 3f;
    [SerializeField]
    private float _minBlinkInterval = 1f;
    private float _blinkInterval = 1f;
    private float _timer = 0f;

    [Header("雪球震屏配置")]
	[Tooltip("震屏所需最小半径")]
    [SerializeField]
    private float _shakeDiameter = 15;

	[Tooltip("震屏所需最小速度")]
    [SerializeField]
    private float _shakeSpeed = 5;

    private delegate void OnSnowBallSlow(GameObject sender, EventBase.EventType eventType, float pitch);
    private event OnSnowBallSlow _snowBallSlowEvent;

    private event EventBase.EventDelegate _snowBallNormalEvent;

    private void Awake()
    {
        Init();
    }
    #region 初始化

    private void Init()
    {
        InitComponent();
        InitVariable();
        InitEvent();
    }

    private void InitComponent()
    {
    }

    private void InitVariable()
    {
        _oldRotationZ = transform.rotation.eulerAngles.z;
        DrawCircle();
        AdjustCollider();
        _blinkInterval = Random.Range(_minBlinkInterval, _maxBlinkInterval); 
    }

    private void InitEvent()
    {
        this._snowBallNormalEvent += AudioSystem.GetInstance().Play;
        this._snowBallSlowEvent += AudioSystem.GetInstance().Play;
    }

    #endregion

    /// <summary>
    /// The face updates even during a time-log load, but rotation-driven growth and sound wait
    /// until the load ends.
    /// </summary>
    private void FixedUpdate()
    {
        FaceFixedUpdate();
        if(_timeLog && _timeLog.IsLoad())
        {
            return;
        }
        RotateFixedUpdate();
    }

    // 表情
    private void FaceFixedUpdate()
    {
        bool isCool = Mathf.Abs(rigidbody2D.angularVelocity) >= _coolSpeed;
        _animator.SetBool("isCool", isCool);

        bool isConfident = diameter >= _confidentDia;
        _animator.SetBool("isConfident", isConfident);

        // Blinks only run while the ball spins slower than _coolSpeed. During a load the timer is
        // left past the interval, so the blink plays on the first step after the load ends.
        if (!isCool)
        {
            if (_timer >= _blinkInterval)
            {
                if(_timeLog && _timeLog.IsLoad())
                {
                    return;
                }

                if (diameter >= _confidentDia)
                {
                    _animator.Play("Blink_Confident");
                }
                else
                {
                    _animator.Play("Blink_Normal");
                }
                _blinkInterval = Random.Range(_minBlinkInterval, _maxBlinkInterval);
                _timer = 0;
            }
            else
            {
                _timer += Time.deltaTime;
            }
        }
    }

    // 旋转
    private void RotateFixedUpdate()
    {
        if (rigidbody2D.bodyType != RigidbodyType2D.Dynamic)
        {
            rigidbody2D.bodyType = RigidbodyType2D.Dynamic;
        }

        float deltaRotation = 0;
        // Per-step change in z angle; a jump of 180 or more, as when the angle wraps between 359
        // and 0, is ignored. With _scaleRate 30 and 10 degrees per step, the diameter grows one
        // pixel every three steps, and any leftover degrees are dropped on reset.
        deltaRotation = Mathf.Abs(transform.rotation.eulerAngles.z - _oldRotationZ);
        if (deltaRotation != 0)
        {
            if (deltaRotation < 180)
            {
                _rotationDelta += deltaRotation;
            }

            if (_rotationDelta >= _scaleRate)
            {
                _rotationDelta = 0;
                diameter += 1;
                DrawCircle();
                AdjustCollider();
            }
        }
        _oldRotationZ = transform.rotation.eulerAngles.z;


        // Every step raises exactly one of the two sound events: the normal one, together with a
        // camera shake, when the ball is both fast and large enough, and otherwise the slow one
        // with pitch 0.
        if (rigidbody2D.velocity.magnitude >= _shakeSpeed && diameter >= _shakeDiameter)
        {
            _cameraShake.Shake();
            this._snowBallNormalEvent(this.gameObject, EventBase.EventType.SNOW_BALL);
        }
        else
        {
            this._snowBallSlowEvent(this.gameObject, EventBase.EventType.SNOW_BALL, 0);
        }
    }

    /// <summary>
    /// Builds a fresh diameter-by-diameter point-filtered texture with the circle centred on the
    /// pixel grid; for example, a diameter of 64 puts the centre at (31.5, 31.5) with radius 32.
    /// </summary>
    public void DrawCircle()
    {
        int twiceRad = diameter;
        Vector2 origin = new Vector2((twiceRad - 1) / 2f, (twiceRad - 1) / 2f);
        Texture2D texture2D = new Texture2D(twiceRad, twiceRad);
        texture2D.filterMode = FilterMode.Point;


        Color[] colorArr = new Color[twiceRad * twiceRad];

        for (int i = 0; i < colorArr.Length; i++)//遍历所有元素
        {
            int x = i % (twiceRad);
            int y = i / twiceRad;

            //根据各个点到圆心的距离，来给他不同的颜色
            colorArr[i] = CheckCirclePoint(new Vector2(x, y), origin, twiceRad / 2f);

        }
        texture2D.SetPixels(colorArr);
        texture2D.Apply();

        // The previous sprite and its texture are destroyed before replacement so repeated growth
        // does not pile up textures; on the first call there is none.
        if (_circleSprite)
        {
            Destroy(_circleSprite.texture);
            Destroy(_circleSprite);
        }
        _circleSprite = Sprite.Create(texture2D, new Rect(0, 0, diameter, diameter), new Vector2(0.5f, 0.5f));
        _spriteRenderer.sprite = _circleSprite;

    }

    /// <summary>
    /// Colours a pixel by its distance from the centre as a fraction of the radius, split into
    /// equal bands over _colorDistribution; a pixel 16 from the centre of a 64-pixel ball lands in
    /// band 5 of 10. Pixels outside the circle, and every pixel when the array is empty, are
    /// transparent.
    /// </summary>
    private Color CheckCirclePoint(Vector2 point, Vector2 origin, float rad)
    {
        Color color = new Color();
        float distanceFormPointToOrigin = Vector2.Distance(point, origin);
        
        if (distanceFormPointToOrigin <= rad)
        {
            float rate = distanceFormPointToOrigin / rad; 
            int colorIndex = (int)(rate * (_colorDistribution.Length ));
            if(_colorDistribution.Length == 0)
            {
                color.a = 0;
            }
            else
            {
                color = _colorDistribution[colorIndex];
            }
        }
        else
        {
            color.a = 0;
        }

        return color;
    }

    /// <summary>
    /// Sprite.Create's default of 100 pixels per unit makes the ball diameter/100 units wide, so
    /// the radius is diameter/200, for example 0.32 for 64 pixels.
    /// </summary>
    public void AdjustCollider()
    {
        this.collider2D.radius = diameter / 200f;
    }
}
