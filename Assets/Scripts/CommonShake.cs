/*
 * Jitters the object's local position randomly around its starting point at a fixed rate.
 */
using UnityEngine;

/// <summary>
/// 通用震动脚本（小范围左右震动）
/// </summary>
public class CommonShake : MonoBehaviour
{
    [SerializeField, Tooltip("震动速度(times/s)")]
    private float _speed;

    [SerializeField, Tooltip("震动幅度")] private float _shakeAmplitude;
    private Vector3 _basePos;
    private float timer;


    private void Awake()
    {
        _basePos = transform.localPosition;
        timer = 0;
    }


    private void Update()
    {
        // With speed 20, a new offset is picked every 0.05 s. A speed of zero gives infinity, so
        // the position never changes.
        if (timer >= 1 / _speed)
        {
            Vector3 newPos = _basePos;
            // Each axis gets its own offset within ±amplitude, and z keeps its base value.
            newPos.x = _basePos.x + Random.Range(-_shakeAmplitude, _shakeAmplitude);
            newPos.y = _basePos.y + Random.Range(-_shakeAmplitude, _shakeAmplitude);

            transform.localPosition = newPos;

            timer = 0;
        }

        timer += Time.deltaTime;
    }
}
