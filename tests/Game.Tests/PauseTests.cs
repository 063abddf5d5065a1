using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J4: "Pause" in a level (GameManager, PauseMenu) stops time and the controls, saves the settings it
// changes and hands them to AudioSystem, switches the language, and leaves by Continue, Return or Home.
public class PauseTests
{
    /// <summary>
    /// Distinct clips, so Source can tell the music apart from the move sound.
    /// </summary>
    static readonly AudioClip music = new AudioClip(), move = new AudioClip();

    static T Add<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }

    static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
    }

    // The pause menu prefab: its controls under the names PauseMenu looks for, the marks beside them.
    static PauseMenu PausePrefab(string name)
    {
        GameObject go = Host.Prefab(name);
        PauseMenu menu = go.AddComponent<PauseMenu>();
        Set(menu, "_continueButton", Add<Button>("ContinueButton", go), "_returnHomeButton", Add<Button>("ReturnHomeButton", go),
            "_returnButton", Add<Button>("ReturnButton", go), "_LanguageButton", Add<Button>("LanguageButton", go),
            "_musicSlider", Add<Slider>("BGM_Slider", go), "_sfxSlider", Add<Slider>("SFX_Slider", go),
            "_muteToggle", Add<Toggle>("Mute_Toggle", go), "_showPathToggle", Add<Toggle>("Path_Toggle", go));
        foreach (string mark in new[] { "_bgmMark", "_sfxMark", "_muteMark", "_pathMark", "_languageMark" })
            Host.SetField(menu, mark, Add<Image>(mark, go));
        foreach (Transform control in go.transform)                           // the pad moves between the controls
            if (control.GetComponent<Selectable>())
            {
                control.gameObject.AddComponent<EventTriggerListener>();
                control.gameObject.AddComponent<PauseMenuNavigation>();
            }
        // The explicit link from Continue down to the BGM slider is what the D-pad Down check
        // depends on.
        go.transform.Find("ContinueButton").GetComponent<Button>().navigation =
            new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = go.transform.Find("BGM_Slider").GetComponent<Slider>() };
        return menu;
    }

    // Level S1-1 from the start's parts (example/Level.cs: systems, start door, ground) with what a level also
    // holds: the AudioSystem with clips, an EventSystem, the GameManager and the touch buttons, both with the
    // Chinese and English pause menus.
    internal static void AddLevel()
    {
        Host.AddScene("S1-1", () =>
        {
            AudioSystem audio = new GameObject("AudioSystem").AddComponent<AudioSystem>();
            Host.SetField(audio, "_clipList", new List<AudioSystem.EventClip>
            {
                new AudioSystem.EventClip { type = EventBase.EventType.BGM_S1, clip = music },
                new AudioSystem.EventClip { type = EventBase.EventType.UI_MOVE, clip = move }
            });
            // StandaloneInputModule lets the EventSystem process selection and navigation.
            new GameObject("EventSystem").AddComponent<EventSystem>().gameObject.AddComponent<StandaloneInputModule>();
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            // The same two prefab instances go to GameManager and the touch buttons, so a clone's
            // name shows which language opened it.
            PauseMenu cn = PausePrefab("PauseMenu"), en = PausePrefab("PauseMenu_EN");
            Set(new GameObject("GameManager").AddComponent<GameManager>(), "_pauseMenuPrefab", cn, "_pauseMenuPrefab_EN", en);
            MoveByButton touch = new GameObject("TouchButtons").AddComponent<MoveByButton>();
            Set(touch, "_tipObject", new GameObject("Tip"), "_pauseMenuPrefab", cn, "_pauseMenuPrefab_EN", en);
            touch.MenuInfo = new GameObject("MenuInfo");
        });
        Host.AddScene("MainMenu", () => { });
        Host.AddScene("Home_0", () => { });
        Host.LoadScene("S1-1");
        Host.Frame(40);                                        // the first prisoner is out
    }

    /// <summary>
    /// Returns null once the open menu is destroyed, which the Continue check relies on.
    /// </summary>
    internal static PauseMenu Menu() { return Object.FindObjectOfType<PauseMenu>(); }

    static T Part<T>(string name) { return Menu().transform.Find(name).GetComponent<T>(); }

    // A click on one of the open menu's buttons, wired as the prefab wires it.
    internal static void Click(string button, System.Action<PauseMenu> handler)
    {
        PauseMenu menu = Menu();
        Button b = menu.transform.Find(button).GetComponent<Button>();
        // A listener is added on every call, so clicking the same menu twice through this would
        // run the handler twice.
        b.onClick.AddListener(() => handler(menu));
        b.onClick.Invoke();
    }

    static AudioSource Source(AudioClip clip)
    {
        return System.Array.Find(AudioSystem.GetInstance().GetComponents<AudioSource>(), s => s.clip == clip);
    }

    /// <summary>
    /// Pause is held across exactly one frame, then released.
    /// </summary>
    static void PressPause()
    {
        Host.Press("Pause");
        Host.Frame();
        Host.Release("Pause");
    }

    [Fact]
    public void PauseStopsTimeAndControlsSavesTheSettingsAndContinueRestoresThem()
    {
        Host.Reset();
        AddLevel();
        Prisoner prisoner = Object.FindObjectOfType<Prisoner>();
        AudioSource bgm = Source(music);

        PressPause();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(prisoner.control.enabled);
        Assert.False(TimeManager.GetInstance().enabled);
        Assert.Equal(0.5f, bgm.volume);                        // the music drops to the pause volume
        Host.Frame();
        InControl.InputDevice pad = InControl.InputManager.ActiveDevice;
        InControl.InputManager.ActiveDevice = new InControl.InputDevice();   // a pad taken up after the menu was made
        InControl.InputManager.ActiveDevice.DPadDown.Value = 1f;
        Host.Frame();
        // The earlier device is put back so later frames read it again.
        InControl.InputManager.ActiveDevice = pad;
        Assert.True(Part<PauseMenuNavigation>("BGM_Slider").isSelected);  // D-pad Down: this menu's next control

        PauseMenu menu = Menu();                               // the sliders' and toggles' On Value Changed handlers:
        Part<Slider>("BGM_Slider").value = 0.3f;
        menu.SetMusicVolume();
        Part<Slider>("SFX_Slider").value = 0.6f;
        menu.SetSFXVolume();
        Part<Toggle>("Mute_Toggle").isOn = true;
        menu.SetMute();
        Part<Toggle>("Path_Toggle").isOn = true;
        menu.SetShowPath();
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
        Assert.Equal(1, PlayerPrefs.GetInt("ShowPath"));
        Assert.True(Prisoner.IsShowMovingPath);
        // Static, so it is reset to keep later tests starting from false.
        Prisoner.IsShowMovingPath = false;
        AudioSource sfx = Source(move);
        Assert.Equal(0.6f, sfx.volume);
        Assert.True(sfx.mute && bgm.mute);
        Assert.Equal(0.5f, bgm.volume);                        // still paused

        Click("ContinueButton", m => m.ContinueButton());
        Assert.Equal(1f, Time.timeScale);
        Assert.True(prisoner.control.enabled);
        Assert.True(TimeManager.GetInstance().enabled);
        // Continue restores the music to the new 0.3 setting, not to the volume before the pause.
        Assert.Equal(0.3f, bgm.volume);
        Host.Frame();
        // Destroy takes effect at the end of the frame, so the menu is gone only after one more
        // frame.
        Assert.Null(Menu());

        PressPause();
        // A second pause opens a fresh clone, which gets its own listener.
        Click("ReturnButton", m => m.ReturnMainMenuButton());
        Host.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheLanguageButtonFlipsTheLanguageAndReopensTheMenuAndHomeGoesHome()
    {
        Host.Reset();
        AddLevel();
        int raised = 0;
        EventBase.EventDelegate count = (sender, type) => raised++;
        PressPause();
        Assert.Equal("PauseMenu(Clone)", Menu().name);

        // The handler is subscribed only around the click, so other raises are not counted; the
        // event is static, so removing it keeps later tests clean.
        PauseMenu.LanguageChangedEvent += count;
        Click("LanguageButton", m => m.ChangeLanguage());
        PauseMenu.LanguageChangedEvent -= count;
        Assert.Equal(1, raised);
        Assert.Equal(1, PlayerPrefs.GetInt("Language"));
        Host.Frame();
        Assert.Equal("PauseMenu_EN(Clone)", Menu().name);      // the touch buttons reopen it in English
        Assert.Equal(0f, Time.timeScale);

        Click("ReturnHomeButton", m => m.ReturnHome());
        Host.Frame();
        Assert.Equal("Home_0", SceneManager.GetActiveScene().name);
        // Going home brings the time scale back from the pause's 0 to 1.
        Assert.Equal(1f, Time.timeScale);
    }
}
