/*
 * Plays the opening animation in the saved language, lets the player skip it, and loads the
 * prologue scene. Start sets the animator's English flag and enables it. While a skip input is
 * held, a progress bar fills each frame, and once it is full SkipOp plays the skip animation.
 * _hasEnterGame is a latch shared by SkipUpdate, SkipOp and EnterGame: once it is set, each of
 * them returns early, so the skip animation plays at most once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using InControl;
using UnityEngine.UI;

/// <summary>
/// 起始影片控制腳本。
/// 用于起始影片播放完成切换场景、跳过功能、封面点击跳过功能。
/// 
/// 机制说明：
/// 开始时，Start方法会根据语言设置动画参数并启用动画播放器。
/// 另外，这里提供了两种手动跳过方式：
/// 1. 玩家按下封面上的游戏按钮；
/// 2. 为了方便调试，玩家可以按住Recall键或扳机、肩键。
/// 
/// 按住时进度条会逐渐填满，填满后播放跳过动画；松手则进度条归零。
/// </summary>
public class OpenningAnim : MonoBehaviour
{
    [Header("组件配置")]
    [SerializeField] Animator _opAnimator;
    [SerializeField] Animator _skipAnimator;

    [SerializeField] Image _skipProgress;

    [Header("序章配置")]
    [SerializeField] string _prologueSceneName = "Prologue";

    [SerializeField] float _skipTime = 1f;
    [SerializeField] string _opAnimName = "FirstTransition";
    [SerializeField] string _skipTipAnimName = "ShowSkipTip";
    [SerializeField] string _skipAnimName = "Skip";

    bool _hasEnterGame;
    float _timer;

    private void Start()
    {
        // A stored Language of 1 means English; a missing key reads as 0, so the default is
        // non-English.
        bool enlish = PlayerPrefs.GetInt("Language", 0) == 1;

        _opAnimator.SetBool("English", enlish);
        _opAnimator.enabled = true;
    }

    private void Update()
    {
        SkipUpdate();
    }

    /// <summary>
    /// 手动跳过开场动画的实现方法。
    /// </summary>
    private void SkipUpdate()
    {
        if (_hasEnterGame)
            return;

        var input = InputManager.ActiveDevice;

        if (Input.GetAxis("Recall") != 0 || input.LeftBumper || input.RightBumper || input.LeftTrigger || input.RightTrigger)
        {
            // _timer is tested before it is advanced, so SkipOp runs on the first frame after the
            // accumulated hold reaches _skipTime; with _skipTime 1 and 0.02 s frames, that is
            // roughly the 51st held frame.
            if (_timer >= _skipTime)
            {
                SkipOp();
            }
            _timer += Time.deltaTime;


            _skipProgress.fillAmount = _timer / _skipTime;
        }
        else
        {
            // Letting go of every skip input drops progress back to zero, so the hold must be
            // unbroken.
            _timer = 0;
            _skipProgress.fillAmount = 0;
        }
    }

    /// <summary>
    /// 鼠标点击开场动画封面的方法，只是为了防止别人没看到下面有一行字提示玩家按下任意键继续的方法。
    /// </summary>
    public void ButtonDown()
    {
        SkipOp();
    }

    public void PlayOp()
    {
        _opAnimator.transform.gameObject.SetActive(true);

        bool enlish = PlayerPrefs.GetInt("Language", 0) == 1;

        _opAnimator.SetBool("English", enlish);

        // normalizedTime 0 restarts both animations from their first frame even if they are
        // already playing.
        _opAnimator.Play(_opAnimName, layer: 0, normalizedTime: 0);
        _skipAnimator.Play(_skipTipAnimName, layer: 0, normalizedTime: 0);
    }

    /// <summary>
    /// 当手动触发跳过开场动画时执行此操作。
    /// 此方法用于播放跳过动画，并停止之后一切能够尝试进入游戏的操作。
    /// </summary>
    private void SkipOp()
    {
        if (_hasEnterGame)
            return;

        _skipAnimator.Play(_skipAnimName, layer: 0, normalizedTime: 0);

        _hasEnterGame = true;
    }

    /// <summary>
    /// 自动跳过以及手动跳过后真正执行的跳转场景操作。
    /// </summary>
    private void EnterGame()
    {
        if (_hasEnterGame)
            return;

        LoadPrologueScene();

        _hasEnterGame = true;
    }

    /// <summary>
    /// 自动跳过以及手动跳过后真正执行的跳转场景操作。
    /// </summary>
    public void LoadPrologueScene()
    {
        SceneManager.LoadScene(_prologueSceneName);
    }
}
