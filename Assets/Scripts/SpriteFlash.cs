/*
 * Loops a sprite's alpha between opaque and transparent using coroutines that start each other in
 * turn. Appear fades in over `_switchTime` and AppearTimer holds for `_showTime`. Disappear then
 * fades out, and DisappearTimer holds for `_hideTime` before Appear runs again, so the cycle does
 * not end while the object is active. With `openScale` set, an intro runs first. The sprite jumps
 * to `_bigPosition`, scaled by `_scale`, and fades in. It then waits, and shrinks and moves back
 * to the transform captured in Awake. After that it joins the loop at Disappear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteFlash : MonoBehaviour
{
    [SerializeField, Header("缩放配置")]
    private bool openScale;
    [SerializeField]
    private float _scale;
    [SerializeField]
    private float _scaleTime;
    [SerializeField]
    private float _bigShowTime;
    [SerializeField]
    private float _bigStayTime;
    [SerializeField]
    private Vector3 _bigPosition;

    [SerializeField, Space(15), Header("闪烁配置")]
    private float _showTime;
    [SerializeField]
    private float _hideTime;
    [SerializeField]
    private float _switchTime;

    private SpriteRenderer _sprite;
    private bool isChanging = false;
    private Vector3 initPosition;
    private Vector3 initScale;

    #region Unity methods

    void Awake()
    {
        InitComponent();
        // Must run before ShowBigSprite moves the object, because ScaleSprite returns to the
        // position and scale captured here.
        InitTransform();
        if (openScale)
            StartCoroutine(ShowBigSprite());
        else
            StartCoroutine(Appear());
    }

    // Update is called once per frame
    void Update()
    {
    }

    #endregion

    #region Function methods

    private void InitComponent()
    {
        _sprite = gameObject.GetComponent<SpriteRenderer>();
    }

    private void InitTransform()
    {
        initPosition = transform.position;
        initScale = transform.localScale;
    }
    
    IEnumerator Disappear()
    {
        if (_sprite.color.a != 1)
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1);

        isChanging = true;

        var time = _switchTime;
        // Alpha change per second. For example, a `_switchTime` of 0.5 gives 2 per second, so each
        // frame subtracts 2 × deltaTime.
        var deltaAlpha = 1 / _switchTime;
        // A do-while loop, so at least one frame passes even when `_switchTime` is zero or
        // negative.
        do
        {
            time -= Time.deltaTime;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,
                _sprite.color.a - deltaAlpha * Time.deltaTime);
            yield return null;
        } while (time > 0);

        // Snaps to exactly 0. Frame-sized steps rarely land on 0, and the last step can overshoot
        // below it.
        if (_sprite.color.a != 0)
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);

        StartCoroutine(DisappearTimer());
    }

    IEnumerator Appear()
    {
        // Appear always restarts from zero alpha. In non-scale mode, the first call from Awake
        // therefore hides the sprite at once.
        if (_sprite.color.a != 0)
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);
        isChanging = true;

        var time = _switchTime;
        var deltaAlpha = 1 / _switchTime;
        do
        {
            time -= Time.deltaTime;
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,
                _sprite.color.a + deltaAlpha * Time.deltaTime);
            yield return null;
        } while (time > 0);

        if (_sprite.color.a != 1)
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 1);
        StartCoroutine(AppearTimer());
    }

    IEnumerator AppearTimer()
    {
        var time = _showTime;
        do
        {
            time -= Time.deltaTime;
            yield return null;
        } while (time > 0);

        isChanging = false;
        StartCoroutine(Disappear());
    }

    IEnumerator DisappearTimer()
    {
        var time = _hideTime;
        do
        {
            time -= Time.deltaTime;
            yield return null;
        } while (time > 0);

        isChanging = false;
        StartCoroutine(Appear());
    }
    
    IEnumerator ShowBigSprite()
    {
        var time = _bigShowTime;

        transform.position = _bigPosition;
        transform.localScale = transform.localScale * _scale;
        _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, 0);
        
        // The scaled sprite stays invisible for half a second before fading in.
        yield return new WaitForSeconds(0.5f);
        
        while (time > 0)
        {
            // Alpha is elapsed time divided by `_bigShowTime`. For example, with 2 s total and 1.5
            // s left it is 0.25. Alpha is set before `time` drops, so the loop ends just short of
            // 1. Disappear later forces it to 1.
            _sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b,
                (_bigShowTime - time) / _bigShowTime);
            time -= Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(_bigStayTime);
        StartCoroutine(ScaleSprite());
    }

    IEnumerator ScaleSprite()
    {
        var time = _scaleTime;
        
        // Steps are computed once from the current offset, so the transform travels the whole
        // offset over `_scaleTime`. For example, a scale of 3 against an initial 1 over 2 s
        // shrinks by 1 per second. The final frame is not clamped.
        var positionStep = (transform.position - initPosition) / time;
        var scaleStep = (transform.localScale - initScale) / time;

        while (time > 0)
        {
            transform.position -= positionStep * Time.deltaTime;
            transform.localScale -= scaleStep * Time.deltaTime;
            time -= Time.deltaTime;
            yield return null;
        }
        
        StartCoroutine(Disappear());
    }
    #endregion
}
