// The host's part for level S1-1: what Unity's scene and prefabs would hold, built in code for the stand-in engine.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Com.LuisPedroFonseca.ProCamera2D;

/// <summary>
/// Every helper here creates GameObjects, adds components to them and wires components to one
/// another through their fields, then returns the main component for the caller to use or ignore.
/// </summary>
public static class Level
{
    /// <summary>
    /// Layer numbers. The masks in PrisonerPrefab and CorpsePrefab combine ground and corpse as 1
    /// &lt;&lt; 8 | 1 &lt;&lt; 10 = 256 + 1024 = 1280, while the prisoner's own layer 9 (bit 512)
    /// is left out of them.
    /// </summary>
    public const int GroundLayer = 8, PrisonerLayer = 9, CorpseLayer = 10;

    // Registers "S1-1" (start door, ground, a spike on the left, the escape door on the right) and "S1-2" (empty).
    public static void Setup()
    {
        // Setup itself builds nothing: the lambda holds the building, and Program loads S1-1 by
        // this same name right after Setup.
        Host.AddScene("S1-1", () =>
        {
            Systems();
            // The start door holds the prisoner prefab rather than a placed prisoner; this builder
            // puts no prisoner object in the scene.
            StartDoor(new Vector2(0f, 0.8f), PrisonerPrefab());
            // The ground box spans x from -8 to 8 and y from -1 to 0, so its top is y = 0. The
            // spike trigger (height 0.3 at y 0.15) covers y 0 to 0.3, and the escape door trigger
            // (height 1.5 at y 0.75) covers y 0 to 1.5, so both sit on that top.
            Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Spike(new Vector2(-3f, 0.15f));
            EscapeDoor(new Vector2(4f, 0.75f));
        });
        // An empty builder: loading S1-2 gives a scene with none of the objects Systems makes.
        Host.AddScene("S1-2", () => { });
    }

    // What every level scene holds: camera, audio listener, time, level, UI, narrator, transition and the "Scene" root.
    public static void Systems()
    {
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<ProCamera2D>();
        camera.AddComponent<ProCameraScript>();
        new GameObject("AudioListener").AddComponent<AudioListener>();
        new GameObject("Scene");

        // Each Host.SetField call names a field of its first argument and the value to put in it.
        // The name is a string, so a misspelt or renamed field is not caught by the compiler.
        Host.SetField(new GameObject("TimeManager").AddComponent<TimeManager>(), "_playbackCanvasPrefab", Host.Prefab("PlaybackCanvas"));

        GameObject levelManager = new GameObject("LevelManager");
        LevelManagerTimeLog levelLog = levelManager.AddComponent<LevelManagerTimeLog>();
        // The manager and its time log point at each other. The log gets the manager as it is
        // added, and GetComponent then fetches that same manager, the only LevelManager on this
        // object, to receive the log.
        Host.SetField(levelLog, "_levelManager", levelManager.AddComponent<LevelManager>());
        Host.SetField(levelManager.GetComponent<LevelManager>(), "_timeLog", levelLog);

        GameObject ui = new GameObject("GameSceneUI");
        // Hierarchy built here: GameSceneUI/EscapeInfo/Death_Count/{Death_A, Death_B} and
        // EscapeInfo/Rescued_Count/Rescued, with an Image on each leaf.
        GameObject info = Child(ui, "EscapeInfo"), death = Child(info, "Death_Count");
        Child(death, "Death_A").AddComponent<Image>();
        Child(death, "Death_B").AddComponent<Image>();
        Child(Child(info, "Rescued_Count"), "Rescued").AddComponent<Image>();
        GameSceneUI gameSceneUI = ui.AddComponent<GameSceneUI>();
        // The chained assignment gives both fields the same empty array, not two separate arrays.
        gameSceneUI.LevelTarget = gameSceneUI.LevelExtraTarget = new Sprite[0];
        // Ten slots, all null; no sprite is put in them.
        Host.SetField(gameSceneUI, "_numSprites", new Sprite[10]);
        // The Text sits on the UI root itself, not on a child.
        Host.SetField(gameSceneUI, "_lvlNameText", ui.AddComponent<Text>());

        GameObject narrator = new GameObject("NarratorSystem");
        // The narrator and its time log share one GameObject.
        Host.SetField(narrator.AddComponent<NarratorSystem>(), "_timeLog", narrator.AddComponent<NarratorSystemTimeLog>());
        GameObject typewriter = new GameObject("TypewriterText");
        TypewriterText text = typewriter.AddComponent<TypewriterText>();
        text.text = typewriter.AddComponent<Text>();
        text.picture = Child(typewriter, "Picture").AddComponent<Image>();
        TypewriterTextTimeLog textLog = typewriter.AddComponent<TypewriterTextTimeLog>();
        // As with the level manager, the typewriter and its log are linked both ways.
        Host.SetField(text, "_timeLog", textLog);
        Host.SetField(textLog, "_typewriterText", text);

        Host.SetField(new GameObject("TransitionScene").AddComponent<TransitionScene>(), "_blackCurtainPrefab", Host.Prefab("BlackCurtain"));
    }

