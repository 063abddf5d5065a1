/*
 * Plays two scenes end to end: S1-1 has an escape door and a HeadBonus whose head list holds
 * "S1-1", and S1-2's prisoner prefab carries a child "Head" SpriteRenderer wired into a
 * PrisonerSkinManager. The test walks three prisoners out and fires the door's NextLevel itself.
 * It checks that the "Heads" key goes from empty to "S1-1" at that call. It then steps frames,
 * answering the transition screen, until S1-2 is active, and checks the worn head sprite and the
 * dropped head's position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J19: clearing a level stores its bonus head in "Heads"; the next level's prisoner wears it and drops it when he dies.
public class HeadTests
{
    [Fact]
    public void ClearingALevelStoresItsHead_TheNextPrisonerWearsItAndDropsItWhenHeDies()
    {
        Host.Reset();
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Level.EscapeDoor(new Vector2(2f, 0.75f));
            Host.SetField(new GameObject("HeadBonus").AddComponent<HeadBonus>(), "_headList", new List<string> { "S1-1" });
        });
        Host.AddScene("S1-2", () =>
        {
            Level.Systems();
            Prisoner prisoner = Level.PrisonerPrefab();
            GameObject head = new GameObject("Head");
            head.transform.SetParent(prisoner.transform, false);
            prisoner.prisonerSkinManager = head.AddComponent<PrisonerSkinManager>();
            Host.SetField(prisoner.prisonerSkinManager, "_headPart", head.AddComponent<SpriteRenderer>());
            Level.StartDoor(new Vector2(0f, 0.8f), prisoner);
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Level.Spike(new Vector2(-3f, 0.15f));
        });
        Host.LoadScene("S1-1");

        Host.SetAxis("Horizontal", 1f);                                // three prisoners walk out
        // The 1000-frame cap makes a prisoner who never reaches the door fail on the asserts below
        // instead of looping forever.
        for (int i = 0; i < 1000 && LevelManager.GetInstance().rescuedCount < 3; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        // The key is still empty after the third escape, so the head is stored by NextLevel and
        // not by the escapes.
        Assert.Equal("", PlayerPrefs.GetString("Heads"));
        EscapeDoor.GetInstance().NextLevel();                          // the Escape3 clip's event
        Assert.Equal("S1-1", PlayerPrefs.GetString("Heads"));
        Prisoner wearer = null;
        for (int i = 0; i < 600 && !wearer; i++)                      // to the next level, where a prisoner comes out
        {
            Host.Frame();
            // The test does the loading screen's work: without EnterNextScene the scene never
            // switches and the loop runs out its 600 frames.
            if (TransitionScene.GetInstance().GetTransitionState() == TransitionScene.TransitionState.TRANSITION)
                TransitionScene.GetInstance().EnterNextScene();        // the loading screen's event
            // The first Prisoner found once S1-2 is active ends the loop through the !wearer
            // check.
            if (SceneManager.GetActiveScene().name == "S1-2") wearer = Object.FindObjectOfType<Prisoner>();
        }
        Host.Frame(30);
        Assert.Equal("S1-1", wearer.transform.Find("Head").GetComponent<SpriteRenderer>().sprite.name);
        Corpse corpse = BladeTests.Walk(-1f);
        // The dropped head is looked up by the clone name of the stored level's head object, and
        // it must lie exactly at the corpse.
        GameObject dropped = GameObject.Find("S1-1(Clone)");
        Assert.Equal(corpse.transform.position, dropped.transform.position);
    }
}
