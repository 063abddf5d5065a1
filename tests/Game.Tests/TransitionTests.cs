using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J6 (part): going home picks the furthest home unlocked in saved progress; an expired TimeLock shuts the game out.
public class TransitionTests
{
    [Fact]
    public void ReturnHomeGoesToTheFurthestUnlockedHome()
    {
        Host.Reset();
        PlayerPrefs.SetInt("S1-9HasPass", 1);
        PlayerPrefs.SetInt("S3-9HasPass", 1);                 // beyond an unpassed chapter: does not count
        Host.AddScene("MainMenu", () =>
        {
            TransitionScene transition = new GameObject("TransitionScene").AddComponent<TransitionScene>();
            Host.SetField(transition, "_homeName", new List<string> { "Home_1", "Home_2", "Home_3" });
            Host.SetField(transition, "_unlockLvlName", new List<string> { "S1-9", "S2-9", "S3-9" });
        });
        Host.AddScene("Home_1", () => { });
        Host.LoadScene("MainMenu");
        Host.Frame();

        TransitionScene.GetInstance().ReturnHome();
        Host.Frame();
        Assert.Equal("Home_1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TimeLockPastItsLastDayLoadsExceedTheTimeLimit()
    {
        Host.Reset();
        Host.AddScene("MainMenu", () =>
        {
            TimeLock timeLock = new GameObject("TimeLock").AddComponent<TimeLock>();
            Host.SetField(timeLock, "_minYear", 2026);
            Host.SetField(timeLock, "_minMonth", 1);
            Host.SetField(timeLock, "_minDay", 1);
            Host.SetField(timeLock, "_maxYear", 2026);
            Host.SetField(timeLock, "_maxMonth", 12);
            Host.SetField(timeLock, "_maxDay", 10);
        });
        Host.AddScene("ExceedTheTimeLimit", () => new GameObject("ExceedTheTimeLimit").AddComponent<ExceedTheTimeLimit>());
        Host.LoadScene("MainMenu");
        Host.Frame();
        Assert.Equal("ExceedTheTimeLimit", SceneManager.GetActiveScene().name);
    }
}