    // A prisoner prefab: Body (tagged "Player") and Escape trigger children, his parts, and a corpse prefab.
    public static Prisoner PrisonerPrefab()
    {
        GameObject go = Host.Prefab("Prisoner");
        GameObject body = Child(go, "Body"), escape = Child(go, "Escape"), oxygenBar = Child(go, "OxygenBar");
        // Root, body and escape trigger go on layer 9. OxygenBar keeps the default layer 0, and
        // only the body carries the Player tag.
        go.layer = body.layer = escape.layer = PrisonerLayer;
        body.tag = "Player";
        BoxCollider2D collider = body.AddComponent<BoxCollider2D>();
        collider.size = new Vector2(0.4f, 0.64f);
        BoxCollider2D escapeTrigger = escape.AddComponent<BoxCollider2D>();
        // The escape trigger copies the body's 0.4 x 0.64 box, so it covers exactly the solid
        // collider. The same size is passed on to CorpsePrefab below.
        escapeTrigger.size = collider.size;
        escapeTrigger.isTrigger = true;
        escape.AddComponent<PrisonerEscape>();
        Prisoner prisoner = go.AddComponent<Prisoner>();
        // Parts kept in public fields are assigned directly. The collider given is the body
        // child's, not one on the root.
        prisoner.rigidbody2D = go.AddComponent<Rigidbody2D>();
        prisoner.collider2D = collider;
        prisoner.animator = go.AddComponent<Animator>();
        prisoner.spriteRenderer = go.AddComponent<SpriteRenderer>();
        prisoner.frictionManager = go.AddComponent<PrisonerFrictionManager>();
        prisoner.control = go.AddComponent<Control>();
        prisoner.oxygenBar = oxygenBar;
        go.AddComponent<PrisonerRayListener>();
        PrisonerTimeLog log = go.AddComponent<PrisonerTimeLog>();
        // Prisoner and time log are linked both ways, as with the other time logs here.
        Host.SetField(log, "_prisoner", prisoner);
        Host.SetField(prisoner, "_timeLog", log);
        // The moving path is a plain object, made with new and not added as a component, and it
        // holds an empty node array.
        PrisonerMovingPath path = new PrisonerMovingPath();
        Host.SetField(path, "_pathNode", new GameObject[0]);
        Host.SetField(prisoner, "_movingPath", path);
        Host.SetField(prisoner, "_whatIsGround", (LayerMask)(1 << GroundLayer | 1 << CorpseLayer));
        Host.SetField(prisoner, "_idleAnimationList", new List<string> { "BLINK", "LOOK" });
        // Each prisoner prefab gets its own corpse prefab, whose collider matches the body's size.
        Host.SetField(prisoner, "_corpsePrefab", CorpsePrefab(collider.size));
        return prisoner;
    }

