using UnityEngine;
using Xunit;

// J24: a FROZEN_BEAM beam kills with a FROZEN corpse, keeps the corpse frozen while it holds it and freezes it again
// once thawed; a FIRE_BEAM beam scalds.
public class BeamTests
{
    [Fact]
    public void FrozenBeamKillsWithAFrozenCorpseAndFreezesCorpses_FireBeamScalds()
    {
        Host.Reset();
        ArcReactor_Launcher2D frozen = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Prisoner prisoner = Level.PrisonerPrefab();
            // This is added on the prefab, so every corpse spawned from it carries one.
            prisoner.Get_corpsePrefab().gameObject.AddComponent<CorpseRayListener>();
            Level.StartDoor(new Vector2(0f, 0.8f), prisoner);
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            // Walking right reaches this frozen beam at x 2. Walking left reaches the fire beam at
            // x -2.
            frozen = Launcher(2f, BeamInformation.BeamType.FROZEN_BEAM);
            Launcher(-2f, BeamInformation.BeamType.FIRE_BEAM);
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);

        Corpse corpse = BladeTests.Walk(1f);
        Assert.Equal(Corpse.CorpseState.FROZEN, corpse.corpsesState);
        // At 50 frames a second, 200 frames is 4 s, which is longer than the corpse's own 3 s
        // freeze.
        Host.Frame(200);                                              // past the corpse's own 3 s: the beam holds it
        Assert.Equal(RigidbodyType2D.Static, corpse.rigidbody2D.bodyType);
        // The beam's frozenTime is 1 s. The 40 frames below are 0.8 s, so the corpse is still
        // frozen. The 20 after make 1.2 s, so it has thawed.
        frozen.enabled = false;                                       // the machine off
        Host.Frame(40);
        Assert.Equal(RigidbodyType2D.Static, corpse.rigidbody2D.bodyType);
        Host.Frame(20);                                               // thawed after the beam's frozenTime
        Assert.Equal(RigidbodyType2D.Dynamic, corpse.rigidbody2D.bodyType);
        // Re-enabling the beam must freeze the corpse again within a single frame.
        frozen.enabled = true;                                        // and frozen again by the beam
        Host.Frame();
        Assert.Equal(RigidbodyType2D.Static, corpse.rigidbody2D.bodyType);

        // A fresh prisoner walks left, to the fire beam at x -2.
        Assert.Equal(Corpse.CorpseState.SCALDE_DIE, BladeTests.Walk(-1f).corpsesState);
    }

    // A beam machine shining down from above at x.
    static ArcReactor_Launcher2D Launcher(float x, BeamInformation.BeamType type)
    {
        GameObject go = new GameObject(type.ToString());
        go.transform.position = new Vector3(x, 3f);
        go.transform.eulerAngles = new Vector3(0f, 0f, -90f);
        BeamInformation beam = go.AddComponent<BeamInformation>();
        beam.beamType = type;
        // This 1 s is what the 40- and 20-frame waits in the test fall either side of.
        beam.frozenTime = 1f;
        return go.AddComponent<ArcReactor_Launcher2D>();
    }
}
