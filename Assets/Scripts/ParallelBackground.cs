/*
 * Moves background objects by a fraction of the camera's displacement from its starting point,
 * giving a parallax effect. Each instance registers in a shared static list on Awake, pruning
 * entries whose objects were destroyed. The static Move, called with the camera position, forwards
 * it to every registered instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallelBackground : MonoBehaviour
{
    public static List<ParallelBackground> PARALLEL_BG_LIST = new List<ParallelBackground>();

    /// <summary>
    /// 移动背景
    /// </summary>
    /// <param name="cameraPos"></param>
    public static void Move(Vector2 cameraPos)
    {
        for (int i = 0; i < PARALLEL_BG_LIST.Count; i++)
        {
            PARALLEL_BG_LIST[i].MoveBG(cameraPos);
        }
    }

    //////////////////////////////
    /// 移动的背景

    [Header("移动的背景")]

    [SerializeField]
    private GameObject _background;
    // 背景的初始位置
    private Vector2 _bgOriginPos;
    // 摄像机的初始位置
    private Vector2 _camOriginPos;

    //////////////////////////////
    /// 背景偏移系数

    [Header("背景偏移系数")]

    [SerializeField]
    private Vector2 _offsetCoefficient = new Vector2(0.2f, 0.2f);

    void Awake() { Init(); }

    private void Init()
    {
        InitInstance();
        InitVariable();
    }

    private void InitInstance()
    {
        // Destroyed Unity objects test false, so stale entries, for example from an unloaded
        // scene, are removed before adding. Walking backwards keeps the indices valid while
        // removing.
        ClearEmptyStatic();
        if(!PARALLEL_BG_LIST.Contains(this))
        {
            PARALLEL_BG_LIST.Add(this);
        }
    }

    private void InitVariable()
    {
        if(_background)
        {
            _bgOriginPos = _background.transform.position;
        }

        // Uses the first Camera found; its position at Awake is the origin for all later offsets.
        _camOriginPos = FindObjectOfType<Camera>().transform.position;
    }

    /// <summary>
    /// 清除空静态
    /// </summary>
    private void ClearEmptyStatic()
    {
        for (int i = PARALLEL_BG_LIST.Count - 1; i >= 0; i--)
        {
            if(!PARALLEL_BG_LIST[i])
            {
                PARALLEL_BG_LIST.RemoveAt(i);
            }
        }
    }

    private void MoveBG(Vector2 cameraPos)
    {
        Vector2 camOffest = cameraPos - _camOriginPos;

        // For example, a camera moved (10, 5) from its origin with coefficient (0.2, 0.2) puts the
        // background at its origin plus (2, 1).
        Vector2 pos = new Vector2(camOffest.x * _offsetCoefficient.x, camOffest.y * _offsetCoefficient.y);

        if (_background) { _background.transform.position = _bgOriginPos + pos; }
    }
}
