/*
 * Builds a hub scene: a room prisoner, a follower, a LevelDoor, and a DisplayPad whose page prefab
 * has four Image parts. Saved progress is seeded in PlayerPrefs, and the scene is driven by the
 * move axis, the pad's Action2 button and the arrow keys. Prisoner<P, C> and Set are internal
 * helpers that let other test classes build a prisoner of any subclass and fill private fields in
 * one call. The second test reads progress from a SteamStats stat with no saved keys, through
 * LevelInformation.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J9: in the hub a level door shows the chapter's pages from saved progress (or the stats'), turns them with the arrow
// keys and loads an unlocked level only; a follower trails the prisoner.
public class HubTests
{
    // A prisoner of kind P driven by C, shaped as Level.PrisonerPrefab (go: a scene object or a prefab).
    internal static P Prisoner<P, C>(GameObject go) where P : Prisoner where C : Control
    {
        GameObject body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        // Root and body share the prisoner layer, but only the body gets the Player tag, and it
        // owns the collider.
        go.layer = body.layer = Level.PrisonerLayer;
        body.tag = "Player";
        BoxCollider2D collider = body.AddComponent<BoxCollider2D>();
        // The collider is 0.4 by 0.64 units.
        collider.size = new Vector2(0.4f, 0.64f);
        P prisoner = go.AddComponent<P>();
        prisoner.rigidbody2D = go.AddComponent<Rigidbody2D>();
        prisoner.collider2D = collider;
        prisoner.animator = go.AddComponent<Animator>();
        prisoner.spriteRenderer = go.AddComponent<SpriteRenderer>();
        prisoner.frictionManager = go.AddComponent<PrisonerFrictionManager>();
        prisoner.control = go.AddComponent<C>();
        // The moving path gets an empty node array rather than none.
        PrisonerMovingPath path = new PrisonerMovingPath();
        Host.SetField(path, "_pathNode", new GameObject[0]);
        // The ground mask ORs two layer bits, so the prisoner stands on ground and on corpses
        // alike.
        Set(prisoner, "_movingPath", path, "_whatIsGround", (LayerMask)(1 << Level.GroundLayer | 1 << Level.CorpseLayer),
            "_idleAnimationList", new List<string> { "BLINK" });
        return prisoner;
    }

    /// <summary>
    /// Fields come in name/value pairs: fields[0] is a name, fields[1] its value, and so on. An odd
    /// count throws on fields[i + 1], and a non-string in a name slot throws on the cast.
    /// </summary>
    internal static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2) Host.SetField(target, (string)fields[i], fields[i + 1]);
    }

    [Fact]
    public void TheDoorShowsPagesFromSavedProgressAndLoadsAnUnlockedLevelOnly()
    {
        Host.Reset();
        PlayerPrefs.SetInt("S1-1HasPass", 1);
        // With S1-1 passed and S1-2 unlocked, the furthest unlocked level is S1-2, so the pad
        // opens on page index 1.
        PlayerPrefs.SetInt("S1-2IsUnlock", 1);                 // S1-3 is still locked
        Sprite[] art = new Sprite[7];                           // S1-1..S1-3, lock, not passed, passed, blank
        // Each sprite is its own object, so the Assert.Same checks below can tell them apart.
        for (int i = 0; i < art.Length; i++) art[i] = Sprite.Create(null, new Rect(), Vector2.zero);
        List<Sprite> pictures = new List<Sprite> { art[0], art[1], art[2] }, blank = new List<Sprite> { art[6] };
        Follower follower = null;
        Host.AddScene("Home_0", () =>
        {
            Level.Systems();
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            GameObject prisoner = new GameObject("Prisoner_LvRoom");
            prisoner.transform.position = new Vector2(0f, 0.4f);
            Prisoner<Prisoner_LvRoom, Control_LvRoom>(prisoner);
            GameObject trailer = new GameObject("Follower");
            trailer.transform.position = new Vector2(1f, 0.4f);
            trailer.AddComponent<Animator>();
            follower = trailer.AddComponent<Follower>();

            GameObject door = new GameObject("LevelDoor");
            door.transform.position = new Vector2(3f, 0.75f);
            BoxCollider2D trigger = door.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(1f, 1.5f);
            trigger.isTrigger = true;
            // One three-sprite list serves as the display, done-extra and not-done-extra sprites.
            Set(door.AddComponent<LevelDoor>(), "_tipObject", new GameObject("Tip"), "_displaySprite", pictures,
                "_doneExtraSpriteList", pictures, "_notDoneExtraSpriteList", pictures);

            new GameObject("Canvas").AddComponent<Canvas>();
            GameObject page = Host.Prefab("DisplayPage");
            Image[] parts = new Image[4];
            string[] names = { "BG", "Picture", "Stamp", "Extra" };
            for (int i = 0; i < 4; i++)
            {
                GameObject part = new GameObject(names[i]);
                part.transform.SetParent(page.transform, false);
                parts[i] = part.AddComponent<Image>();
            }
            Set(page.AddComponent<DisplayPage>(), "_pageBG", parts[0], "_pageImage", parts[1], "_clearanceImage", parts[2], "_extraImage", parts[3]);
            // The clearance list is in the order not passed (art[4]), passed (art[5]), and
            // _levelCount 3 gives three pages.
            Set(new GameObject("DisplayPad").AddComponent<DisplayPad>(), "_pageBGPrefab", Host.Prefab("PageBG"),
                "_pagePrefab", page.GetComponent<DisplayPage>(), "_lockDisplaySprite", art[3], "_nullSprite", art[6],
                "_unlockPageBGSpriteList", blank, "_lockPageBGSpriteList", blank,
                "_clearanceStateSpriteList", new List<Sprite> { art[4], art[5] }, "_levelCount", 3);
        });
        Host.AddScene("S1-1", () => { });
        Host.LoadScene("Home_0");

        Host.SetAxis("Horizontal", 1f);
        // Fifty frames with the axis right take the prisoner from x 0 into the door at x 3. The
        // 150 idle frames after that give the follower time to close in.
        Host.Frame(50);                                         // into the door
        Host.SetAxis("Horizontal", 0f);
        Host.Frame(150);
        Transform prisonerAt = Prisoner_LvRoom.instance.transform;
        // The follower must end within 0.9 units of the prisoner on x, on either side.
        Assert.InRange(follower.transform.position.x, prisonerAt.position.x - 0.9f, prisonerAt.position.x + 0.9f);

        InputDevice pad = InputManager.ActiveDevice;
        // Submit holds Action2 for one frame and releases it for another, so both the press and
        // the release are seen.
        System.Action submit = () => { pad.Action2.Value = 1f; Host.Frame(); pad.Action2.Value = 0f; Host.Frame(); };
        System.Action<KeyCode> key = k => { Host.Press(k); Host.Frame(); Host.Release(k); };
        submit();
        DisplayPage[] pages = Object.FindObjectsOfType<DisplayPage>();
        // An open pad stops time, with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);                       // opens at the furthest unlocked level
        Assert.Same(art[1], Part(pages[1], "Picture").sprite);
        Assert.Same(art[4], Part(pages[1], "Stamp").sprite);
        // Only the current page's picture is enabled; page 2 stays hidden until it is turned to.
        Assert.False(Part(pages[2], "Picture").enabled);

        key(KeyCode.RightArrow);
        // S1-3 is locked, so its page shows the lock sprite, and submitting there keeps the hub
        // loaded.
        Assert.Same(art[3], Part(pages[2], "Picture").sprite);  // locked
        Assert.True(Part(pages[2], "Picture").enabled);
        submit();
        Assert.Equal("Home_0", SceneManager.GetActiveScene().name);

        key(KeyCode.LeftArrow);
        key(KeyCode.LeftArrow);
        // Two turns left go from S1-3 back to S1-1, and the page passed over is hidden again.
        Assert.False(Part(pages[1], "Picture").enabled);
        Assert.Same(art[0], Part(pages[0], "Picture").sprite);
        Assert.Same(art[5], Part(pages[0], "Stamp").sprite);    // passed
        submit();
        Assert.Equal("S1-1", SceneManager.GetActiveScene().name);
        // Loading the level restores the time scale to 1.
        Assert.Equal(1f, Time.timeScale);
    }

    static Image Part(DisplayPage page, string name) { return page.transform.Find(name).GetComponent<Image>(); }

    // Rule: progress kept in the stats shows levels unlocked and passed on a machine with no saved keys.
    [Fact]
    public void StatsProgressUnlocksAndPassesLevelsWithoutSavedKeys()
    {
        Host.Reset();
        // Only the stat with ID 2 is set, to 12; Reset leaves no progress keys.
        Host.AddScene("Home_0", () => new GameObject("SteamStats").AddComponent<SteamStats>().GetStatByID(2).m_iValue = 12);
        Host.LoadScene("Home_0");
        LevelInformation passed = new LevelInformation("S1-2"), next = new LevelInformation("S1-3");
        Assert.True(passed.Get_isUnlock() && passed.Get_hasPass());
        Assert.True(next.Get_isUnlock() && !next.Get_hasPass());
        // S1-1 counts as passed here too.
        Assert.True(new LevelInformation("S1-1").Get_hasPass());   // the first level, always saved as unlocked
    }
}
