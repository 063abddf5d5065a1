/*
 * Every scene is built through AddScene, which first adds an AudioSystem holding three event
 * clips, a TransitionScene and an EventSystem, and then the test's own objects. Source finds the
 * AudioSource the AudioSystem has loaded with an event's clip by comparing clip references. The
 * assertions therefore read volume, mute, pitch and play state straight from those sources. The
 * tests cover the menu move sound at the saved SFX volume, the option controls and their saved
 * values, and music that follows the scene and reverses during a TimeManager rewind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J31 (and the volume part of J3): game events play their clips through the AudioSystem at the SFX or
// music volume the options set; the music follows the scene and runs backwards while rewinding.
public class SoundTests
{
    /// <summary>
    /// Each event has its own clip object, so matching by reference picks out the one source
    /// holding that event's clip.
    /// </summary>
    static readonly Dictionary<EventBase.EventType, AudioClip> clips = new Dictionary<EventBase.EventType, AudioClip>
    {
        { EventBase.EventType.UI_MOVE, new AudioClip() },
        { EventBase.EventType.BGM_MAIN_MENU, new AudioClip() },
        { EventBase.EventType.BGM_S1, new AudioClip() }
    };

    // A scene as the game's scenes start: the AudioSystem with its clip slots filled, the TransitionScene, the rest.
    static void AddScene(string name, Action build)
    {
        Host.AddScene(name, () =>
        {
            AudioSystem audio = new GameObject("AudioSystem").AddComponent<AudioSystem>();
            List<AudioSystem.EventClip> slots = new List<AudioSystem.EventClip>();
            foreach (KeyValuePair<EventBase.EventType, AudioClip> c in clips)
                slots.Add(new AudioSystem.EventClip { type = c.Key, clip = c.Value });
            // Set before build runs, so the AudioSystem already has its clips when the test's
            // objects start and play events.
            Host.SetField(audio, "_clipList", slots);
            new GameObject("TransitionScene").AddComponent<TransitionScene>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            build();
        });
    }

    // The AudioSystem's source holding the event's clip.
    static AudioSource Source(EventBase.EventType type)
    {
        // Array.Find gives the first matching source, or null if none holds the clip; the music
        // test expects one source to be reloaded from the menu clip to the S1 clip.
        return Array.Find(AudioSystem.GetInstance().GetComponents<AudioSource>(), s => s.clip == clips[type]);
    }

    static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }

    [Fact]
    public void SelectingAMenuButtonPlaysUiMoveAtTheSavedSfxVolumeAndAgainOnceItEnded()
    {
        Host.Reset();
        // Saved before the scene loads, so the move sound is expected at 0.3 without any option
        // being touched.
        PlayerPrefs.SetFloat("SFXVolume", 0.3f);
        Button option = null, quit = null;
        AddScene("MainMenu", () =>
        {
            MainMenu menu = Add<MainMenu>("MainMenu");
            Host.SetField(menu, "_arrow", new GameObject("Arrow"));
            Host.SetField(menu, "_startButton", Add<Button>("StartButton"));
            Host.SetField(menu, "_optionButton", option = Add<Button>("OptionButton"));
            Host.SetField(menu, "_quitButton", quit = Add<Button>("QuitButton"));
        });
        Host.LoadScene("MainMenu");

        // Selecting a button, not clicking it, is what is expected to play the move sound.
        option.Select();                                    // the player moves down to Options
        AudioSource move = Source(EventBase.EventType.UI_MOVE);
        Assert.True(move.isPlaying);
        Assert.Equal(0.3f, move.volume);
        Host.Frame(55);                                     // the clip has ended
        Assert.False(move.isPlaying);
        quit.Select();
        // The same source plays again once its earlier play has ended.
        Assert.True(move.isPlaying);
    }

    [Fact]
    public void OptionSlidersAndMuteSetBothSourcesAndAreSaved()
    {
        Host.Reset();
        OptionMenu options = null;
        Slider music = null, sfx = null;
        Toggle mute = null;
        AddScene("MainMenu", () =>
        {
            options = Add<OptionMenu>("OptionMenu");
            Host.SetField(options, "_arrow", new GameObject("Arrow"));
            Host.SetField(options, "_arrow2", new GameObject("Arrow2"));
            Host.SetField(options, "_musicSlider", music = Add<Slider>("BGM_Slider"));
            Host.SetField(options, "_sfxSlider", sfx = Add<Slider>("SFX_Slider"));
            Host.SetField(options, "_muteToggle", mute = Add<Toggle>("Mute_Toggle"));
            Host.SetField(options, "_showPathToggle", Add<Toggle>("Path_Toggle"));
            Host.SetField(options, "_returnButton", Add<Button>("ReturnButton"));
        });
        Host.LoadScene("MainMenu");
        sfx.Select();
        AudioSource bgm = Source(EventBase.EventType.BGM_MAIN_MENU), move = Source(EventBase.EventType.UI_MOVE);

        music.value = 0.4f;                                 // the sliders' and toggle's On Value Changed handlers
        options.SetMusicVolume();
        sfx.value = 0.7f;
        options.SetSFXVolume();
        Assert.Equal(0.4f, bgm.volume);
        Assert.Equal(0.7f, move.volume);
        Assert.False(bgm.mute || move.mute);
        mute.isOn = true;
        // One toggle is expected to mute both the music and the SFX source.
        options.SetMute();
        Assert.True(bgm.mute && move.mute);
        // All three settings are expected in PlayerPrefs under these keys, so they outlast the
        // scene.
        Assert.Equal(0.4f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("SFXVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("Mute"));
    }

    [Fact]
    public void TheMusicFollowsTheSceneAndRunsBackwardsWhileRewinding()
    {
        Host.Reset();
        AddScene("MainMenu", () => { });
        AddScene("S1-1", () =>
        {
            Add<Camera>("Main Camera");
            Add<LevelManager>("LevelManager");
            Host.SetField(Add<TimeManager>("TimeManager"), "_playbackCanvasPrefab", Host.Prefab("PlaybackCanvas"));
        });
        Host.LoadScene("MainMenu");
        AudioSource bgm = Source(EventBase.EventType.BGM_MAIN_MENU);
        // The menu music starts with the menu and loops.
        Assert.True(bgm.isPlaying && bgm.loop);

        SceneManager.LoadScene("S1-1");
        Host.Frame();
        // Assert.Same shows the music source is reused for the level's clip, not replaced.
        Assert.Same(bgm, Source(EventBase.EventType.BGM_S1));
        Assert.True(bgm.isPlaying);

        // Nothing was recorded before this, so the rewind lasts one step: the pitch is -1 during
        // that step and 1 again in the next.
        TimeManager.GetInstance().StartLoad();
        Host.Frame();                                       // a LOAD step (nothing recorded: the rewind ends in it)
        Assert.Equal(-1f, bgm.pitch);
        Host.Frame();                                       // a recording step
        Assert.Equal(1f, bgm.pitch);
    }
}
