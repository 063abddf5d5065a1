using UnityEngine;

/// <summary>
/// 雾气移动类
/// </summary>
public class FogMove : MonoBehaviour {
    [HideInInspector]
    public float speed;                 // 雾气移动速度
    [HideInInspector]
    public float maxDistance;           // 雾气最远移动距离

    private Vector3 spawnPosition;      // 雾气初始坐标

    // Use this for initialization
    void Start () {
        spawnPosition = transform.position; // 初始化初始坐标
	}

    // Update is called once per frame
    void Update()
    {
        // 雾气移动
        transform.Translate(speed * Time.deltaTime, 0, 0);
        Vector3 temp = transform.position;
        // Only world x travel counts, so with negative speed and positive maxDistance fog is never
        // destroyed.
        float tempDistance = temp.x - spawnPosition.x;
        // 如果超过最大距离，删除雾气
        if (tempDistance >= maxDistance)
        {
            Destroy(this.gameObject);
        }
    }
}
