/*
 * Drives the touch-button handlers the way a tap would, by routing each one through a real
 * Button's onClick, then advances Host frames and checks the effects. The first test covers the
 * in-level handlers: Pause and the menu's continue set Time.timeScale, holding and releasing
 * rewind switches the TimeManager's mode, and ReturnStart rebuilds the level. The second builds a
 * hub scene with a door, display pages, a DisplayPad and PageClose, then opens the pages, pages
 * right and left, and closes them, checking sprites, time scale and the prisoner's animator.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

// J5: the touch buttons (MoveByButton) pause and resume, rewind while held and restart the level, through
// the Gloab flags the prisoner's Control reads; in the hub they open, page and close a door's pages (PageClose).
public class TouchButtonTests
{
    /// <summary>
    /// Each call makes a new Button, registers the handler and invokes onClick, so the handler runs
    /// through UnityEvent dispatch rather than a direct call; every tap leaves one more GameObject
    /// behind.
    /// </summary>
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
        // The level comes from PauseTests.AddLevel, which the ContinueButton click below relies
        // on.
        PauseTests.AddLevel();
        MoveByButton touch = MoveByButton.GetInstance();

        Tap(touch.Pause);
        Assert.Equal(0f, Time.timeScale);
        PauseTests.Click("ContinueButton", m => m.ContinueButton());
        Assert.Equal(1f, Time.timeScale);
        Host.Frame();

        touch.TimeResumeDown();                                  // the rewind button's pointer down
        // Rewind is held for five frames, and LOAD is expected while the button is down.
        Host.Frame(5);
        Assert.Equal(TimeManager.TimeMode.LOAD, TimeManager.GetInstance().GetLoadState());
        touch.TimeResumeUp();                                    // and up
        // Two frames after release, the mode is expected back at SAVE.
        Host.Frame(2);
        Assert.Equal(TimeManager.TimeMode.SAVE, TimeManager.GetInstance().GetLoadState());

        // The old LevelManager is kept so the restart can be told apart from the same level
        // staying loaded.
        LevelManager level = LevelManager.GetInstance();
        Tap(touch.ReturnStart);
        Host.Frame(2);
        // After the two frames the IsRuturn flag is expected cleared.
        Assert.False(Gloab.IsRuturn);
        Assert.True(LevelManager.GetInstance() && LevelManager.GetInstance() != level);    // S1-1 loaded again
    }

    [Fact]
    public void InTheHubTheTouchButtonsOpenPageAndCloseTheDoorPages()
    {
        Host.Reset();
        Sprite[] art = new Sprite[4];                           // S1-1, S1-2, lock, blank
        // Each slot gets its own sprite object, so Assert.Same can tell them apart.
        for (int i = 0; i < art.Length; i++) art[i] = Sprite.Create(null, new Rect(), Vector2.zero);
        // Both the pictures list and the blank list have two entries, one per level, matching
        // _levelCount 2 below.
        List<Sprite> pictures = new List<Sprite> { art[0], art[1] }, blank = new List<Sprite> { art[3], art[3] };
        MoveByButton touch = null;
        PageClose pageButtons = null;
        Host.AddScene("Home_0", () =>
        {
            Level.Systems();
            HubTests.Prisoner<Prisoner_LvRoom, Control_LvRoom>(new GameObject("Prisoner_LvRoom"));     // in the door
            GameObject door = new GameObject("LevelDoor");
            door.AddComponent<BoxCollider2D>().isTrigger = true;
            HubTests.Set(door.AddComponent<LevelDoor>(), "_tipObject", new GameObject("Tip"), "_displaySprite", pictures,
                "_doneExtraSpriteList", blank, "_notDoneExtraSpriteList", blank);
            new GameObject("Canvas").AddComponent<Canvas>();
            GameObject page = Host.Prefab("DisplayPage");
            Image[] parts = new Image[4];
            // Only index 1 is named "Picture", which is the child the Picture helper finds by
            // name.
            for (int i = 0; i < 4; i++) (parts[i] = new GameObject(i == 1 ? "Picture" : "Part").AddComponent<Image>()).transform.SetParent(page.transform);
            HubTests.Set(page.AddComponent<DisplayPage>(), "_pageBG", parts[0], "_pageImage", parts[1], "_clearanceImage", parts[2], "_extraImage", parts[3]);
            HubTests.Set(new GameObject("DisplayPad").AddComponent<DisplayPad>(), "_pageBGPrefab", Host.Prefab("PageBG"),
                "_pagePrefab", page.GetComponent<DisplayPage>(), "_lockDisplaySprite", art[2], "_nullSprite", art[3],
                "_unlockPageBGSpriteList", blank, "_lockPageBGSpriteList", blank, "_clearanceStateSpriteList", blank, "_levelCount", 2);
            touch = new GameObject("TouchButtons").AddComponent<MoveByButton>();
            // MenuInfo is given its own object before any tap uses the touch buttons.
            touch.MenuInfo = new GameObject("MenuInfo");
            pageButtons = new GameObject("PageButtons").AddComponent<PageClose>();
        });
        Host.LoadScene("Home_0");
        Host.Frame(3);
        // Each tap runs one frame afterwards, so the handler's effects are in place before the
        // asserts.
        System.Action<UnityAction> tap = handler => { Tap(handler); Host.Frame(); };

        tap(touch.ShowChooseSelect);
        // The pages are looked up only after opening. The asserts treat pages[0] as the first
        // level and pages[1] as the second.
        DisplayPage[] pages = Object.FindObjectsOfType<DisplayPage>();
        Assert.Equal(0f, Time.timeScale);
        Assert.Same(art[0], Picture(pages[0]).sprite);
        tap(pageButtons.RightButtonDown);
        Assert.Same(art[2], Picture(pages[1]).sprite);          // S1-2 is locked
        Assert.True(Picture(pages[1]).enabled);
        tap(pageButtons.LeftButtonDown);
        // Paging back left hides the second page's picture.
        Assert.False(Picture(pages[1]).enabled);
        tap(pageButtons.Close);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Picture(pages[0]).enabled);
        // Closing the pages is expected to turn the prisoner's animator back on.
        Assert.True(Prisoner_LvRoom.instance.animator.enabled);
    }

    static Image Picture(DisplayPage page) { return page.transform.Find("Picture").GetComponent<Image>(); }
}
