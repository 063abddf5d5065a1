/*
 * Leaves a trail of sprite nodes behind the player, one trail per StartNewPath call. Init runs
 * first, then StartNewPath moves the prefab index from -1 to 0 and makes a parent object for the
 * new trail. Update then drops a node whenever the player has moved _nodeGenerateDistance from the
 * last one. Prefabs are used in turn and wrap around, older trails fade to _alpha, and turning off
 * Prisoner.IsShowMovingPath destroys all trails.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrisonerMovingPath
{
    /// <summary>
    /// 路径点Sprite的prefab
    /// </summary>
    [SerializeField, Tooltip("路径点Sprite的prefab")]
    private GameObject[] _pathNode;
    /// <summary>
    /// Holds one node list per prefab, indexed the same way as _pathNode.
    /// </summary>
    private List<GameObject>[] paths;
    private List<GameObject> pathParents;//所有父物体
    private GameObject _player;
    private GameObject _parent;//父对象
    int parentIndex;

    /// <summary>
    /// 路径点产生的距离间隔
    /// </summary>
    [SerializeField, Tooltip("路径点产生的距离间隔")]
    private float _nodeGenerateDistance = 0.5f; 
    [SerializeField, Tooltip("旧路径点的透明度")]
    private float _alpha = 0.25f;

    private int _currentCount = -1;

    public List<GameObject> GetPathParents()
    {
        return pathParents;
    }

    public void Init(GameObject player)
    {
        paths = new List<GameObject>[_pathNode.Length];
        pathParents = new List<GameObject>();
        parentIndex = -1;
        for (int i = 0; i < _pathNode.Length; i++)
        {
            paths[i] = new List<GameObject>();
        }
        _player = player;
    }
    
    /// <summary>
    /// 绘制一个新的路径点Clone
    /// </summary>
    public void StartNewPath()
    {
        _currentCount++;
        parentIndex++;
        // An existing object with the same name is reused rather than making a second one.
        _parent = GameObject.Find("MovingPathNodes" + parentIndex);
        if(!_parent)
        {
            _parent = new GameObject("MovingPathNodes" + parentIndex);
        }
        pathParents.Add(_parent);
        updateOldTransparence();
        // The prefab index wraps, so with three prefabs the fourth trail uses the first prefab
        // again and adds to that prefab's list.
        if (_currentCount >= paths.Length)
        {
            _currentCount = 0;
        }
    }

    /// <summary>
    /// 清空所有路径
    /// </summary>
    public void ClearAllPath()
    {
        //遍历所有父物体
        if(pathParents == null || pathParents.Count == 0)
        {
            return;
        }
        for(int i=0;i<pathParents.Count;i++)
        { 
            // Destroying a parent also destroys its nodes, so the lists below only need clearing.
            GameObject.Destroy(pathParents[i]);
        }
        pathParents.Clear();
        foreach(List<GameObject> path in paths)
        {
            path.Clear();
        }
    }

    //每次新增线路时，降低前一条线路的透明度
    private void updateOldTransparence()
    {
        // Only the trail just before the newest one is faded, so each trail fades once, when the
        // next one starts.
        if (pathParents.Count >= 2)
        {
            GameObject preParent = pathParents[pathParents.Count - 2];
            foreach (Transform child in preParent.transform)
            {
                SpriteRenderer s = child.GetComponent<SpriteRenderer>();
                Color color = s.color;
                color.a = _alpha;
                s.color = color;
            }
        }
    }

    /// <summary>
    /// 根据角色的移动情况，不定时的产生新路径点
    /// </summary>
    public void Update()
    {
        if (paths.Length > 0 && Prisoner.IsShowMovingPath)
        {
            int preCount = paths[_currentCount].Count;
            // A node is placed when the list is empty or when the last node is at least
            // _nodeGenerateDistance away; with 0.5, that is one node per half unit moved.
            if (preCount <= 0 || (paths[_currentCount][preCount - 1].transform.position - _player.transform.position).magnitude >= _nodeGenerateDistance )
            {
                GameObject gameObject = Object.Instantiate(_pathNode[_currentCount]);
                gameObject.transform.position = _player.transform.position;
                paths[_currentCount].Add(gameObject);
                if (!_parent)
                {
                    //如果父对象没有被创建
                    StartNewPath();
                }
                gameObject.transform.parent = _parent.transform;
            }
        }
        else if(!Prisoner.IsShowMovingPath)
        {
            ClearAllPath();
        }
    }
}
