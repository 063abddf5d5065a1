using UnityEngine;
using Xunit;

// J23: a fire zone leaves a burning corpse that runs and sets an inflammable box alight; a torch goes out in water.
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
            Level.Systems();
            Prisoner prisoner = Level.PrisonerPrefab();
            Host.SetField(prisoner.Get_corpsePrefab(), "_dirCollideDetectPrefab", Host.Prefab("DirCollide"));
            Level.StartDoor(new Vector2(0f, 0.8f), prisoner);
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            BladeTests.Trigger("FireZone", new Vector2(2f, 0.3f)).AddComponent<FireZone>();
            box = BoxTests.Breakable<InflammableBox, IceBoxTimeLog>(new Vector2(4.5f, 0.32f));

            BladeTests.Trigger("Water", new Vector2(-5f, 0.5f), 2f, 1f).tag = "Water";
            GameObject go = new GameObject("Torch");
            go.transform.position = new Vector3(-5f, 8f);
            new GameObject("PS_OuterFlame").transform.SetParent(go.transform, false);
            new GameObject("FireLight").transform.SetParent(go.transform, false);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Rigidbody2D>();
            torch = go.AddComponent<Torch>();
            Host.SetField(torch, "_collider2D", go.AddComponent<BoxCollider2D>());
        });
        Host.LoadScene("S1-1");
        Host.Frame(30);                                               // the torch is still falling, alight
        Assert.True(torch.GetComponent<SpriteRenderer>().enabled && torch.transform.Find("PS_OuterFlame").gameObject.activeSelf);

        Corpse corpse = BladeTests.Walk(1f);
        Assert.Equal(Corpse.CorpseState.FIRE_RUN, corpse.corpsesState);
        float x = corpse.transform.position.x;

        Host.Frame(45);
        Assert.True(corpse.transform.position.x > x + 2f);            // it runs, into the box
        Assert.True(box.isChecked && !box.isDestroyed);
        Assert.False(torch.GetComponent<SpriteRenderer>().enabled || torch.transform.Find("PS_OuterFlame").gameObject.activeSelf); // out in the water, long before its 5 s
        Host.Frame(110);                                              // alight after its delay, then burnt away
        Assert.True(box.isDestroyed);
    }
}
