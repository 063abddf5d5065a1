/*
 * Turns a level upside down when a ReverseSignal object is present in the scene. Awake reads that
 * signal first; if it is set, Awake finds the start and escape doors, rotates each reversalsList
 * parent by reverseRotation and each staticList parent by its negation, swaps the two doors'
 * positions and lengthens the escape door's box collider.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 恐怖屋反转功能类
/// </summary>
public class ReverseScene : MonoBehaviour
{
    [Header("反转配置")]
    [SerializeField]
    public bool isReverse;                              // 反转信号接收变量
    [SerializeField]
    private Vector3 reverseRotation;                    // 反转角度
    [SerializeField]
    private float escapeDoorColliderYOffset;             // 终点门碰撞箱偏移量

    private BoxCollider2D escapeCollider2D;             // 终点门碰撞器
    private Transform startDoorTransform;               // 起始门坐标
    private Transform escapeDoorTransform;              // 终止门坐标

    [Space(15)]
    [Header("组件配置")]
    [SerializeField]
    private List<Transform> reversalsList = new List<Transform>();      // 反转部分父物体

    [SerializeField]
    private List<Transform> staticList = new List<Transform>();         // 与背景交互部分父物体


    // Use this for initialization
    void Awake()
    {
        ReceiveReverseSignal();     // 接收是否反转标志
        if (isReverse)              // 如果需要反转，进行反转操作
        {
            InitComponent();
            // InitComponent must run first because the next steps use the door transforms and
            // collider it caches; it throws if either door is missing.
            RotateScene();
            ExchangeDoorPosition();
            SwitchCollider2D();
        }
    }

    /// <summary>
    /// 初始化变量
    /// </summary>
    private void InitComponent()
    {
        // 查找终点门与起点门
        startDoorTransform = FindObjectOfType<StartDoor>().transform;
        escapeDoorTransform = FindObjectOfType<EscapeDoor>().transform;
        escapeCollider2D = escapeDoorTransform.GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// 场景旋转
    /// </summary>
    private void RotateScene()
    {
        // 如果反转容器中数量为0，直接返回
        if (reversalsList.Count <= 0)
            return;

        // 遍历
        foreach (Transform trans in reversalsList)
        {
            // 属性不存在，跳过此属性
            if (trans == null)
                continue;

            // 旋转反转部分
            trans.localRotation = Quaternion.Euler(reverseRotation);    
        }

        // 遍历
        foreach (Transform trans in staticList)
        {
            // 属性不存在，跳过此属性
            if (trans == null)
                continue;

            // 将与背景交互部分还原
            trans.localRotation = Quaternion.Euler(-reverseRotation);
        }
    }

    /// <summary>
    /// 交换门的位置
    /// </summary>
    private void ExchangeDoorPosition()
    {
        // The start position is saved before being overwritten so the escape door can take it.
        Vector3 tempPosition = startDoorTransform.position; // 临时坐标
        startDoorTransform.position = escapeDoorTransform.position; // 调剂初始门位置到终点门位置
        escapeDoorTransform.position = tempPosition;    // 调剂终点门位置到初始门位置
    }

    /// <summary>
    /// 修改碰撞盒位置
    /// </summary>
    private void SwitchCollider2D()
    {
        // Height grows by escapeDoorColliderYOffset and the center moves up by half that, so the
        // bottom edge stays put: size.y 2, offset.y 0 and a Y offset of 1 give size.y 3 and
        // offset.y 0.5, moving the top from 1 to 2.
        escapeCollider2D.size = new Vector2(escapeCollider2D.size.x, escapeCollider2D.size.y + escapeDoorColliderYOffset);    // 修改x,y边长
        escapeCollider2D.offset = new Vector2(escapeCollider2D.offset.x, escapeCollider2D.offset.y + escapeDoorColliderYOffset / 2);    //修改偏移中心
    }
    /// <summary>
    /// 接受信号
    /// </summary>
    private void ReceiveReverseSignal()
    {
        // ReverseSignal keeps its object alive across scene loads, so one created earlier still
        // flags later scenes until it is destroyed.
        if (FindObjectOfType<ReverseSignal>())  // 如果存在反转信号发送物，将反转信号位标记为反转
        {
            isReverse = true;
        }
        else
        {
            isReverse = false;
        }
    }
}
