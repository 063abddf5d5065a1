/*
 * Makes a UI image blink by swapping sprites. The open sprite stays for a random interval between
 * the configured minimum and maximum. Then the closed sprite shows for _blinkDuration, then the
 * open sprite returns with a newly rolled interval. Timing advances in FixedUpdate, so it follows
 * the fixed step.
 */
using UnityEngine;
using UnityEngine.UI;

public class TmpCoverBlink : MonoBehaviour
{
    [Header("眨眼配置")]
    [Tooltip("睁眼状态的图片")]
    [SerializeField] private Sprite _onSprite;
    [Tooltip("闭眼状态的图片")]
    [SerializeField] private Sprite _offSprite;
    [Tooltip("最短眨眼间隔")]
    [SerializeField] private float _minBlinkInterval = 3f;
    [Tooltip("最长眨眼间隔")]
    [SerializeField] private float _maxBlinkInterval = 7f;
    [Tooltip("眨眼时间")]
    [SerializeField] private float _blinkDuration = 0.2f;
    [Tooltip("最小眨眼次数")]
    [SerializeField] private int _minBlinkTime = 1;
    [Tooltip("最大眨眼次数")]
    [SerializeField] private int _maxBlinkTime = 2;

    [Header("组件配置")]
    [SerializeField] private Image _image;

    private float _blinkTimer;
    /// <summary>
    /// The -1 value is replaced in Awake when ResetBlink rolls the first interval.
    /// </summary>
    private float _curBlinkInterval = -1;

    private void Awake()
    {
        Init();
    }

    //初始化
    private void Init()
    {
        InitBlink();
    }

    //初始化眼球
    private void InitBlink()
    {
        ResetBlink();
    }

    private void FixedUpdate()
    {
        BlinkUpdate();
    }

    //眨眼更新
    private void BlinkUpdate()
    {
        // If the image shows neither configured sprite, only the timer grows.
        if (_image.sprite == _onSprite)
        {
            // Counted from the last reopening. With an interval of 4.3 s and a fixed step of 0.02
            // s, the eye closes after about 215 steps.
            if (_blinkTimer >= _curBlinkInterval)
            {
                _blinkTimer = 0;
                _image.sprite = _offSprite;
                return;
            }
        }
        else if (_image.sprite == _offSprite)
        {
            if (_blinkTimer >= _blinkDuration)
            {
                // Reopens and rolls a new interval, so the gaps between blinks vary.
                ResetBlink();
                _blinkTimer = 0;
                return;
            }
        }

        _blinkTimer += Time.deltaTime;
    }

    //重置眨眼
    private void ResetBlink()
    {
        _image.sprite = _onSprite;
        _curBlinkInterval = Random.Range(_minBlinkInterval, _maxBlinkInterval);
    }

}
