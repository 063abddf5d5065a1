/*
 * Plays S1-1 with a start door, ground and an escape door at x 2, plus a LoadingUI built with
 * Images and photo lists. The first test escapes one prisoner and rewinds it away, then escapes
 * three and checks completion: controls off, progress saved, and the door on Escape3. It then
 * calls NextLevel and waits for the loading screen's Enter state, sending its event itself to
 * reach S1-2. The second test calls a one-man door's Escape and checks the ESCAPE clip plays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J7: prisoners walking into the escape door count towards the level's target; at the target the level is
// saved as passed, controls stop, and the door's NextLevel loads the next level through the loading screen.
public class LevelFlowTests
{
    [Fact]
    public void ThreeEscapesCompleteTheLevelAndTheDoorLoadsTheNext()
    {
        Host.Reset();
        LoadingUI loadingUI = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Level.EscapeDoor(new Vector2(2f, 0.75f));
            loadingUI = LoadingScreen();
        });
        Host.AddScene("S1-2", () => { });
        Host.LoadScene("S1-1");
        LevelManager level = LevelManager.GetInstance();
        EscapeDoor door = EscapeDoor.GetInstance();
        Animator doorAnimator = door.GetComponent<Animator>();

        Host.SetAxis("Horizontal", 1f);
        // WalkOut steps until the rescued count reaches the target, then asserts it.
        WalkOut(level, 1);
        Host.SetAxis("Horizontal", 0f);
        Assert.Equal(1, doorAnimator.GetInteger("escapeNumber"));
        // Holding Recall for 10 frames, then one idle frame, rewinds past the escape.
        Host.SetAxis("Recall", 1f);                              // rewind past the escape
        Host.Frame(10);
        Host.SetAxis("Recall", 0f);
        Host.Frame();
        Assert.Equal(0, level.rescuedCount);
        // The rewind must restore both the rescued count and the door animator's escapeNumber to
        // 0.
        Assert.Equal(0, doorAnimator.GetInteger("escapeNumber"));

        Host.SetAxis("Horizontal", 1f);
        // The axis stays right, so the walk continues from the current count up to 3.
        WalkOut(level, 3);
        Assert.True(level.Get_isComplete());
        // At completion every Control in the scene is disabled.
        Assert.All(Object.FindObjectsOfType<Control>(), c => Assert.False(c.enabled));
        Assert.Equal(1, PlayerPrefs.GetInt("S1-1HasPass"));
        // Passing S1-1 also unlocks S1-2.
        Assert.Equal(1, PlayerPrefs.GetInt("S1-2IsUnlock"));
        Assert.True(doorAnimator.GetCurrentAnimatorStateInfo(0).IsName("Escape3"));

        door.NextLevel();                                        // the Escape3 clip's event
        Animator loading = loadingUI.GetComponent<Animator>();
        // The loop waits up to 400 frames for the loading screen to reach Enter.
        for (int i = 0; i < 400 && !loading.GetCurrentAnimatorStateInfo(0).IsName("Enter"); i++) Host.Frame();
        Assert.True(loading.GetCurrentAnimatorStateInfo(0).IsName("Enter"));
        Host.Frame(10);
        // Ten frames in Enter still leave S1-1 active, because the switch waits for the clip's
        // event.
        Assert.Equal("S1-1", SceneManager.GetActiveScene().name); // the loaded level waits for the loading screen
        // Two frames after the event, S1-2 is active.
        loadingUI.SendMessage("EnterNextScene");                 // the Enter clip's event
        Host.Frame(2);
        Assert.Equal("S1-2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AOneManEscapeDoorSoundsItsAlarmAtAnEscape()
    {
        Host.Reset();
        AudioClip alarm = new AudioClip();
        EscapeDoor door = null;
        Host.AddScene("S1-1", () =>
        {
            AudioSystem audio = new GameObject("AudioSystem").AddComponent<AudioSystem>();
            // The clip list maps the ESCAPE event to the alarm clip.
            Host.SetField(audio, "_clipList", new List<AudioSystem.EventClip> { new AudioSystem.EventClip { type = EventBase.EventType.ESCAPE, clip = alarm } });
            Level.Systems();
            door = new GameObject("EscapeDoor").AddComponent<EscapeDoor_OneMan>();
            // Each of the three sign lights gets both a SpriteRenderer and an SFLight.
            GameObject[] signs = { new GameObject("SignLight0"), new GameObject("SignLight1"), new GameObject("SignLight2") };
            Host.SetField(door, "_signLight", System.Array.ConvertAll(signs, g => g.AddComponent<SpriteRenderer>()));
            Host.SetField(door, "_sfLight", System.Array.ConvertAll(signs, g => g.AddComponent<SFLight>()));
            Host.SetField(door, "_animator", door.gameObject.AddComponent<Animator>());
        });
        Host.LoadScene("S1-1");
        door.Escape();                                           // what a prisoner's escape trigger calls
        // One of the AudioSystem's sources must hold the alarm clip and be playing.
        Assert.Contains(AudioSystem.GetInstance().GetComponents<AudioSource>(), s => s.clip == alarm && s.isPlaying);
    }

    static void WalkOut(LevelManager level, int rescued)
    {
        // The 600-frame cap ends the loop, and the assert then reports any shortfall.
        for (int i = 0; i < 600 && level.rescuedCount < rescued; i++) Host.Frame();
        Assert.Equal(rescued, level.rescuedCount);
    }

    static LoadingUI LoadingScreen()
    {
        GameObject go = new GameObject("LoadingUI");
        go.AddComponent<Animator>();
        LoadingUI ui = go.AddComponent<LoadingUI>();
        // Each named Image field gets an Image on its own new object.
        foreach (string image in new[] { "_prisoner", "_enterTip", "_partnerBookmarkL", "_creatureBookmarkL", "_collectionBookmarkL",
            "_partnerBookmarkR", "_creatureBookmarkR", "_collectionBookmarkR", "_photoImage" })
            Host.SetField(ui, image, new GameObject(image).AddComponent<Image>());
        foreach (string photos in new[] { "_partnerPhotoList", "_creaturePhotoList", "_collectionPhotoList" })
            Host.SetField(ui, photos, new List<Sprite> { null, null });
        return ui;
    }
}
