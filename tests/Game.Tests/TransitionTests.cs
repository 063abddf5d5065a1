/*
 * Covers scene transitions and the scenes that pick where to go next. The first test loads a level
 * with two Fluorescent lamps through TransitionScene. It records the lamps and the prisoner frame
 * by frame as a list of distinct states. The other tests register small scenes and check which
 * scene ends up active: ReturnHome picks a home from saved pass flags, TimeLock goes to
 * ExceedTheTimeLimit, and EndingAnim goes home after a key press.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J6: a scene change turns the lights off and on again, then the prisoner comes out; going home picks the furthest
// home unlocked in saved progress; the ending goes home at a key; an expired TimeLock shuts the game out.
public class TransitionTests
{
    [Fact]
    public void LoadSceneTurnsTheLightsOffAndOnThenTheStartDoorSpawnsThePrisoner()
    {
        Host.Reset();
        // S1-1 holds only the level systems and serves as the scene the transition starts from.
        Host.AddScene("S1-1", Level.Systems);
        Host.AddScene("S1-2", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            // Two lamps, each with an SFLight child. Fluorescent is added only after that child
            // exists.
            for (int i = 0; i < 2; i++)
            {
                GameObject lamp = new GameObject("Fluorescent");
                lamp.AddComponent<SpriteRenderer>();
                GameObject light = new GameObject("Light");
                light.transform.SetParent(lamp.transform);
                light.AddComponent<SFLight>();
                lamp.AddComponent<Fluorescent>();
            }
        });
        Host.LoadScene("S1-1");
        Host.Frame();

        TransitionScene.GetInstance().LoadScene("S1-2", false);
        Host.Frame();
        Assert.Equal("S1-2", SceneManager.GetActiveScene().name);
        Fluorescent[] lamps = Object.FindObjectsOfType<Fluorescent>();
        List<string> seen = new List<string>();
        // The loop samples for 200 frames and appends a state only when it differs from the last
        // one, so `seen` is the sequence of distinct states, not one entry per frame.
        for (int i = 0; i < 200; i++)
        {
            string now = "";
            // One character per lamp, in FindObjectsOfType order: 1 if its light object is active,
            // else 0.
            foreach (Fluorescent lamp in lamps) now += lamp.sfLight.gameObject.activeSelf ? "1" : "0";
            if (Object.FindObjectOfType<Prisoner>()) now += " prisoner";
            if (seen.Count == 0 || seen[seen.Count - 1] != now) seen.Add(now);
            Host.Frame();
        }
        // Expected sequence: both on, both off, one back on, both on, and only then the prisoner.
        Assert.Equal(new[] { "11", "00", "01", "11", "11 prisoner" }, seen);
        // Once the prisoner is out, the transition is expected back in RUNNING.
        Assert.Equal(TransitionScene.TransitionState.RUNNING, TransitionScene.GetInstance().GetTransitionState());
    }

    [Fact]
    public void ReturnHomeGoesToTheFurthestUnlockedHome()
    {
        Host.Reset();
        PlayerPrefs.SetInt("S1-9HasPass", 1);
        PlayerPrefs.SetInt("S3-9HasPass", 1);                 // beyond an unpassed chapter: does not count
        Host.AddScene("MainMenu", () =>
        {
            TransitionScene transition = new GameObject("TransitionScene").AddComponent<TransitionScene>();
            // The home list and the unlock-level list are paired by index.
            Host.SetField(transition, "_homeName", new List<string> { "Home_1", "Home_2", "Home_3" });
            // With S1-9 passed and S2-9 not, the expected home is Home_1, even though S3-9 is
            // marked passed.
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
            // The allowed window is set through the minimum and maximum year, month and day
            // fields.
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
        // One frame after MainMenu loads, the test expects the TimeLock to have switched scenes
        // already.
        Host.Frame();
        Assert.Equal("ExceedTheTimeLimit", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheEndingWaitsForAKeyThenGoesHome()
    {
        Host.Reset();
        Host.AddScene("Ending", () => new GameObject("EndingAnim").AddComponent<EndingAnim>());
        Host.AddScene("Home_0", () => { });
        Host.LoadScene("Ending");
        Object.FindObjectOfType<EndingAnim>().SendMessage("AnimationOver");   // the ending clip's last event
        // Ten frames with no key leave the ending scene active.
        Host.Frame(10);
        Assert.Equal("Ending", SceneManager.GetActiveScene().name);
        // Pressing A followed by one frame is expected to load Home_0.
        Host.Press(KeyCode.A);
        Host.Frame();
        Assert.Equal("Home_0", SceneManager.GetActiveScene().name);
    }
}
