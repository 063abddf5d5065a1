using UnityEngine;

/// <summary>
/// 通用运动脚本
/// </summary>
public class CommonMove : MonoBehaviour
{
    /// <summary>
    /// 物体速度
    /// </summary>
    [Tooltip("速度")] public Vector2 speed;

    private void Start()
    {
        // Requires a Rigidbody2D. Speed is read only once, so later changes have no effect.
        GetComponent<Rigidbody2D>().velocity = speed;
    }


    void Update()
    {
    }
}
