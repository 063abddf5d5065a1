/*
 * Spawns copies of fogPrefab at this object's position on a randomized timer and sets up how each
 * one moves. Each copy gets independent random x and y scales, a random speed and the shared
 * maxDistance, which its FogMove component uses to drift it along x and destroy it after that
 * distance. Update counts time upward; on each spawn it resets the timer and draws the next wait
 * from [minSpawnTime, maxSpawnTime].
 */
using UnityEngine;

/// <summary>
/// 雾气发生类
/// </summary>
public class FogEffect : MonoBehaviour
{
    [Tooltip("雾气prefab")]
    public GameObject fogPrefab;    //雾气prefab
    [Tooltip("雾气发生的间隔时间")]
    public float minSpawnTime;      //刷新雾气产生所需时间区间
    public float maxSpawnTime;      //刷新雾气产生所需时间区间
    [Tooltip("雾气大小的区间")]
    public float minScale;          //最小雾气大小
    public float maxScale;          //最大雾气大小
    [Tooltip("雾气速度的区间")]
    public float minSpeed;          //最小雾气速度
    public float maxSpeed;          //最大雾气速度
    [Tooltip("雾气移动的最远距离")]
    public float maxDistance;       //最远移动距离

    private float timer;            //雾气生成计时器
    private float nextSpawnTime;    //下一次雾气的生成时间

    // Use this for initialization
    void Start()
    {
        timer = 0;              // 初始化计时器
        // The first fog appears only after the full maxSpawnTime, e.g. after 5 s if the range is 2
        // to 5.
        nextSpawnTime = maxSpawnTime;   // 初始化雾气产生所需时间
    }

    // Update is called once per frame
    void Update()
    {
        // 如果超过了时间，生成雾气
        if (timer >= nextSpawnTime)
        {
            timer = 0;
            GameObject fog = Instantiate(fogPrefab, transform.position, Quaternion.identity);
            Vector3 temp = new Vector3(
                Random.Range(minScale, maxScale),       // 随机生成雾气大小
                Random.Range(minScale, maxScale),
                1);
            fog.transform.localScale = temp;
            FogMove fogMove = fog.GetComponent<FogMove>();
            float speed = Random.Range(minSpeed, maxSpeed); // 生成随机雾气速度
            fogMove.speed = speed;                          // 初始化雾气脚本
            fogMove.maxDistance = maxDistance;
            // 刷新雾气产生所需时间
            nextSpawnTime = Random.Range(minSpawnTime, maxSpawnTime);
        }
        // 计时器增长
        timer += Time.deltaTime;
    }
}
