/*
 * Makes a light image and its "BG_Light_Circle" child pulse. Reset picks a random square target
 * size and a random duration, and each FixedUpdate eases both rects toward that size until the
 * duration ends and a new target is picked.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuLight : MonoBehaviour
{
    [Header("闪烁配置")]
    [Tooltip("最大大小")]
    [SerializeField]
    private float _minSize;
    [Tooltip("最小大小")]
    [SerializeField]
    private float _maxSize;
    [Tooltip("最短闪烁间隔")]
    [SerializeField]
    private float _minBlinkTime;
    [Tooltip("最长闪烁间隔")]
    [SerializeField]
    private float _maxBlinkTime;


    private Vector2 _targetSize;
    private float _curBlinkTime;

    private RectTransform _lightRect;
    private RectTransform _circleRect;
    private float _timer;

    private void Awake()
    {
        Init();
    }
    private void Init()
    {
        _lightRect = GetComponent<RectTransform>();
        _circleRect = transform.Find("BG_Light_Circle").GetComponent<RectTransform>();
        Reset();
    }

    private void FixedUpdate()
    {
        if (_timer >= _curBlinkTime)
            Reset();
        else
        {
            Vector2 currentSzie = _lightRect.sizeDelta;
            // The step is the frame time over the time left; 0.02 of 0.5 seconds moves 4% of the
            // gap. On the last step the fraction reaches 1 or more and Lerp clamps it, landing
            // exactly on the target.
            Vector2 newSize = Vector2.Lerp(currentSzie, _targetSize, Time.deltaTime / (_curBlinkTime - _timer));
            _lightRect.sizeDelta = newSize;
            _circleRect.sizeDelta = newSize;
            _timer += Time.deltaTime;
        }
    }
    private void Reset()
    {
        _timer = 0.0f;
        float _newSize = UnityEngine.Random.Range(_minSize, _maxSize);
        _targetSize = new Vector2(_newSize, _newSize);
        _curBlinkTime = UnityEngine.Random.Range(_minBlinkTime, _maxBlinkTime);

    }
}
