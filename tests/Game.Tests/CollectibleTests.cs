/*
 * Both tests load a scene built in code and drive it with Host frames and input. The first builds
 * S1-4 with a LevelManager, a Canvas, an AchievementManager holding a pad prefab and a single
 * badge sprite, a trigger can carrying ItemInLevel, and a tagged kinematic player. It moves the
 * player onto the can, then reloads the scene to check that the saved pick-up persists, and then
 * completes an achievement. The second builds Home_0 with the hub prisoner and a NoteGirl carrying
 * Note, opens the journal with the D-pad and pages it with the arrow keys while a walk axis is
 * held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J18: a can (ItemInLevel) the player touches saves "<level>FinishExtra" and stays found when the level
// comes back; a completed achievement (AchievementManager) shows its pad; in the hub the note girl's journal
// (Note) opens and pages while the prisoner stands still.
public class CollectibleTests
{
    [Fact]
    public void AFoundCanSavesFinishExtraAndStaysFoundAndTheAchievementPadShows()
    {
        Host.Reset();
        // Only the sprite's identity matters: it is matched with Assert.Same on the shown pad.
        Sprite badge = Sprite.Create(null, new Rect(), Vector2.zero);
        GameObject player = null;
        Host.AddScene("S1-4", () =>
        {
            new GameObject("LevelManager").AddComponent<LevelManager>();
            new GameObject("Canvas").AddComponent<Canvas>();
            GameObject pad = Host.Prefab("AchievementPad");
            GameObject image = new GameObject("Image");
            image.transform.SetParent(pad.transform);
            image.AddComponent<Image>();
            AchievementManager achievements = new GameObject("AchievementManager").AddComponent<AchievementManager>();
            Host.SetField(achievements, "_achievePadPrefab", pad.AddComponent<Animator>());
            Host.SetField(achievements, "_achieveSprites", new[] { badge });

            GameObject can = new GameObject("Can");
            can.transform.position = new Vector3(3f, 0f, 0f);
            // The can's collider is a trigger, so the player overlapping it raises trigger contact
            // rather than a collision.
            can.AddComponent<BoxCollider2D>().isTrigger = true;
            GameObject sprite = new GameObject("Sprite");
            sprite.transform.SetParent(can.transform);
            sprite.AddComponent<SpriteRenderer>();
            can.AddComponent<ItemInLevel>();

            player = new GameObject("Player");
            player.tag = "Player";
            // Unity reports trigger contact only when at least one of the two colliders has a
            // Rigidbody2D; a kinematic body keeps the player from falling.
            player.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            player.AddComponent<BoxCollider2D>();
        });
        Host.LoadScene("S1-4");
        Host.Frame();
        ItemInLevel found = Object.FindObjectOfType<ItemInLevel>();
        Assert.NotNull(found);

        // The player is moved straight onto the can at (3, 0); two frames give physics a step to
        // see the overlap and the pick-up time to land.
        player.transform.position = new Vector3(3f, 0f, 0f);
        Host.Frame(2);
        Assert.Equal(1, PlayerPrefs.GetInt("S1-4FinishExtra"));
        // Unity's overloaded == is true for a destroyed object, whereas Assert.Null would still
        // see a live C# reference.
        Assert.True(found == null);                                // picked up

        // Reloads through SceneManager, so the scene is rebuilt with the saved PlayerPrefs value
        // already in place.
        SceneManager.LoadScene("S1-4");
        Host.Frame(2);
        Assert.Null(Object.FindObjectOfType<ItemInLevel>());      // already found: gone at once
        Assert.True(Gloa.ACH_FIND_CAN_ONE);

        // Called directly with a null sender and the enum's default event type; with one sprite in
        // _achieveSprites, the pad is expected to show that badge.
        AchievementManager.GetInstance().OnCompleteAchieve(null, default(EventBase.EventType));
        // Instantiating the "AchievementPad" prefab adds "(Clone)" to its name; the pad is
        // expected to be parented under the Canvas.
        Animator shown = Object.FindObjectOfType<Canvas>().transform.Find("AchievementPad(Clone)").GetComponent<Animator>();
        Assert.True(shown.GetCurrentAnimatorStateInfo(0).IsName("Show Achievement"));
        Assert.Same(badge, shown.transform.Find("Image").GetComponent<Image>().sprite);
    }

    [Fact]
    public void TheJournalOpensAndPagesWhileThePrisonerStandsStill()
    {
        Host.Reset();
        Sprite[] art = new Sprite[3];                           // partner 1, partner 2, creature 1
        for (int i = 0; i < art.Length; i++) art[i] = Sprite.Create(null, new Rect(), Vector2.zero);
        Note note = null;
        Image photo = null;
        Host.AddScene("Home_0", () =>
        {
            Level.Systems();
            HubTests.Prisoner<Prisoner_LvRoom, Control_LvRoom>(new GameObject("Prisoner_LvRoom"));
            GameObject girl = new GameObject("NoteGirl");
            girl.AddComponent<BoxCollider2D>().isTrigger = true;
            photo = new GameObject("Photo").AddComponent<Image>();
            note = girl.AddComponent<Note>();
            // The partner pages are art[0] and art[1]; the creature and collection lists each hold
            // only art[2].
            HubTests.Set(note, "_animator", girl.AddComponent<Animator>(), "_photoImage", photo, "_partnerPhotoList", new List<Sprite> { art[0], art[1] },
                "_creaturePhotoList", new List<Sprite> { art[2] }, "_collectionPhotoList", new List<Sprite> { art[2] });
            // Each of the three sections gets a left and a right button under names built from the
            // prefix, for example "_partnerButtonL" and "_partnerButtonR".
            foreach (string part in new[] { "_partnerButton", "_creatureButton", "_collectionButton" })
                HubTests.Set(note, part + "L", new GameObject(part + "L").AddComponent<Button>(), part + "R", new GameObject(part + "R").AddComponent<Button>());
        });
        Host.LoadScene("Home_0");
        Host.Frame(3);                                          // by the girl
        // Holding D-pad down on InControl's active device for one frame is what opens the journal.
        InControl.InputDevice pad = InControl.InputManager.ActiveDevice;
        pad.DPadDown.Value = 1f;
        Host.Frame();
        pad.DPadDown.Value = 0f;
        // The Animator does not fire the clip event here, so the test sends it by hand; only after
        // it does the first partner page show.
        note.SendMessage("OnStandUpAnimEnd");                   // the stand-up clip's event
        Assert.Same(art[0], photo.sprite);
        Assert.True(note.GetComponent<Animator>().GetCurrentAnimatorStateInfo(1).IsName("Show UI"));

        // A one-frame tap: press, run one frame, release.
        System.Action<KeyCode> key = k => { Host.Press(k); Host.Frame(); Host.Release(k); };
        Transform prisoner = Prisoner_LvRoom.instance.transform;
        float x = prisoner.position.x;
        // The walk axis stays held while paging, so the unchanged x checked below shows that the
        // open journal keeps the prisoner still.
        Host.SetAxis("Horizontal", 1f);
        key(KeyCode.RightArrow);
        Assert.Same(art[1], photo.sprite);
        // Down leaves the partner pages for the creature pages.
        key(KeyCode.DownArrow);
        Assert.Same(art[2], photo.sprite);                      // the creatures' first page
        // Up returns to the partners' first page (art[0]), not to art[1], the page last shown
        // there.
        key(KeyCode.UpArrow);
        Assert.Same(art[0], photo.sprite);
        Assert.Equal(x, prisoner.position.x);
        Host.SetAxis("Horizontal", 0f);
    }
}
