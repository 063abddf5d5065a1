/*
 * Holds a SpringJoint2D at its starting distance and stretches a sprite between two points. Every
 * frame, the joint's distance is reset if anything changed it. The sprite's y scale is set to the
 * current top-to-bottom gap over that rest distance, and the sprite is placed at the bottom point.
 */
using UnityEngine;

/// <summary>
/// 跳跳床
/// </summary>
public class Spring : MonoBehaviour
{
    [SerializeField]
    private Transform   _topTransform;
    [SerializeField]
    private Transform   _bottomTransform;
    [SerializeField]
    private SpriteRenderer _springSpriteRenderer;

    private float _distance;
    /// <summary>
    /// 组件
    /// </summary>
    private SpringJoint2D _springJoint2D;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        _springJoint2D = _bottomTransform.GetComponent<SpringJoint2D>();
        _distance = _springJoint2D.distance;
    }

    private void Update()
    {
        SpringUpdate();
    }

    /// <summary>
    /// 跳跳床动态效果（拉伸等）
    /// </summary>
    private void SpringUpdate()
    {
        //禁止跳跳床自动调整长度
        if(_springJoint2D.distance != _distance)
        {
            _springJoint2D.autoConfigureDistance = false;
            _springJoint2D.distance = _distance;
        }

        Vector2 topPos = _topTransform.position;
        Vector2 bottomPos = _bottomTransform.position;
        //拉伸图片
        float distance = Vector2.Distance(topPos, bottomPos);
        Vector3 localScale = _springSpriteRenderer.transform.localScale;
        // For example, a rest distance of 2 and a current gap of 3 give a y scale of 1.5.
        localScale.y = distance / _distance;
        _springSpriteRenderer.transform.localScale = localScale;
        _springSpriteRenderer.transform.position = _bottomTransform.position;
    }
}
