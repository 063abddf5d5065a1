/*
 * Keeps a detector aligned with its spike and reports corpses that leave it, so the spike drops
 * their joints.
 */
using UnityEngine;

// 铁钉检测范围 - 当有刚体物体离开检测范围时删除与该物体的约束关系
public class SpikeRangeDetect : MonoBehaviour
{
    // 记录检测器所匹配的尖刺
    [Tooltip("尖刺")] [SerializeField] 
    GroundSpike _groundSpike;

    // 与铁钉之间的偏移
    [Tooltip("位置偏移")] [SerializeField] 
    private Vector3 _posOffset;
    
    private void Update()
    {
        // 检测对象初始化
        if (!_groundSpike)
        {
            // Falls back to the parent's GroundSpike when none is assigned in the inspector.
            _groundSpike = transform.parent.GetComponent<GroundSpike>();
        }
        
        // 检测是不是与指定尖刺重叠
        if (_groundSpike.transform != transform.parent)
        {
            transform.position = _groundSpike.transform.position + _posOffset;
            transform.rotation = _groundSpike.transform.rotation;
        }
    }
    
    
    // 检测是否与尸体碰撞
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Corpse"))
        {
            _groundSpike.BodyFalls(other.gameObject);
        }
    }
}
