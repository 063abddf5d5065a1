/*
 * Jitters a light around its starting position while _canShake is set. On each tick of
 * 1/_shakeFrequency seconds it either pushes the light outward by a random step or, if the light
 * is already displaced, snaps it back, so the displaced and home positions alternate.
 */
using UnityEngine;
/// <summary>
/// 灯光晃动类
/// </summary>
public class LightShake : MonoBehaviour {
    [Tooltip("晃动的灯光")]
    [SerializeField]
    private GameObject _lightObject;        //晃动的灯光
    [Tooltip("晃动幅度(每秒偏移距离)")]
    [SerializeField]    
    private float _shakeRange;              // 晃动幅度
    [Tooltip("晃动频率(每秒晃多少次)")]
    [SerializeField]
    private float _shakeFrequency;          // 晃动频率
    [Tooltip("是否允许晃动")]
    [SerializeField]
    private bool _canShake;                 // 是否允许晃动

    Vector3 _originPos;                     //初始位置
    float _timer;                           //计时器
    // Use this for initialization
    void Start () {
        _originPos = _lightObject.transform.position;   //设置初始
	}
	
	// Update is called once per frame
	void Update () {
        if (_canShake)
            Shake();
	}
    /// <summary>
    /// 灯光晃动功能实现
    /// </summary>
    private void Shake()
    {
        _timer += Time.deltaTime;
        // 达到时间，晃动
        if (_timer >= 1f / _shakeFrequency)
        {
            _timer = 0;
            // 处于原位，向外晃动
            if (_lightObject.transform.position == _originPos)
            {
                // The integer overload returns -1, 0 or 1; if both are 0 the light stays home and
                // the next tick tries again.
                float i = Random.Range(-1, 2);
                float j = Random.Range(-1, 2);
                Vector3 offest = new Vector3(i, j, 0);
                // 更新位置
                _lightObject.transform.position += offest * _shakeRange * Time.deltaTime;
            }
            // 处于偏斜位置，回到原位置
            else
            {
                _lightObject.transform.position = _originPos;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {

    }
    void OnTriggerExit2D(Collider2D other)
    {
        
    }
    
}
