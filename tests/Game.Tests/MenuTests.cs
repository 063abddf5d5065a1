/*
 * Builds the main menu scene by hand from empty objects and private fields, then drives it only
 * through button clicks, direct handler calls and frames, as a player would. The helpers make
 * children under a page, set private fields from name and value pairs, and route each level button
 * to LevelMenu.LevelSelectButton. The checks depend on their order: the option page is opened and
 * left first, then enough frames pass for the earlier UI_MOVE sound to end, so that a playing
 * UI_MOVE after Start shows the level page made a selection of its own.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J3: the main menu's pages (MenuManager, MainMenu, OptionMenu, LevelMenu, LevelButton) switch by their
// buttons, the options save "ShowPath" for the prisoner's trail, and an unlocked level button loads its level.
// (The volume and mute options and UI_MOVE on the main page are in SoundTests.)
public class MenuTests
{
    static readonly AudioClip move = new AudioClip();

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The active flag is set before any component is added, so the option and level pages start
    /// hidden and only the main page shows.
    /// </summary>
    static GameObject Page(string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Takes the fields in pairs, name then value: Set(main, "_arrow", arrow, "_startButton",
    /// start) makes two SetField calls, at i = 0 and i = 2, so the argument count must be even.
    /// </summary>
    static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
    }

    /// <summary>
    /// Each click passes the button itself to the menu, which decides from that button whether its
    /// level is unlocked and loads.
    /// </summary>
    static Button LevelButton(string name, GameObject list, LevelMenu menu)
    {
        Button button = Add<Button>(name, list);
        button.gameObject.AddComponent<Image>();
        button.gameObject.AddComponent<LevelButton>();
        button.onClick.AddListener(() => menu.LevelSelectButton(button));
        return button;
    }

    [Fact]
    public void PagesSwitchByTheirButtonsShowPathIsSavedAndAnUnlockedLevelButtonLoadsItsLevel()
    {
        Host.Reset();
        Button start = null, option = null, optionReturn = null, s11 = null, s13 = null;
        Toggle path = null;
        GameObject mainPage = null, optionPage = null, levelPage = null;
        OptionMenu options = null;
        Host.AddScene("MainMenu", () =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            AudioSystem audio = new GameObject("AudioSystem").AddComponent<AudioSystem>();
            // Only UI_MOVE gets a clip, which gives the later sound check exactly one source to
            // look for.
            Host.SetField(audio, "_clipList", new List<AudioSystem.EventClip> { new AudioSystem.EventClip { type = EventBase.EventType.UI_MOVE, clip = move } });
            Host.SetField(new GameObject("TransitionScene").AddComponent<TransitionScene>(), "_blackCurtainPrefab", Host.Prefab("BlackCurtain"));
            // One arrow object fills every arrow field of all three menus.
            GameObject arrow = new GameObject("Arrow");

            mainPage = Page("MainMenu", true);
            MainMenu main = mainPage.AddComponent<MainMenu>();
            Set(main, "_arrow", arrow, "_startButton", start = Add<Button>("StartButton", mainPage),
                "_optionButton", option = Add<Button>("OptionButton", mainPage), "_quitButton", Add<Button>("QuitButton", mainPage));
            // Nothing wires these buttons otherwise, so onClick.Invoke below only reaches the
            // handlers added here.
            start.onClick.AddListener(main.StartButton);
            option.onClick.AddListener(main.OptionButton);

            optionPage = Page("OptionMenu", false);
            options = optionPage.AddComponent<OptionMenu>();
            Set(options, "_arrow", arrow, "_arrow2", arrow, "_musicSlider", Add<Slider>("BGM_Slider", optionPage),
                "_sfxSlider", Add<Slider>("SFX_Slider", optionPage), "_muteToggle", Add<Toggle>("Mute_Toggle", optionPage),
                "_showPathToggle", path = Add<Toggle>("Path_Toggle", optionPage), "_returnButton", optionReturn = Add<Button>("ReturnButton", optionPage));
            optionReturn.onClick.AddListener(options.ReturnButton);

            levelPage = Page("LevelMenu", false);
            GameObject list = new GameObject("LevelButton");
            list.transform.SetParent(levelPage.transform);
            GameObject levelName = Host.Prefab("LevelName");
            Add<Image>("L", levelName);
            Add<Image>("R", levelName);
            LevelMenu levels = levelPage.AddComponent<LevelMenu>();
            s11 = LevelButton("S1-1", list, levels);
            s13 = LevelButton("S1-3", list, levels);                 // not in the unlocked list
            Set(levels, "_arrow", arrow, "_arrow2", arrow, "_arrow3", arrow, "_arrow4", arrow, "_arrow5", arrow,
                "_returnButton", Add<Button>("ReturnButton", levelPage), "_levelText", Add<Text>("LevelText", levelPage),
                "_levelImage", Add<Image>("LevelImage", levelPage), "_levelTextBG", Add<Image>("LevelTextBG", levelPage),
                "_unlockSprite", Sprite.Create(null, new Rect(), Vector2.zero), "_lockSprite", Sprite.Create(null, new Rect(), Vector2.zero),
                "_numSprites", new Sprite[11], "_levelNamePrefab", levelName);

            // MenuManager holds the three menus that the page switches go through.
            Set(new GameObject("MenuManager").AddComponent<MenuManager>(), "_mainMenu", main, "_levelMenu", levels, "_optionMenu", options);
        });
        // An empty S1-1 scene gives the level button a target to load.
        Host.AddScene("S1-1", () => { });
        Host.LoadScene("MainMenu");
        // One frame lets the scene's components start before the first click.
        Host.Frame();

        option.onClick.Invoke();
        Assert.True(optionPage.activeSelf && !mainPage.activeSelf);
        path.isOn = true;                                           // the toggle's On Value Changed handler
        options.SetShowPath();
        Assert.Equal(1, PlayerPrefs.GetInt("ShowPath"));
        Assert.True(Prisoner.IsShowMovingPath);
        // IsShowMovingPath is static and outlives this test, so it is turned back off for the
        // tests that follow.
        Prisoner.IsShowMovingPath = false;
        optionReturn.onClick.Invoke();
        Assert.True(mainPage.activeSelf && !optionPage.activeSelf);

        Host.Frame(55);                                             // the last UI_MOVE has ended
        start.onClick.Invoke();
        Assert.True(levelPage.activeSelf && !mainPage.activeSelf);
        AudioSource moveSource = System.Array.Find(AudioSystem.GetInstance().GetComponents<AudioSource>(), s => s.clip == move);
        Assert.True(moveSource.isPlaying);                          // the level page selected its first level

        Host.Frame(30);                                             // past the page's cold time
        s13.onClick.Invoke();                                       // locked: nothing
        s11.onClick.Invoke();
        Host.Frame(160);                                            // lights off (in up to 1 s), then the loading screen
        TransitionScene.GetInstance().EnterNextScene();             // what the loading screen does on "Enter"
        Host.Frame(5);
        // Passes only if the whole chain ran: level button, lights off, loading screen, then the
        // scene change.
        Assert.Equal("S1-1", SceneManager.GetActiveScene().name);
    }
}
