using UnityEngine;
using Xunit;

// J23: a fire zone leaves a burning corpse that runs and sets an inflammable box and other corpses alight; a torch goes out
// in water and lights again when rewound.
public class FireTests
{
    [Fact]
    public void FireZoneLeavesABurningCorpseThatRunsIntoAnInflammableBox_ATorchGoesOutInWater()
    {
        Host.Reset();
        InflammableBox box = null;
        Torch torch = null;
        Host.AddScene("S1-1", () =>
        {
            BurningLevel();
            // The fire zone sits at x = 2, on the prisoner's way right from the door at 0.
            BladeTests.Trigger("FireZone", new Vector2(2f, 0.3f)).AddComponent<FireZone>();
            // The inflammable box gets IceBoxTimeLog through the generic log parameter.
            box = BoxTests.Breakable<InflammableBox, IceBoxTimeLog>(new Vector2(4.5f, 0.32f));

            BladeTests.Trigger("Water", new Vector2(-5f, 0.5f), 2f, 1f).tag = "Water";
            // The torch is dropped from y = 8 above the water at x = -5, so it lands in the water.
            torch = Torch(new Vector3(-5f, 8f));
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);                                               // the torch is still falling, alight
        Assert.True(torch.GetComponent<SpriteRenderer>().enabled && torch.transform.Find("PS_OuterFlame").gameObject.activeSelf);

        // Walks right into the fire zone. The returned corpse is the one he leaves there.
        Corpse corpse = BladeTests.Walk(1f);
        Assert.Equal(Corpse.CorpseState.FIRE_RUN, corpse.corpsesState);
        float x = corpse.transform.position.x;

        Host.Frame(45);
        // The box is at 4.5, so running more than 2 past the zone reaches it.
        Assert.True(corpse.transform.position.x > x + 2f);            // it runs, into the box
        Assert.True(box.isChecked && !box.isDestroyed);
        Assert.False(torch.GetComponent<SpriteRenderer>().enabled || torch.transform.Find("PS_OuterFlame").gameObject.activeSelf); // out in the water, long before its 5 s
        Host.Frame(110);                                              // alight after its delay, then burnt away
        Assert.True(box.isDestroyed);
    }

    // Rule: a torch that went out at its time lights again when time runs back to before then.
    [Fact]
    public void ATorchOutAtItsTimeLightsAgainWhenRewoundToBeforeIt()
    {
        Host.Reset();
        Torch torch = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            torch = Torch(new Vector3(2f, 0.5f));
            // The torch hides after 1 s, so 60 frames later it must be out.
            Host.SetField(torch, "_hideDelay", 1f);
        });
        Host.LoadScene("S1-1");
        Host.Frame(60);
        Assert.False(torch.GetComponent<SpriteRenderer>().enabled);
        // StartLoad begins running time back.
        TimeManager.GetInstance().StartLoad();
        Host.Frame(10);                                          // 20 records back: 0.8 s
        Assert.True(torch.GetComponent<SpriteRenderer>().enabled);
    }

    // Rule: a burning corpse sets another corpse burning for the whole fire time, however long that one has lain thawed.
    [Fact]
    public void ABurningCorpseSetsAnOldCorpseBurning()
    {
        Host.Reset();
        GameObject fire = null;
        Host.AddScene("S1-1", () =>
        {
            BurningLevel();
            // The spike at x = -3 kills the first prisoner walking left and leaves the old corpse
            // there.
            Level.Spike(new Vector2(-3f, 0.15f));
            fire = BladeTests.Trigger("FireZone", new Vector2(-1.5f, 0.3f));
            fire.AddComponent<FireZone>();
            // Kept off so the first prisoner passes it unharmed. Turned on later, it burns the
            // second.
            fire.SetActive(false);
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);
        Corpse old = BladeTests.Walk(-1f);
        // FreezeCorpse(0f) freezes the corpse and thaws it at once.
        old.FreezeCorpse(0f);                                    // frozen and thawed at once, as frost leaves a corpse
        Host.Frame(300);                                         // longer than a fire burns
        fire.SetActive(true);
        Assert.Equal(Corpse.CorpseState.FIRE_RUN, BladeTests.Walk(-1f).corpsesState);
        // Allows up to 150 frames for the fire to reach the old corpse, then 10 more to see it
        // stay.
        for (int i = 0; i < 150 && old.corpsesState != Corpse.CorpseState.FIRE_STAY; i++) Host.Frame();
        Host.Frame(10);
        Assert.Equal(Corpse.CorpseState.FIRE_STAY, old.corpsesState);
        Assert.InRange(old.effectTimer, 0f, 0.5f);               // its fire has just begun: it can spread it
    }

    // Level S1-1's systems and a start door over ground, its prisoners' corpses ready to burn (the detector they place).
    static void BurningLevel()
    {
        Level.Systems();
        Prisoner prisoner = Level.PrisonerPrefab();
        // Every corpse from this prisoner gets the DirCollide detector it places.
        Host.SetField(prisoner.Get_corpsePrefab(), "_dirCollideDetectPrefab", Host.Prefab("DirCollide"));
        Level.StartDoor(new Vector2(0f, 0.8f), prisoner);
        Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
    }

    // A torch in the air, alight, that records its place and turn.
    static Torch Torch(Vector3 position)
    {
        GameObject go = new GameObject("Torch");
        go.transform.position = position;
        // The children are named as the code looks them up, and the tests find PS_OuterFlame by
        // name.
        new GameObject("PS_OuterFlame").transform.SetParent(go.transform, false);
        new GameObject("FireLight").transform.SetParent(go.transform, false);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>();
        Torch torch = go.AddComponent<Torch>();
        Host.SetField(torch, "_collider2D", go.AddComponent<BoxCollider2D>());
        // Records rotation too, so a rewind restores the torch's turn.
        Host.SetField(torch, "_saveRotation", true);
        return torch;
    }
}
