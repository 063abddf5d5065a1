using UnityEngine;
using Xunit;

// J27: a lamp blinks with time; a sensing lamp lights when the prisoner enters its area and its light makes a sunflower bloom;
// a hiding light tells a lit body from a covered one.
public class LightTests
{
    [Fact]
    public void LampBlinksAndSensingLampLightsWhenEnteredAndItsLightBloomsASunflower()
    {
        Host.Reset();
        Lamp blinking = null, sensing = null;
        Sunflower flower = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            blinking = HangingLamp(new Vector2(-4f, 3f));
            blinking.canBlink = true;
            // Setting both bounds to 1 s fixes the interval, so a blink falls inside the 40
            // walking frames.
            Host.SetField(blinking, "_minBlinkInterval", 1f);
            Host.SetField(blinking, "_maxBlinkInterval", 1f);
            sensing = HangingLamp(new Vector2(3f, 3f));
            GameObject light = sensing.transform.Find("Light").gameObject;
            BoxCollider2D lit = light.AddComponent<BoxCollider2D>();
            // Centred on the lamp at (3, 3), a 3 × 6 light spans x 1.5 to 4.5 and y 0 to 6. That
            // reaches the sunflower at (4.2, 0.3).
            lit.size = new Vector2(3f, 6f);
            lit.isTrigger = true;
            Host.SetField(light.AddComponent<InteractLight>(), "_collider", lit);
            GameObject area = new GameObject("SensingArea");
            area.transform.position = new Vector2(3f, 0.5f);
            BoxCollider2D zone = area.AddComponent<BoxCollider2D>();
            // The sensing area spans x 2 to 4 and y 0 to 1 along the floor.
            zone.size = new Vector2(2f, 1f);
            zone.isTrigger = true;
            Host.SetField(area.AddComponent<SensingArea>(), "_lamp", sensing);
            GameObject go = new GameObject("Sunflower");
            go.tag = "SunCreature";
            go.transform.position = new Vector2(4.2f, 0.3f);
            flower = go.AddComponent<Sunflower>();
            flower.collider = go.AddComponent<BoxCollider2D>();
            flower.collider.isTrigger = true;
            flower.animator = go.AddComponent<Animator>();
            flower.spriteRenderer = go.AddComponent<SpriteRenderer>();
            SunCreatureTimeLog log = go.AddComponent<SunCreatureTimeLog>();
            Host.SetField(log, "_creature", flower);
            Host.SetField(flower, "_timeLog", log);
        });
        Host.LoadScene("S1-1");
        GameObject blinkLight = blinking.transform.Find("Light").gameObject, senseLight = sensing.transform.Find("Light").gameObject;
        Host.Frame(40);
        Assert.False(senseLight.activeSelf);                     // a sensing lamp starts dark
        Assert.Equal(SunCreature.SunState.OUT_SUN, flower.sunState);

        bool blinked = false;
        Host.SetAxis("Horizontal", 1f);                          // he walks into the sensing area while the other lamp blinks
        // This records whether the blinking light went dark at least once during the walk.
        for (int i = 0; i < 40; i++) { Host.Frame(); blinked |= !blinkLight.activeSelf; }
        Host.SetAxis("Horizontal", 0f);
        // The blinking lamp must have gone dark at least once and be lit again by the end.
        Assert.True(blinked && blinkLight.activeSelf);
        Assert.True(senseLight.activeSelf);
        Assert.Equal(SunCreature.SunState.IN_SUN, flower.sunState);   // its light reaches the sunflower
        Assert.True(flower.animator.GetCurrentAnimatorStateInfo(0).IsName("Bloom"));

        // Walking back left out of the area must turn the sensing lamp off.
        Host.SetAxis("Horizontal", -1f);                         // and leaves it
        Host.Frame(40);
        Assert.False(senseLight.activeSelf);
    }

    // Rule: a lamp, a fluorescent and a broken fluorescent set to flicker twice light up twice before their next interval.
    [Fact]
    public void LampsFlickerTheirCountOfTimes()
    {
        Host.Reset();
        Lamp lamp = null;
        Fluorescent tube = null, broken = null;
        Host.AddScene("S1-1", () =>
        {
            lamp = HangingLamp(Vector2.zero);
            lamp.canBlink = true;
            tube = Tube();
            broken = Tube();
            foreach (Object o in new Object[] { lamp, tube, broken })
            {
                // Equal bounds fix the interval at 3 s, and _minBlinkTime sets the flicker count
                // of 2.
                Host.SetField(o, "_minBlinkInterval", 3f);
                Host.SetField(o, "_maxBlinkInterval", 3f);
                Host.SetField(o, "_minBlinkTime", 2);
            }
        });
        Host.LoadScene("S1-1");
        // Breaking the third tube before counting checks that a broken tube still flickers its
        // count.
        broken.BreakLight();
        GameObject[] lights = { lamp.transform.Find("Light").gameObject, tube.sfLight.gameObject, broken.sfLight.gameObject };
        int[] flickers = new int[3];
        for (int i = 0; i < 250; i++)                            // the first interval is 3 s: one round of flickers in 5 s
        {
            bool[] was = System.Array.ConvertAll(lights, l => l.activeSelf);
            Host.Frame();
            // Only off-to-on changes are counted, so a light that is lit from the start adds
            // nothing.
            for (int j = 0; j < 3; j++)
                if (!was[j] && lights[j].activeSelf) flickers[j]++;
        }
        Assert.Equal(new[] { 2, 2, 2 }, flickers);
    }

    // Rule: a hiding light looks for a body at the corners of its bounds, also where the body is scaled.
    [Fact]
    public void AHidingLightSeesAScaledBodyInItsLightAndNotOneUnderCover()
    {
        Host.Reset();
        HidingLight light = null;
        GameObject lit = null, covered = null;
        Host.AddScene("S1-1", () =>
        {
            light = new GameObject("HidingLight").AddComponent<HidingLight>();
            light.transform.position = new Vector3(0f, 6f);
            lit = Level.Box("Lit", new Vector2(0f, 0.5f), new Vector2(0.5f, 0.5f));
            // The 0.5 box scaled by 2 is 1 unit wide in the world, with its corners at x ±0.5 and
            // y 0 to 1.
            lit.transform.localScale = new Vector3(2f, 2f, 1f);
            covered = Level.Box("Covered", new Vector2(4f, 0.5f), new Vector2(1f, 1f));
            // The ray from the light at (0, 6) to the covered box's corner (3.5, 0) crosses y = 3
            // at x = 1.75, which is inside the roof's 1.5 to 6.5.
            Level.Box("Roof", new Vector2(4f, 3f), new Vector2(5f, 0.2f));
        });
        Host.LoadScene("S1-1");
        Assert.False(light.IsInShadow(lit.GetComponent<Collider2D>()));
        Assert.True(light.IsInShadow(covered.GetComponent<Collider2D>()));
    }

    static Fluorescent Tube()
    {
        GameObject go = new GameObject("Fluorescent");
        go.AddComponent<SpriteRenderer>();
        new GameObject("Light").AddComponent<SFLight>().transform.SetParent(go.transform, false);
        Fluorescent tube = go.AddComponent<Fluorescent>();
        // Blinking is switched on here, where the lamp gets it from canBlink.
        Host.SetField(tube, "_canBlink", true);
        return tube;
    }

    // A lamp hanging on its rope (the rope holds it: kinematic here), its light on a child.
    static Lamp HangingLamp(Vector2 position)
    {
        GameObject go = new GameObject("Lamp");
        go.transform.position = position;
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        GameObject light = new GameObject("Light");
        light.transform.SetParent(go.transform, false);
        Lamp lamp = go.AddComponent<Lamp>();
        Host.SetField(lamp, "_distJoint", go.AddComponent<DistanceJoint2D>());
        Host.SetField(lamp, "_spriteRenderer", go.AddComponent<SpriteRenderer>());
        Host.SetField(lamp, "_light", light.AddComponent<SFLight>());
        return lamp;
    }
}
