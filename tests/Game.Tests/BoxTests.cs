using UnityEngine;
using Xunit;

// J25: a breakable box under a prisoner breaks after its delay (and counts for a box-breaking extra goal) and a rewind
// brings it back whole; a birth box appears after its delay (and goes on rewind); a spawner sends out moving boxes.
public class BoxTests
{
    [Fact]
    public void BoxUnderAPrisonerBreaksAndComesBackOnRewind_BirthBoxAndSpawnedBoxesAppear()
    {
        Host.Reset();
        DestroyBox box = null;
        BirthBox birth = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 1.5f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            // The 0.64 box centred at y = 0.32 spans 0..0.64 and rests on the ground's top at y =
            // 0 (centre -0.5, height 1). The prisoner starts at 1.5 and lands on it.
            box = Breakable<DestroyBox, DestroyBoxTimeLog>(new Vector2(0f, 0.32f));
            GameObject go = Level.Box("BirthBox", new Vector2(3f, 0.32f), new Vector2(0.64f, 0.64f));
            go.AddComponent<SpriteRenderer>();
            birth = go.AddComponent<BirthBox>();
            birth.animator = go.AddComponent<Animator>();
            Host.SetField(birth, "_pMSetting", go.AddComponent<PMSetting>());
            // The birth delay of 1.5 s must leave it off at the first check and on at the second.
            Host.SetField(birth, "_delay", 1.5f);
            BirthBoxTimeLog birthLog = go.AddComponent<BirthBoxTimeLog>();
            Host.SetField(birthLog, "birthBox", birth);
            go.AddComponent<ParticleSystem>();
            Host.SetField(birthLog, "boxEffect", go.AddComponent<BoxEffect>());
            Host.SetField(birth, "_timeLog", birthLog);
            GameObject moving = Host.Prefab("MoveBox");
            moving.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            moving.AddComponent<CommonMove>();
            MoveBoxSpawner spawner = new GameObject("MoveBoxSpawner").AddComponent<MoveBoxSpawner>();
            spawner.transform.position = new Vector3(-6f, 4f);
            Host.SetField(spawner, "_box", moving);
            Host.SetField(spawner, "_boxSpeed", new Vector2(1f, 0f));
            // A delay of 0.5 and a delta of 1 give spawns at 0.5 s, 1.5 s, 2.5 s and so on. The
            // count of two below depends on these values.
            Host.SetField(spawner, "_delay", 0.5f);
            Host.SetField(spawner, "_delta", 1f);
        });
        Host.LoadScene("S1-1");

        // Fifty frames put the check between the start and the end of the break.
        Host.Frame(50);
        Prisoner prisoner = Object.FindObjectOfType<Prisoner>();
        Assert.True(box.isStartDestroy && !box.isDestroyed);
        Assert.True(prisoner.transform.position.y > 0.64f);          // he stands on it
        Assert.False(birth.collider2D.enabled);

        Host.Frame(50);
        Assert.True(box.isDestroyed);
        Assert.False(box.collider2D.enabled || box.spriteRenderer.gameObject.activeSelf);
        Assert.True(prisoner.transform.position.y < 0.64f);          // and falls through
        Assert.True(birth.isStarted && birth.collider2D.enabled);
        CommonMove[] moving = Object.FindObjectsOfType<CommonMove>();   // spawned at 0.5 s and 1.5 s
        Assert.Equal(2, moving.Length);
        Assert.Equal(new Vector2(1f, 0f), moving[0].GetComponent<Rigidbody2D>().velocity);
        LevelInformation level = LevelManager.GetInstance().Get_levelInformation();   // were its extra goal to break a box
        // The goal is set only after the box broke, so SaveData judges it from the count already
        // made. A count of 1 is met by this one box.
        Host.SetField(level, "_extraTargetType", LevelInformation.ExtraTargetType.DESTROY_BOX_MORE_THAN);
        Host.SetField(level, "_extraTargetCount", 1);
        LevelManager.GetInstance().SaveData();                            // as completing the level does
        Assert.Equal(1, PlayerPrefs.GetInt("S1-1FinishExtra"));

        // Recall is held for 20 frames. One frame with it released then lets the rewound state
        // show.
        Host.SetAxis("Recall", 1f);
        Host.Frame(20);
        Host.SetAxis("Recall", 0f);
        Host.Frame();
        Assert.False(box.isDestroyed);
        Assert.True(box.collider2D.enabled && box.spriteRenderer.gameObject.activeSelf);
        Assert.True(prisoner.transform.position.y > 0.64f);
        Assert.False(birth.isStarted || birth.collider2D.enabled);
    }

    // A breakable box as a level holds it: solid collider, a slightly larger trigger, its sprite on a child, its time log.
    internal static T Breakable<T, TLog>(Vector2 center) where T : DestroyBox where TLog : DestroyBoxTimeLog
    {
        // This is the solid collider, a 0.64 square. The trigger below is 0.01 wider, so a body
        // resting on the solid face still lies inside it.
        GameObject go = Level.Box(typeof(T).Name, center, new Vector2(0.64f, 0.64f));
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(0.65f, 0.65f);
        trigger.isTrigger = true;
        GameObject sprite = new GameObject("Sprite");
        // worldPositionStays false keeps the sprite at its parent's origin.
        sprite.transform.SetParent(go.transform, false);
        T box = go.AddComponent<T>();
        box.spriteRenderer = sprite.AddComponent<SpriteRenderer>();
        box.spriteRenderer.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), Vector2.zero);
        box.sfPolygon = go.AddComponent<SFPolygon>();
        box.animator = go.AddComponent<Animator>();
        Host.SetField(box, "_pMSetting", go.AddComponent<PMSetting>());
        // The log type is its own parameter so a box can take another box's log, as FireTests does
        // with InflammableBox and IceBoxTimeLog.
        Host.SetField(box, "_timeLog", go.AddComponent<TLog>());
        return box;
    }
}
