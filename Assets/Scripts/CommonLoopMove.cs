/*
 * Moves the object back and forth along world x or y around its starting position, following a
 * sine of elapsed time.
 */
using UnityEngine;

public class CommonLoopMove : MonoBehaviour
{
    enum Direction
    {
        HOR,
        VER,
    }

    [SerializeField, Tooltip("运动方向")] private Direction _direction;
    //目标：物体来回运动

    Vector3 pos;
    [SerializeField, Tooltip("移动范围")] private float _distance = 8;
    [SerializeField, Tooltip("移动速度")] private float _speed = 1;


    // Use this for initialization
    void Start()
    {
        // The origin is captured once, and Update overwrites the position every frame.
        pos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 direction = Vector3.zero;
        switch (_direction)
        {
            case Direction.HOR:
                direction = Vector3.right;
                break;
            case Direction.VER:
                direction = Vector3.up;
                break;
        }

        // The offset runs from -_distance to +_distance. With speed 1, a full cycle takes 2π
        // seconds, and at Time.time π/2 the object sits 8 units along the axis.
        transform.position = pos + direction * Mathf.Sin(Time.time * _speed) * _distance;
    }
}
