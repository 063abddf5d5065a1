/*
 * Holds the ending screen until AnimationOver switches its state to Over. After that, any held key
 * or mouse button loads the scene named in _SceneName, which defaults to Home_0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndingAnim : MonoBehaviour {

    private enum EndingAnimationState
    {
        Playing,
        Over
    }

    /// <summary>
    /// Starts as Playing, the enum's zero value, so input is ignored until AnimationOver runs.
    /// </summary>
    EndingAnimationState state;

    [Header("结束配置")]
    [SerializeField]
    private string _SceneName = "Home_0";

    // Update is called once per frame
    void Update()
    {
        switch (state)
        {
            case EndingAnimationState.Playing:
                break;
            case EndingAnimationState.Over:
                CheckAnyKey();
                break;
        }
    }

    //检测按键
    void CheckAnyKey()
    {
        // Checked every frame while Over, so a key that is already held when the animation ends
        // triggers the load at once.
        if (Input.anyKey)
        {
            LoadHomeScene();
        }
    }

    //动画结束标志
    void AnimationOver()
    {
        state = EndingAnimationState.Over;
    }

    //加载主界面
    public void LoadHomeScene()
    {
        SceneManager.LoadScene(_SceneName);
    }
}
