/*
 * Spawns a copy of _spear at this object's position and rotation every _interval seconds. The
 * count runs in FixedUpdate and pauses while _timeLog.IsLoad() is true.
 */
using UnityEngine;

/// <summary>
/// 长矛生成器：按间隔生成长矛
/// </summary>
public class SpearSpawner : MonoBehaviour
{
    [Header("组件配置")]
    [SerializeField] private GameObject _spear;
    [SerializeField] private SpearSpawnerTimeLog _timeLog;
    [Tooltip("生成间隔时间")]
    [SerializeField] private float _interval = 2f;

    [HideInInspector] public float timer;

    private void FixedUpdate()
    {
        if (_timeLog && _timeLog.IsLoad())
            return;

        timer += Time.deltaTime;
        if (timer >= _interval)
        {
            // The timer resets to 0, so overshoot is dropped. With a 2 s interval and a 0.02 s
            // step, a spear appears every 100 steps.
            timer = 0;
            Instantiate(_spear, transform.position, transform.rotation);
        }
    }
}
