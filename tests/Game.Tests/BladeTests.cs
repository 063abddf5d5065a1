using SplatterSystem;
using UnityEngine;
using Xunit;

// J21: a blade kills with a WEAPON corpse pinned to it, a grinder shreds into pieces, a fast spin kills; J22: a ground spike
// pins a WEAPON corpse and holds it by its angle, an ice spike falls when a prisoner passes under its trigger, spears spawn
// on their timer.
public class BladeTests
{
    [Fact]
    public void BladeLeavesAPinnedWeaponCorpseAndAGrinderLeavesPieces()
    {
        Host.Reset();
        // Assigned by the scene builder, so it is null until LoadScene runs the builder.
        Blade blade = null;
        Host.AddScene("S1-1", () =>
        {
            Ground();
            blade = Trigger("Blade", new Vector2(-2f, 0.3f)).AddComponent<Blade>();
            Host.SetField(blade, "_rotateSpeed", 90f);
            // The chip is a prefab, so it stays inert and unfound until the grinder instantiates
            // it. Its two children are what the shred check counts, and their sprite renderers are
            // what the last checks watch.
            BoxPiece chip = Host.Prefab("PrisonerChip").AddComponent<BoxPiece>();
            for (int i = 0; i < 2; i++)
            {
                GameObject piece = new GameObject("Piece" + i);
                piece.transform.SetParent(chip.transform, false);
                SmallBoxPiece small = piece.AddComponent<SmallBoxPiece>();
                small.rigidbody2D = piece.AddComponent<Rigidbody2D>();
                small.spriteRenderer = piece.AddComponent<SpriteRenderer>();
            }
            Host.SetField(Trigger("Grinder", new Vector2(2f, 0.3f)).AddComponent<Grinder>(), "_prisonerChip", chip);
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);

        // The door is at x = 0, so walking left reaches the blade at x = -2, and walking right
        // later reaches the grinder at x = 2.
        Corpse corpse = Walk(-1f);
        Assert.Equal(Corpse.CorpseState.WEAPON_DIE, corpse.corpsesState);
        Assert.Equal(corpse.rigidbody2D, blade.GetComponent<FixedJoint2D>().connectedBody);
        blade.Connected(EElectricDirection.REVERSE);                  // powered, it spins backwards
        Host.Frame();
        // One frame of backwards spin from 0 wraps z to just under 360, because eulerAngles
        // reports angles in [0, 360); that is why the test checks for a value above 180.
        Assert.True(blade.transform.eulerAngles.z > 180f);

        Host.Frame(40);
        corpse = Walk(1f);
        // Prefabs are not found, so this returns the instance the grinder spawned, not the chip
        // prefab itself.
        BoxPiece pieces = Object.FindObjectOfType<BoxPiece>();              // shredded where he stood
        Assert.Equal(Corpse.CorpseState.BEYOND_BORDER_DIE, corpse.corpsesState);
        Assert.Equal(corpse.transform.position, pieces.transform.position);
        Assert.Equal(2, pieces.transform.childCount);
        Host.Frame(140);                                              // the pieces go after the chip's 3 s
        foreach (Transform piece in pieces.transform)
            Assert.True(piece.GetComponent<SmallBoxPiece>().spriteRenderer.enabled);
        Host.Frame(20);
        foreach (Transform piece in pieces.transform)
            Assert.False(piece.GetComponent<SmallBoxPiece>().spriteRenderer.enabled);
    }

    [Fact]
    public void SpikePinsAWeaponCorpse_IceSpikeFallsOnAPasserBy_SpearsSpawnOnTheirTimer()
    {
        Host.Reset();
        GroundSpike spike = null;
        IceSpike ice = null;
        Host.AddScene("S1-1", () =>
        {
            Ground();
            spike = Level.Spike(new Vector2(-3f, 0.15f));
            ice = Trigger("IceSpike", new Vector2(2f, 3f)).AddComponent<IceSpike>();
            ice.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            Host.SetField(Trigger("IceSpikeTrigger", new Vector2(2f, 0.5f)).AddComponent<IceSpikeTrigger>(), "_iceSpike", ice);
            // GetComponent expects a SpearSpawner to already be on the object once
            // SpearSpawnerTimeLog is added. If it returned null, the SetField calls below would
            // throw. The two components are wired to each other both ways.
            SpearSpawnerTimeLog spearLog = new GameObject("SpearSpawner").AddComponent<SpearSpawnerTimeLog>();
            SpearSpawner spawner = spearLog.GetComponent<SpearSpawner>();
            Host.SetField(spearLog, "_spearSpawner", spawner);
            Host.SetField(spawner, "_timeLog", spearLog);
            Host.SetField(spawner, "_spear", Host.Prefab("Spear"));
            Host.SetField(spawner, "_interval", 1f);
            spawner.transform.position = new Vector3(6f, 5f);
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);

        Corpse corpse = Walk(-1f);
        Assert.Equal(Corpse.CorpseState.WEAPON_DIE, corpse.corpsesState);
        Assert.Equal(corpse.rigidbody2D, spike.GetComponent<FrictionJoint2D>().connectedBody);

        Vector3 pinned = corpse.transform.position;
        Host.Frame(100);
        Assert.True((corpse.transform.position - pinned).magnitude < 0.1f);      // still on the spike 2 s later
        Assert.Equal(RigidbodyType2D.Static, ice.GetComponent<Rigidbody2D>().bodyType);
        // The ice trigger sits at (2, 0.5) under the spike at (2, 3). Holding the axis right for
        // 60 frames carries a prisoner under it.
        Host.SetAxis("Horizontal", 1f);
        Host.Frame(60);
        Assert.Equal(RigidbodyType2D.Dynamic, ice.GetComponent<Rigidbody2D>().bodyType);
        Assert.True(ice.transform.position.y < 2.5f);

        // Instantiate names copies "Spear(Clone)", so the count covers only spawned spears and not
        // the prefab.
        int spears = System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Spear(Clone)").Length;
        // At 50 frames a second, integer division gives the whole seconds run. For example, 215
        // frames means 215 / 50 = 4 spears are expected.
        Assert.Equal(Time.frameCount / 50, spears);                   // one a second

        spike.transform.eulerAngles = new Vector3(0f, 0f, 60f);       // turned, it holds with half its force
        Host.Frame();
        // The 2 is xUnit's decimal precision for the comparison, not a tolerance in force units.
        Assert.Equal(40f, spike.GetComponent<FrictionJoint2D>().maxForce, 2);
    }

    // Rule: a body spinning fast enough kills whichever way it turns.
    [Fact]
    public void ABodySpinningFastClockwiseKills()
    {
        Host.Reset();
        Host.AddScene("S1-1", () =>
        {
            Ground();
            GameObject wheel = Level.Box("Wheel", new Vector2(-2f, 0.3f), new Vector2(0.6f, 0.6f));
            Rigidbody2D body = wheel.AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
            // -720 degrees a second turns clockwise (negative z) at twice the 360 threshold set
            // below. The test therefore checks that the size of the spin, not its sign, decides
            // the kill.
            body.angularVelocity = -720f;
            VelocityDamageObject damage = wheel.AddComponent<VelocityDamageObject>();
            Host.SetField(damage, "_damageVelocity", 5f);
            Host.SetField(damage, "_damageAngularVelocity", 360f);
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);
        Assert.Equal(Corpse.CorpseState.FALLEN_DIE, Walk(-1f).corpsesState);
    }

    /// <summary>
    /// The ground is 16 by 1, centred at y = -0.5, so its top is at y = 0. The start door stands
    /// just above it at x = 0.
    /// </summary>
    static void Ground()
    {
        Level.Systems();
        new GameObject("MeshSplatter").AddComponent<MeshSplatterManager>();
        Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
        Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
    }

    /// <summary>
    /// The size defaults to 0.6 by 0.6. isTrigger makes the box report overlaps instead of blocking
    /// the prisoner.
    /// </summary>
    internal static GameObject Trigger(string name, Vector2 position, float width = 0.6f, float height = 0.6f)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(width, height);
        trigger.isTrigger = true;
        return go;
    }

    // Walks the prisoner until he leaves a corpse.
    internal static Corpse Walk(float axis)
    {
        // Counts the corpses first, then steps one frame at a time until the count changes or 150
        // frames pass. The axis is then set back to 0, so later frames don't keep the prisoner
        // walking.
        Host.SetAxis("Horizontal", axis);
        int before = Object.FindObjectsOfType<Corpse>().Length;
        for (int i = 0; i < 150 && Object.FindObjectsOfType<Corpse>().Length == before; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        Corpse[] after = Object.FindObjectsOfType<Corpse>();
        return after[after.Length - 1];
    }
}
