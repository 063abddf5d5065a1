/*
 * Fades the alpha of a UI Image toward 1 or 0 at a configured rate, driven by a small state
 * machine. FadeIn and FadeOut only set the state. Update then steps the alpha each frame until it
 * reaches the bound, raises onFadeEnd and returns to NONE. The Image on the same object is fetched
 * in Awake, so it must exist before any fade runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageFade : MonoBehaviour {

    private enum FadeState
    {
        NONE,
        FADE_IN,
        FADE_OUT
    }

    public delegate void VoidDelegate();
    public event VoidDelegate onFadeEnd;

    [Header("淡入淡出效果配置")]
    [SerializeField] private float _fadeInTime = 0.5f;
    [SerializeField] private float _fadeOutTime = 0.5f;

    private Image _image;
    private FadeState _fadeState;

    private void Awake()
    {
        Init();
    }

    //初始化
    private void Init()
    {
        InitComponent();
    }

    //初始化组件
    private void InitComponent()
    {
        _image = GetComponent<Image>();
    }

    private void Update()
    {
        switch (_fadeState)
        {
            case FadeState.FADE_IN:
                FadeInUpdate();
                break;
            case FadeState.FADE_OUT:
                FadeOutUpdate();
                break;
        }
    }

    /*淡入*/
    private void FadeInUpdate()
    {
        float alpha = _image.color.a;
        // The bound is tested before stepping, so onFadeEnd fires one frame after the alpha
        // reaches it. Starting a fade-in at alpha 1 ends on the first frame without changing
        // anything. Handlers run before the state returns to NONE.
        if (alpha >= 1f)
        {
            if (onFadeEnd != null)
            {
                onFadeEnd();
            }
            SwitchState(FadeState.NONE);
            return;
        }

        // The rate is 1 / _fadeInTime per second. With 0.5 s at 60 fps, each frame adds about
        // 0.033, so a fade from 0 takes about 30 frames. The last step can overshoot past 1.
        alpha += (1f / _fadeInTime) * Time.deltaTime;
        SetAlpha(alpha);
    }

    /*淡出*/
    private void FadeOutUpdate()
    {
        float alpha = _image.color.a;
        if (alpha <= 0f)
        {
            if (onFadeEnd != null)
            {
                onFadeEnd();
            }
            SwitchState(FadeState.NONE);
            return;
        }

        alpha -= (1f / _fadeOutTime) * Time.deltaTime;
        SetAlpha(alpha);
    }

    //变换状态
    private void SwitchState(FadeState state)
    {
        // Calling FadeIn during a fade-out reverses direction from the current alpha instead of
        // restarting from a bound.
        if (_fadeState == state)
        {
            return;
        }
        _fadeState = state;
    }

    //淡入
    public void FadeIn()
    {
        SwitchState(FadeState.FADE_IN);
    }

    //淡出
    public void FadeOut()
    {
        SwitchState(FadeState.FADE_OUT);
    }

    private void SetAlpha(float alpha)
    {
        Color tempColor = _image.color;
        tempColor.a = alpha;
        _image.color = tempColor;
    }
}
