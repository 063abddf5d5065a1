/*
 * Shakes the 2D camera through one ProCamera2DShake component that every instance shares through a
 * static field. The component is found or created on Awake, and again at shake time if it is
 * missing. With looping on, FixedUpdate adds frame time and fires a shake each time the interval
 * is reached. The two Shake overloads differ only in whether duration and strength come from the
 * serialized fields or from the arguments.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

/// <summary>
/// 摄像机震动
/// </summary>
public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// Static, so the first instance to initialise fills it and all later instances reuse it.
    /// Unity's bool check also treats a destroyed component as missing, so it is looked up again.
    /// </summary>
    private static ProCamera2DShake _PRO_CAMERA_2D_SHAKE;

    [Header("循环配置")] [SerializeField] private bool _loop;

    [SerializeField] private float _interval = 2; //多少秒震动一次

    private float _timer = 0;

    [Header("震动配置")] [SerializeField, Tooltip("振动幅度")]
    private Vector2 _skStrength = new Vector2(2, 2);

    [SerializeField, Tooltip("振动时间")]
    private float _skDuration = 0.5f;


    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        if (!_PRO_CAMERA_2D_SHAKE)
        {
            if (FindObjectOfType<ProCamera2DShake>())
            {
                _PRO_CAMERA_2D_SHAKE = FindObjectOfType<ProCamera2DShake>();
            }
            else
            {
                // If the scene has no shake component, one is added to the ProCamera2D instance.
                _PRO_CAMERA_2D_SHAKE = ProCamera2D.Instance.gameObject.AddComponent<ProCamera2DShake>();
            }
        }
    }

    private void FixedUpdate()
    {
        if (_loop)
        {
            if (_timer >= _interval)
            {
                Shake();
                // Resetting to zero drops any overshoot, and the frame that shakes adds no time.
                // With an interval of 2, each shake comes slightly more than 2 seconds after the
                // last.
                _timer = 0;
            }
            else
            {
                _timer += Time.deltaTime;
            }
        }
    }
    

    /// <summary>
    /// 摄像机震动
    /// </summary>
    public virtual void Shake()
    {
        if (!_PRO_CAMERA_2D_SHAKE)
        {
            InitComponent();
        }

        _PRO_CAMERA_2D_SHAKE.Shake(_skDuration, _skStrength, 10, 0.1f, -1);
    }

    /// <summary>
    /// 摄像机震动
    /// </summary>
    public virtual void Shake(float skDuration, Vector2 skStrength)
    {
        if (!_PRO_CAMERA_2D_SHAKE)
        {
            InitComponent();
        }

        _PRO_CAMERA_2D_SHAKE.Shake(skDuration, skStrength, 10, 0.1f, -1);
    }
}
