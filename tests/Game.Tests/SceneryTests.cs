/*
 * Four separate scenarios, each starting from Host.Reset: moving scenery and the killing map
 * border, the ShowPath trail, a level mirrored by a signal from the menu, and the clear-saves
 * button. The first two share Play. Play builds S1-1 with the level systems, a start door and
 * ground, and lets the caller add objects or change the prisoner prefab inside the same builder.
 * It then loads the scene and runs 40 frames. The reverse test builds its own two scenes, because
 * its signal is made in MainMenu before S1-1 is loaded. The prefs test needs no level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// J30: scenery and effects: movers move, the map border kills, ShowPath draws the trail, a reverse level is mirrored, ClearPrefs clears saves.
public class SceneryTests
{
    // Level S1-1's systems and start door over ground from x = -2 to 8, plus what the test adds (given the prisoner prefab).
    static void Play(System.Action<Prisoner> extra)
    {
        Host.Reset();
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Prisoner prefab = Level.PrisonerPrefab();
            Level.StartDoor(new Vector2(0f, 0.8f), prefab);
            Level.Box("Ground", new Vector2(3f, -0.5f), new Vector2(10f, 1f));
            // extra runs inside the builder after the ground. So whatever it makes belongs to
            // S1-1, and its changes to the prefab are in place before any frame runs.
            extra(prefab);
        });
        Host.LoadScene("S1-1");
        // The first checks count on these 40 frames being 0.8 s of game time, 40 × 0.02 s, as the
        // mover's expected 0.8 shows.
        Host.Frame(40);
    }

    [Fact]
    public void MoversMoveAndTheMapBorderKillsWhatFallsOffTheMap()
    {
        Rigidbody2D mover = null;
        Transform looper = null;
        SpriteRenderer coil = null;
        Play(prefab =>
        {
            GameObject go = new GameObject("Platform");
            mover = go.AddComponent<Rigidbody2D>();
            // Kinematic, so gravity leaves it alone and only CommonMove's speed of 1 unit/s upward
            // moves it.
            mover.bodyType = RigidbodyType2D.Kinematic;
            go.AddComponent<CommonMove>().speed = new Vector2(0f, 1f);
            looper = new GameObject("Cloud").transform;
            // Left with its default settings; its position is checked against 8 × sin(Time.time).
            looper.gameObject.AddComponent<CommonLoopMove>();
            GameObject border = new GameObject("MapBorder");
            // Six units down and 40 wide, well under the ground at y -0.5, so only something that
            // falls off the map reaches it.
            border.transform.position = new Vector3(0f, -6f);
            BoxCollider2D trigger = border.AddComponent<BoxCollider2D>();
            trigger.size = new Vector2(40f, 2f);
            trigger.isTrigger = true;
            border.AddComponent<MapBorder>();

            GameObject spring = new GameObject("Spring");                       // a top hung 1 unit over its base
            // Kept inactive while its fields are set, so Spring's start-up code runs only on
            // SetActive(true), with the fields filled.
            spring.SetActive(false);
            Transform bottom = new GameObject("Bottom").transform, top = new GameObject("Top").transform;
            bottom.position = new Vector3(6f, 0.1f);
            top.position = new Vector3(6f, 1.1f);
            bottom.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            // A static base joined by a spring to the top's dynamic body, so the top hangs near
            // its starting 1 unit gap instead of falling.
            bottom.gameObject.AddComponent<SpringJoint2D>().connectedBody = top.gameObject.AddComponent<Rigidbody2D>();
            Spring hung = spring.AddComponent<Spring>();
            Host.SetField(hung, "_topTransform", top);
            Host.SetField(hung, "_bottomTransform", bottom);
            Host.SetField(hung, "_springSpriteRenderer", coil = spring.AddComponent<SpriteRenderer>());
            spring.SetActive(true);
        });
        Assert.Equal(0.8f, mover.transform.position.y, 1);                      // 0.8 s at 1 unit/s
        Assert.Equal(1f, coil.transform.localScale.y, 1);                       // the spring holds its top up
        Assert.Equal(8f * Mathf.Sin(Time.time), looper.position.x, 3);         // swings 8 units either way

        Host.SetAxis("Horizontal", -1f);                                        // off the ground's left end
        // Steps at most 150 frames and stops as soon as any corpse exists.
        for (int i = 0; i < 150 && !Object.FindObjectOfType<Corpse>(); i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        Corpse corpse = Object.FindObjectOfType<Corpse>();
        // A death at the border leaves a corpse marked with this state.
        Assert.Equal(Corpse.CorpseState.BEYOND_BORDER_DIE, corpse.corpsesState);
        Host.Frame();
        Assert.False(corpse.collider2D.enabled);                                // the corpse is taken off the map too
    }

    [Fact]
    public void ShowPathDropsTrailNodesBehindTheWalkingPrisoner()
    {
        // The static flag is set directly because no save is loaded here; it is shared by all
        // tests, so it is turned off again below.
        Prisoner.IsShowMovingPath = true;                                       // what a saved "ShowPath" = 1 sets
        Play(prefab =>
        {
            GameObject node = Host.Prefab("PathNode");
            node.AddComponent<SpriteRenderer>();
            // The prefab's moving path gets this node prefab, so the prisoner spawned from it
            // drops these nodes.
            Host.SetField(prefab.Get_movingPath(), "_pathNode", new[] { node });
        });
        Host.SetAxis("Horizontal", 1f);
        Host.Frame(50);
        Host.SetAxis("Horizontal", 0f);
        // Turned off before the checks, yet the trail is expected to stay until the next frame;
        // the last assertion relies on that delay.
        Prisoner.IsShowMovingPath = false;
        Transform nodes = GameObject.Find("MovingPathNodes0").transform;
        Assert.True(nodes.childCount >= 4);                                     // one each 0.5 units of the walk
        // Worked numbers: four nodes half a unit apart span only 1.5, so a gap over 1.5 shows the
        // trail kept growing to the right.
        Assert.True(nodes.GetChild(nodes.childCount - 1).position.x > nodes.GetChild(0).position.x + 1.5f);

        Host.Frame();
        Assert.False(GameObject.Find("MovingPathNodes0"));                      // ShowPath off wipes the trail
    }

    [Fact]
    public void AReverseSignalFromTheMenuMirrorsTheLevelAndSwapsItsDoors()
    {
        Host.Reset();
        Transform level = null, background = null, spike = null;
        EscapeDoor escape = null;
        // MainMenu holds only the signal, so the level is reversed because S1-1 is entered from a
        // scene that had it.
        Host.AddScene("MainMenu", () => new GameObject("ReverseSignal").AddComponent<ReverseSignal>());
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            ReverseScene reverse = new GameObject("ReverseScene").AddComponent<ReverseScene>();
            level = new GameObject("Level").transform;
            background = new GameObject("Background").transform;
            background.SetParent(level, false);
            spike = Level.Spike(new Vector2(-3f, 0.15f)).transform;
            spike.SetParent(level, false);
            // A 180° turn about y maps x to -x around the Level's origin, so the spike at -3 ends
            // at 3.
            Host.SetField(reverse, "reverseRotation", new Vector3(0f, 180f, 0f));
            Host.SetField(reverse, "escapeDoorColliderYOffset", 0.5f);
            Host.SetField(reverse, "reversalsList", new System.Collections.Generic.List<Transform> { level });
            // The background is listed as static, so it keeps its unrotated y of 0 although its
            // parent turns.
            Host.SetField(reverse, "staticList", new System.Collections.Generic.List<Transform> { background });
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            escape = Level.EscapeDoor(new Vector2(4f, 0.8f));
        });
        Host.LoadScene("MainMenu");
        SceneManager.LoadScene("S1-1");
        Host.Frame(40);

        Assert.Equal(3f, spike.position.x, 3);                                  // the level is mirrored
        Assert.Equal(0f, background.rotation.eulerAngles.y, 3);                 // but not its backdrop
        // The escape door at 4 and the start door at 0 swap ends: the door goes to 0 and the
        // prisoner appears near 4.
        Assert.Equal(0f, escape.transform.position.x);                          // the doors swap ends
        Assert.Equal(4f, Object.FindObjectOfType<Prisoner>().transform.position.x, 1);
        BoxCollider2D doorway = escape.GetComponent<BoxCollider2D>();
        Assert.Equal(new Vector2(1f, 2f), doorway.size);
        Assert.Equal(new Vector2(0f, 0.25f), doorway.offset);
    }

    [Fact]
    public void ClearPrefsButtonDeletesTheSaves()
    {
        Host.Reset();
        // A pass is saved before the menu loads; the button must remove it.
        PlayerPrefs.SetInt("S1-1HasPass", 1);
        Host.AddScene("MainMenu", () =>
        {
            Button button = new GameObject("ClearPrefs").AddComponent<Button>();
            button.onClick.AddListener(button.gameObject.AddComponent<ClearPrefsButton>().OnClearPrefsBtn);
        });
        Host.LoadScene("MainMenu");
        // Invoking onClick runs OnClearPrefsBtn, the only listener added in the scene.
        Object.FindObjectOfType<Button>().onClick.Invoke();
        Assert.False(PlayerPrefs.HasKey("S1-1HasPass"));
    }
}