    /// <summary>
    /// The corpse's own layer 10 is in the mask it is given, as it is in the prisoner's. Its size
    /// comes from the prisoner's body collider.
    /// </summary>
    static Corpse CorpsePrefab(Vector2 size)
    {
        GameObject go = Host.Prefab("Corpse");
        go.tag = "Corpse";
        go.layer = CorpseLayer;
        Corpse corpse = go.AddComponent<Corpse>();
        BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
        collider.size = size;
        corpse.collider2D = collider;
        corpse.rigidbody2D = go.AddComponent<Rigidbody2D>();
        corpse.animator = go.AddComponent<Animator>();
        corpse.spriteRenderer = go.AddComponent<SpriteRenderer>();
        CorpseTimeLog log = go.AddComponent<CorpseTimeLog>();
        Host.SetField(log, "_corpse", corpse);
        Host.SetField(corpse, "_corpseTimeLog", log);
        Host.SetField(corpse, "_pMSetting", go.AddComponent<PMSetting>());
        Host.SetField(corpse, "_whatIsGround", (LayerMask)(1 << GroundLayer | 1 << CorpseLayer));
        // A new, default SplatterSettings instance for each corpse prefab, made through
        // ScriptableObject.CreateInstance rather than loaded.
        Host.SetField(corpse, "_deathBloodMeshSettings", ScriptableObject.CreateInstance<SplatterSystem.SplatterSettings>());
        return corpse;
    }

    /// <summary>
    /// Places a start door at the position and gives it the prisoner prefab under _normalPlayer;
    /// the door gets no collider.
    /// </summary>
    public static StartDoor StartDoor(Vector2 position, Prisoner prisonerPrefab)
    {
        GameObject go = new GameObject("StartDoor");
        go.transform.position = position;
        StartDoor door = go.AddComponent<StartDoor>();
        door.animator = go.AddComponent<Animator>();
        door.spriteRenderer = go.AddComponent<SpriteRenderer>();
        StartDoorTimeLog log = go.AddComponent<StartDoorTimeLog>();
        Host.SetField(log, "_startDoor", door);
        Host.SetField(door, "_timeLog", log);
        Host.SetField(door, "_normalPlayer", prisonerPrefab);
        return door;
    }

    // Ground or a wall: a solid box on the ground layer.
    public static GameObject Box(string name, Vector2 center, Vector2 size)
    {
        GameObject go = new GameObject(name);
        // Layer 8, bit 256, is inside the masks set on the prisoner and the corpse.
        go.layer = GroundLayer;
        go.transform.position = center;
        go.AddComponent<BoxCollider2D>().size = size;
        return go;
    }

    /// <summary>
    /// The spike trigger is 1 wide and 0.3 tall. No layer is set, so the spike stays on layer 0,
    /// outside the ground masks.
    /// </summary>
    public static GroundSpike Spike(Vector2 position)
    {
        GameObject go = new GameObject("GroundSpike");
        go.transform.position = position;
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(1f, 0.3f);
        trigger.isTrigger = true;
        // The collider is added before GroundSpike, so it already exists when that component is
        // attached.
        return go.AddComponent<GroundSpike>();
    }

    /// <summary>
    /// Entry i of the sign renderer array and entry i of the light array come from the same
    /// SignLight child.
    /// </summary>
    public static EscapeDoor EscapeDoor(Vector2 position)
    {
        GameObject go = new GameObject("EscapeDoor");
        go.tag = "EscapeDoor";
        go.transform.position = position;
        SpriteRenderer[] signs = new SpriteRenderer[3];
        SFLight[] lights = new SFLight[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject sign = Child(go, "SignLight" + i);
            signs[i] = sign.AddComponent<SpriteRenderer>();
            lights[i] = sign.AddComponent<SFLight>();
        }
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(1f, 1.5f);
        trigger.isTrigger = true;
        // One Animator serves both the time log (field escapeDoor) and the door (_animator).
        // Program reads this same Animator through GetComponent to decide when to call NextLevel.
        Animator animator = go.AddComponent<Animator>();
        Host.SetField(go.AddComponent<EscapeDoorTimeLog>(), "escapeDoor", animator);
        EscapeDoor door = go.AddComponent<EscapeDoor>();
        Host.SetField(door, "_animator", animator);
        Host.SetField(door, "_signLight", signs);
        Host.SetField(door, "_sfLight", lights);
        return door;
    }

    /// <summary>
    /// With worldPositionStays false the child keeps its zero local position, so it sits at the
    /// parent's origin.
    /// </summary>
    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
