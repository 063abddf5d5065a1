/*
 * Tests water and currents in a built S1-1 level. It walks the prisoner in and out of a FakeLiquid
 * volume, checking that oxygen drains, comes back and that the prisoner finally drowns, then
 * checks that DeadBodyPostman and Flow currents move the corpse and a piece of wood. A second test
 * drops wood into an upward DeadBodyPostman current and checks that it stays above the ground.
 */
using UnityEngine;
using Xunit;

// J14: water (FakeLiquid) takes the prisoner's oxygen until he drowns; currents carry corpses and wood.
public class WaterTests
{
    // A trigger volume of the level, x from center-2 to center+2, with its component.
    static T Volume<T>(string tag, float center) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.tag = tag;
        // At y 0.75 with a height of 1.5, the volume spans y 0 to 1.5, resting on the ground's top
        // at y 0.
        go.transform.position = new Vector2(center, 0.75f);
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.size = new Vector2(4f, 1.5f);
        trigger.isTrigger = true;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The axis is reset to 0 afterwards, so any frames that follow have the prisoner standing
    /// still.
    /// </summary>
    static void Walk(float direction, int frames)
    {
        Host.SetAxis("Horizontal", direction);
        Host.Frame(frames);
        Host.SetAxis("Horizontal", 0f);
    }

    [Fact]
    public void HeDrownsWhenHisOxygenRunsOutInWaterAndTheCurrentsCarryHisCorpseAndWood()
    {
        Host.Reset();
        LittleCreature creature = null;
        GameObject wood = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            Volume<FakeLiquid>("Water", 3f);
            Volume<DeadBodyPostman>("Untagged", 3f);
            Volume<Flow>("Untagged", -4f);
            // At x 4.7 the fish sits inside the water volume, which the first assert checks.
            GameObject fish = Level.Box("Fish", new Vector2(4.7f, 0.2f), new Vector2(0.3f, 0.3f));
            fish.AddComponent<Rigidbody2D>();
            creature = fish.AddComponent<LittleCreature>();
            // The wood starts at x -5, inside the Flow volume.
            wood = Level.Box("Wood", new Vector2(-5f, 0.25f), new Vector2(0.5f, 0.5f));
            wood.tag = "Wood";
            wood.AddComponent<Rigidbody2D>();
        });
        Host.LoadScene("S1-1");
        // Forty frames let the start door bring the prisoner out before anything is checked.
        Host.Frame(40);
        Prisoner prisoner = Object.FindObjectOfType<Prisoner>();
        Assert.True(creature.GetIsInWater());

        Walk(1f, 20);                                            // into the water
        Host.Frame(100);
        Assert.True(prisoner.Get_isInWater());
        Assert.InRange(prisoner.currOxygen, 55f, 65f);           // 20 a second
        Assert.True(prisoner.oxygenBar.activeSelf);
        Walk(-1f, 20);                                           // out: it comes back
        Host.Frame(60);
        // After twenty frames of walking and sixty of standing out of the water, oxygen is back at
        // its maximum.
        Assert.Equal(prisoner.Get_maxOxygen(), prisoner.currOxygen);
        Assert.False(prisoner.oxygenBar.activeSelf);

        Walk(1f, 20);
        // Two hundred and fifty frames in the water are expected to end in exactly one drowned
        // corpse and one counted death.
        Host.Frame(250);
        Corpse corpse = Assert.Single(Object.FindObjectsOfType<Corpse>());
        Assert.Equal(Corpse.CorpseState.DROWN_DIE, corpse.corpsesState);
        Assert.Equal(1, LevelManager.GetInstance().Get_deathCount());
        float x = corpse.transform.position.x;
        Host.Frame(50);
        Assert.True(corpse.transform.position.x > x + 0.5f);    // the DeadBodyPostman's current
        // The wood started at -5 and is expected past -2, the Flow volume's right edge.
        Assert.True(wood.transform.position.x > -2f);            // the Flow's, out of its end
    }

    // Rule: a current that drifts upward holds up what falls into it, however fast it comes.
    [Fact]
    public void AnUpwardCurrentHoldsUpWoodFallingIntoIt()
    {
        Host.Reset();
        GameObject wood = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            // Centered at 0, the current spans x -2 to 2 and y 0 to 1.5.
            DeadBodyPostman current = Volume<DeadBodyPostman>("Untagged", 0f);
            Host.SetField(current, "_driftDirection", 0);             // UP
            Host.SetField(current, "_speed", 2f);
            Host.SetField(current, "_force", 100f);
            // The wood is dropped from y 8, well above the current, so it enters it already
            // falling.
            wood = Level.Box("Wood", new Vector2(0f, 8f), new Vector2(0.5f, 0.5f));
            wood.tag = "Wood";
            wood.AddComponent<Rigidbody2D>();
        });
        Host.LoadScene("S1-1");
        // The lowest height starts at the drop height and tracks the minimum over all 100 frames,
        // so a brief dip to the ground would fail the test.
        float lowest = 8f;
        for (int i = 0; i < 100; i++)
        {
            Host.Frame();
            lowest = Mathf.Min(lowest, wood.transform.position.y);
        }
        Assert.True(lowest > 0.5f);                              // stopped before the ground
        // At the end the wood is expected in the upper part of the current, whose top is at 1.5.
        Assert.True(wood.transform.position.y > 1f);
    }
}
