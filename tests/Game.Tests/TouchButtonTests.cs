using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// J5: the touch buttons (MoveByButton) pause and resume, rewind while held and restart the level, through
// the Gloab flags the prisoner's Control reads.
public class TouchButtonTests
{
    static void Tap(UnityAction handler)
    {
        Button button = new GameObject("TouchButton").AddComponent<Button>();
        button.onClick.AddListener(handler);
        button.onClick.Invoke();
    }

    [Fact]
    public void TouchButtonsPauseAndResumeRewindWhileHeldAndRestartTheLevel()
    {
        Host.Reset();
        PauseTests.AddLevel();
        MoveByButton touch = MoveByButton.GetInstance();

        Tap(touch.Pause);
        Assert.Equal(0f, Time.timeScale);
        PauseTests.Click("ContinueButton", m => m.ContinueButton());
        Assert.Equal(1f, Time.timeScale);
        Host.Frame();

        touch.TimeResumeDown();                                  // the rewind button's pointer down
        Host.Frame(5);
        Assert.Equal(TimeManager.TimeMode.LOAD, TimeManager.GetInstance().GetLoadState());
        touch.TimeResumeUp();                                    // and up
        Host.Frame(2);
        Assert.Equal(TimeManager.TimeMode.SAVE, TimeManager.GetInstance().GetLoadState());

        LevelManager level = LevelManager.GetInstance();
        Tap(touch.ReturnStart);
        Host.Frame(2);
        Assert.False(Gloab.IsRuturn);
        Assert.True(LevelManager.GetInstance() && LevelManager.GetInstance() != level);    // S1-1 loaded again
    }
}
