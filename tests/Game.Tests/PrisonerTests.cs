using UnityEngine;
using Xunit;

// J10, J11, the prisoner's part of J12 and his escape: a level's prisoner (StateManager and its states), driven through Control.
public class PrisonerTests
{
    // A level as the program builds it: its systems, a start door over ground, and what the test adds (to the scene and to
    // the prisoner prefab). Returns the first prisoner.
    static Prisoner Play(Vector2 door, System.Action extra, System.Action<Prisoner> prefab = null)
    {
        // Each call starts from a reset, so a second Play in one test builds a fresh scene.
        Host.Reset();
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Prisoner prisoner = Level.PrisonerPrefab();
            // The prefab hook runs before StartDoor takes the prefab, so its changes reach each
            // prisoner spawned from it.
            prefab?.Invoke(prisoner);
            Level.StartDoor(door, prisoner);
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            extra();
        });
        Host.LoadScene("S1-1");
        // 40 frames let the door bring out the first prisoner; FindObjectOfType returns null if
        // none is out yet.
        Host.Frame(40);
        return Object.FindObjectOfType<Prisoner>();
    }

    [Fact]
    public void HeWalksAtTheCappedSpeedJumpsAndLandsAndAFallFromTheLedgeKillsHim()
    {
        // The ledge's top is at 5.0 (4.5 plus half its height of 1), under a door at 5.8; the
        // ground's top is at 0.
        Prisoner prisoner = Play(new Vector2(0f, 5.8f), () => Level.Box("Ledge", new Vector2(0f, 4.5f), new Vector2(4f, 1f)));
        float top = prisoner.transform.position.y;

        Host.Press("Jump");
        Host.Frame();
        Host.Release("Jump");
        Assert.Equal(StateManager.PrisonerStateEnum.AIR, prisoner.GetCurrentState());
        Assert.Equal(PrisonerFrictionManager.FrictionState.AIR, prisoner.frictionManager.Get_frictionState());
        Host.Frame(30);
        // About half way through the jump he is more than 1.5 above where he stood.
        Assert.True(prisoner.transform.position.y > top + 1.5f);
        Host.Frame(40);
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());   // a jump's landing does not kill
        // He lands back at his standing height, to two decimal places.
        Assert.Equal(top, prisoner.transform.position.y, 2);
        Assert.Equal(PrisonerFrictionManager.FrictionState.GROUND, prisoner.frictionManager.Get_frictionState());

        Host.SetAxis("Horizontal", 1f);
        for (int i = 0; i < 30; i++)
        {
            Host.Frame();
            Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());
            // over the cap by at most one step's push: the next step brings him back to it
            Assert.InRange(prisoner.rigidbody2D.velocity.x, 1.5f, prisoner.Get_maxSpeed() + prisoner.Get_moveForce() * Time.fixedDeltaTime);
        }
        Host.Frame(60);                                          // off the ledge's edge, five units down
        Corpse corpse = Assert.Single(Object.FindObjectsOfType<Corpse>());
        Assert.Equal(Corpse.CorpseState.FALLEN_DIE, corpse.corpsesState);
        // The corpse rests about 0.32 above the ground's top at 0.
        Assert.Equal(0.32f, corpse.transform.position.y, 1);
        Assert.Equal(1, LevelManager.GetInstance().Get_deathCount());
    }

    [Fact]
    public void AHazardLeavesOneCorpseOfItsKindCountsOneDeathAndTheDoorBringsTheNext()
    {
        Prisoner prisoner = Play(new Vector2(0f, 0.8f), () =>
        {
            GameObject fire = new GameObject("FireZone");
            // The fire sits at x -2, in the path of a walk to the left from the door at x 0.
            fire.transform.position = new Vector2(-2f, 0.5f);
            fire.AddComponent<BoxCollider2D>().isTrigger = true;
            fire.AddComponent<FireZone>();
        });
        // the corpse prefab's detectors that a burning corpse instantiates (none needed here)
        Host.SetField(prisoner.Get_corpsePrefab(), "_dirCollideDetectPrefab", Host.Prefab("DirectionCollide"));

        Host.SetAxis("Horizontal", -1f);
        Host.Frame(30);
        Host.SetAxis("Horizontal", 0f);
        // his body and his escape trigger enter the fire in the same step: one death
        Corpse corpse = Assert.Single(Object.FindObjectsOfType<Corpse>());
        Assert.Equal(Corpse.CorpseState.FIRE_RUN, corpse.corpsesState);
        // A negative x scale faces left, the way he was walking.
        Assert.True(corpse.spriteRenderer.transform.localScale.x < 0);   // burning, it runs the way he faced
        Assert.Equal(1, LevelManager.GetInstance().Get_deathCount());
        Assert.Equal(StateManager.PrisonerStateEnum.NoneTorch, prisoner.GetCurrentState());

        Host.Frame(30);
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());
        // The next prisoner comes out of the door at x 0.
        Assert.Equal(0f, prisoner.transform.position.x, 2);
    }

    [Fact]
    public void HoldingRecallUndoesHisDeathAndReleasingLetsHimWalkOn()
    {
        Prisoner prisoner = Play(new Vector2(0f, 0.8f), () => Level.Spike(new Vector2(-2f, 0.15f)));
        Host.SetAxis("Horizontal", -1f);
        Host.Frame(30);
        Host.SetAxis("Horizontal", 0f);
        Assert.Equal(StateManager.PrisonerStateEnum.NoneTorch, prisoner.GetCurrentState());

        // Holding Recall puts TimeManager into LOAD; within 10 frames his death is undone.
        Host.SetAxis("Recall", 1f);
        Host.Frame(10);
        Assert.Equal(TimeManager.TimeMode.LOAD, TimeManager.GetInstance().GetLoadState());
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());
        Assert.Empty(Object.FindObjectsOfType<Corpse>());
        Assert.Equal(0, LevelManager.GetInstance().Get_deathCount());
        float x = prisoner.transform.position.x;
        Assert.InRange(x, -1.2f, -0.3f);                         // on his way back to the door

        // Releasing Recall goes back to SAVE, and he walks on from where the rewind left him.
        Host.SetAxis("Recall", 0f);
        Host.SetAxis("Horizontal", 1f);
        Host.Frame(10);
        Assert.Equal(TimeManager.TimeMode.SAVE, TimeManager.GetInstance().GetLoadState());
        Assert.True(prisoner.transform.position.x > x + 0.3f);
    }

    [Fact]
    public void ReachingTheEscapeDoorCountsOneEscape()
    {
        Prisoner prisoner = Play(new Vector2(0f, 0.8f), () => Level.EscapeDoor(new Vector2(2f, 0.75f)));
        Host.SetAxis("Horizontal", 1f);
        Host.Frame(30);
        Host.SetAxis("Horizontal", 0f);
        Host.Frame(10);                                          // gone, his escape trigger still on the door
        Assert.Equal(1, LevelManager.GetInstance().rescuedCount);
        Assert.Equal(StateManager.PrisonerStateEnum.NoneTorch, prisoner.GetCurrentState());
    }

    [Fact]
    public void AWindBlowsHimFasterThanHeWalks()
    {
        Prisoner prisoner = Play(new Vector2(0f, 0.8f), () =>
        {
            GameObject wind = new GameObject("WindGas");
            wind.transform.position = new Vector2(2f, 0.5f);
            BoxCollider2D zone = wind.AddComponent<BoxCollider2D>();
            // The zone spans x -1 to 5 (centre 2, width 6), so the prisoner at x 0 stands inside
            // it; Back and Front sit at its two ends.
            zone.size = new Vector2(6f, 1f);
            zone.isTrigger = true;
            GameObject back = new GameObject("Back"), front = new GameObject("Front");
            back.transform.position = new Vector2(-1f, 0.5f);
            front.transform.position = new Vector2(5f, 0.5f);
            WindGas gas = wind.AddComponent<WindGas>();
            Host.SetField(gas, "_zoneBack", back);
            Host.SetField(gas, "_zoneFront", front);
            Host.SetField(gas, "_windForce", 10f);
        });
        Host.Frame(30);
        Assert.True(prisoner.rigidbody2D.velocity.x > prisoner.Get_maxSpeed());   // standing still, he is not slowed in a wind
    }

    [Fact]
    public void TheGamepadsDPadWalksHimLeft()
    {
        Prisoner prisoner = Play(new Vector2(0f, 0.8f), () => { });
        // The active device's D-pad is driven directly, with no axis set, and is released after 20
        // frames.
        InControl.InputManager.ActiveDevice.DPadLeft.Value = 1f;
        Host.Frame(20);
        InControl.InputManager.ActiveDevice.DPadLeft.Value = 0f;
        Assert.True(prisoner.transform.position.x < -0.5f);
    }

    // Rule: a corpse's ground check probes under its feet where it lies now, at any height.
    [Fact]
    public void ACorpseThatFellOntoAHighLedgeIsOnGround()
    {
        Prisoner prisoner = Play(new Vector2(0f, 5.8f), () =>
        {
            Level.Box("Ledge", new Vector2(0f, 4.5f), new Vector2(8f, 1f));
            // The fire at a height of 6.9 hangs over the door at 5.8, so a jump reaches it.
            BladeTests.Trigger("FireZone", new Vector2(0f, 6.9f), 1f, 0.3f).AddComponent<FireZone>();
        });
        Host.SetField(prisoner.Get_corpsePrefab(), "_dirCollideDetectPrefab", Host.Prefab("DirectionCollide"));
        Host.Press("Jump");                                      // into the fire over his head
        Host.Frame();
        Host.Release("Jump");
        Host.Frame(20);
        Corpse corpse = Assert.Single(Object.FindObjectsOfType<Corpse>());
        // Waits until the corpse drops to 5.33 or 100 frames pass; the ledge's top is 5.0.
        for (int i = 0; i < 100 && corpse.transform.position.y > 5.33f; i++) Host.Frame();
        Assert.Equal(5.32f, corpse.transform.position.y, 1);     // it fell back onto the ledge, running
        Assert.True(corpse.CheckOnGround());
    }

    // Rule: a prisoner whose polygon collider is on his root, or who has no oxygen bar, still comes out and rewinds.
    [Fact]
    public void APrisonerWithARootPolygonOrWithoutAnOxygenBarComesOutAndRewinds()
    {
        // The extra polygon is a trigger, so it does not push against the ground.
        Prisoner prisoner = Play(new Vector2(0f, 0.8f), () => { }, p => p.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true);
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());

        // oxygenBar is cleared on the prefab before the door spawns from it.
        prisoner = Play(new Vector2(0f, 0.8f), () => Level.Spike(new Vector2(-2f, 0.15f)), p => p.oxygenBar = null);
        Host.SetAxis("Horizontal", -1f);
        Host.Frame(30);
        Host.SetAxis("Horizontal", 0f);
        Host.SetAxis("Recall", 1f);
        Host.Frame(10);
        Host.SetAxis("Recall", 0f);
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());
        Assert.Empty(Object.FindObjectsOfType<Corpse>());
    }
}
