/*
 * Moves the cart along world x at a speed based on how much the hinge joint angle changed since
 * the previous physics step. Each FixedUpdate first recomputes that speed and then moves the
 * transform by it.
 */
using UnityEngine;

/// <summary>
/// 矿车脚本
/// </summary>
public class Minecar : MonoBehaviour
{
    [SerializeField] private HingeJoint2D _hingeJoint2D;
    [SerializeField] private float _angleCoefficient = 0.1f; //角度系数

    /// <summary>
    /// 记录先前的角度
    /// </summary>
    private float _preAngle;

    /// <summary>
    /// 矿车速度
    /// </summary>
    private float _speed;


    private void Awake()
    {
        Init();
    }

    private void Init()
    {
    }


    private void FixedUpdate()
    {
        SpeedFixUpdate();
        MoveFixUpdate();
    }


    /// <summary>
    /// 速度固定更新
    /// </summary>
    private void SpeedFixUpdate()
    {
        float angle = _hingeJoint2D.jointAngle;

        // Exact comparison, so any tiny change in angle produces some speed.
        if (!angle.Equals(_preAngle))
        {
            //相减的绝对值乘上角度系数
            float speedCoefficient = Mathf.Abs(angle - _preAngle);
            // For example, an angle change from 10 to 14 with coefficient 0.1 gives speed 0.4. The
            // absolute value means a swing in either direction moves the cart toward +x.
            _speed = speedCoefficient * _angleCoefficient;
        }
        else
        {
            _speed = 0;
        }

        // Because this starts at zero, the first step treats the whole initial angle as change.
        _preAngle = angle;
    }

    /// <summary>
    /// 矿车移动固定更新
    /// </summary>
    private void MoveFixUpdate()
    {
        //移动矿车
        Vector2 curPos = transform.position;
        curPos.x += _speed * Time.deltaTime;
        transform.position = curPos;
    }
}
