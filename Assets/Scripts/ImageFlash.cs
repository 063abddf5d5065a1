/*
 * Animates a UI Image in one of two ways, chosen by openScale each time the object is enabled.
 * Without scaling it runs an endless chain of coroutines: Appear fades alpha up over _switchTime,
 * AppearTimer holds for _showTime, Disappear fades down, DisappearTimer holds for _hideTime, and
 * Appear starts again. With scaling, ShowBigSprite first shows an enlarged image at _bigPosition,
 * ScaleSprite shrinks it back to the pose captured in Awake, and then the same fade chain follows.
 * Each step starts the next, so StopAllCoroutines halts the whole chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageFlash : MonoBehaviour
{
    [Header("组件配置")]
    [SerializeField]
    private Image _sprite;

    [Space(15)]
    [Header("缩放配置")]
    [SerializeField]
    private bool openScale;
    /// <summary>
    /// 所需伸缩的倍数
    /// </summary>
    [SerializeField]
    private float _scale;
    /// <summary>
    /// 变大又恢复的时间
    /// </summary>
    [SerializeField]
    private float _scaleTime;
    /// <summary>
    /// 显示变大的图片需要的时间
    /// </summary>
    [SerializeField]
    private float _bigShowTime;
    /// <summary>
    /// 放大图片保持的时间
    /// </summary>
    [SerializeField]
    private float _bigStayTime;
    /// <summary>
    /// 修改图片物品的初始位置
    /// </summary>
    [SerializeField]
    private Vector3 _bigPosition;


    [Space(15)]
    [Header("闪烁配置")]
    /// <summary>
    /// 完整显示的时间
    /// </summary>
    [SerializeField]
    private float _showTime;
    /// <summary>
    /// 完全消失的时间
    /// </summary>
    [SerializeField]
    private float _hideTime;
    /// <summary>
    /// 消失或现在需要的时间
    /// </summary>
    [SerializeField]
    private float _switchTime;
    /// <summary>
    /// 是否在变换
    /// </summary>
    private bool isChanging;

    /// <summary>
    /// These are captured in Awake, before OnEnable starts the scale animation, so ScaleSprite
    /// returns to the pose the object had when it was created.
    /// </summary>
    private Vector3 initPosition;
    private Vector3 initScale;
    void Awake()
    {
        InitComponent();
        InitTransform();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        if(openScale)
        {
            // OnEnable runs on every activation, so re-enabling the object replays the whole
            // sequence from the start.
            StartCoroutine(ShowBigSprite());
        }
        else
        {
            StartCoroutine(Appear());
        }

    }
    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitComponent()
    {

    }
    /// <summary>
    /// 初始化物体的初始位置
    /// </summary>
    private void InitTransform()
    {
        initPosition = transform.position;
        initScale = transform.localScale;
    }
    /// <summary>
    /// 重新执行一次数字闪动（如果闪动）
    /// </summary>
    public void Restart()
    {
        StopAllCoroutines();
        // With openScale set, Restart only stops the running coroutines and starts none, which
        // leaves the image as it was at that moment.
        if(!openScale)
        {
            StartCoroutine(Appear());
        }
    }

    private IEnumerator Disappear()
    {
        //防止交冲突
        if (_sprite.color.a != 1)
        {
            // The fade starts from full alpha, so an interrupted Appear cannot leave it beginning
            // partway.
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1);
        }
        isChanging = true;
        float time = _switchTime;
        // This is alpha per second: a _switchTime of 0.5 gives 2, reaching 0 after half a second.
        float deltaAlpha = 1 / _switchTime;

        while (true)
        {
            time -= Time.deltaTime;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,
                                        _sprite.color.a - deltaAlpha * Time.deltaTime);

            yield return null;
            // The time check follows the yield, so the last frame can overshoot; the alpha is
            // snapped to its end value below.
            if (time <= 0)
                break;
        }

        if(_sprite.color.a != 0)
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,0);


        // It is started from inside this coroutine, so it becomes the next link in the cycle and
        // is stopped along with it.
        StartCoroutine(DisappearTimer());
    }
    private IEnumerator Appear()
    {
        //防止出现冲突
        if (_sprite.color.a != 0)
        {
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);
        }
        isChanging = true;
        float time = _switchTime;
        // This mirrors Disappear: it starts at 0, rises at 1 / _switchTime per second, and is
        // snapped to 1 at the end.
        float deltaAlpha = 1 / _switchTime;

        while (true)
        {
            time -= Time.deltaTime;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,
                                        _sprite.color.a + deltaAlpha * Time.deltaTime);
            yield return null;
            if (time <= 0)
                break;
        }

        if (_sprite.color.a != 1)
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1);

        StartCoroutine(AppearTimer());
    }
    private IEnumerator AppearTimer()
    {
        float time = _showTime;
        while (true)
        {
            time -= Time.deltaTime;
            yield return null;
            if (time <= 0)
                break;
        }
        isChanging = false;
        // The chain turns around here: after the hold the image fades out, and DisappearTimer then
        // leads back to Appear.
        StartCoroutine(Disappear());
    }
    private IEnumerator DisappearTimer()
    {
        float time = _hideTime;
        while (true)
        {
            time -= Time.deltaTime;
            yield return null;
            if (time <= 0)
                break;
        }
        isChanging = false;
        StartCoroutine(Appear());
    }
    private IEnumerator ShowBigSprite()
    {
        float time = _bigShowTime;
        // _bigPosition is applied as a world position, matching initPosition, which was also read
        // from transform.position.
        transform.position = _bigPosition;
        transform.localScale = initScale * _scale;
        _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);
        Debug.Log("ShowBigSprite");
        // There is a fixed half-second pause at alpha 0 before the fade-in.
        yield return new WaitForSeconds(0.5f);
        while (time > 0)
        {
            // The fade is linear from 0 toward 1: halfway through _bigShowTime the alpha is 0.5.
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,
                                (_bigShowTime - time) / _bigShowTime);
            time -= Time.deltaTime;
            yield return null;
        }
        yield return new WaitForSeconds(_bigStayTime);
        StartCoroutine(ScaleSprite());
    }
    private IEnumerator ScaleSprite()
    {
        float time = _scaleTime;
        // The steps are computed once per second, so position and scale move linearly. With _scale
        // 2 and _scaleTime 0.5, the scale shrinks by twice initScale per second.
        var positionStep = (transform.position - initPosition) / time;
        var scaleStep = (transform.localScale - initScale) / time;
        // The loop can overshoot by one frame's step, and nothing snaps the object back to
        // initPosition or initScale.
        while(time > 0)
        {
            transform.position -= positionStep * Time.deltaTime;
            transform.localScale -= scaleStep * Time.deltaTime;
            time -= Time.deltaTime;
            yield return null;
        }
        // Disappear first sets alpha to 1, and then the regular fade chain takes over.
        StartCoroutine(Disappear());
    }
}
