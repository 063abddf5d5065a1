/*
 * Builds S1-1 with the level systems, a start door that spawns the prisoner and a 16-unit ground
 * strip, then compares Camera.main's position with the prisoner's after 40 settle frames. The
 * follow mode is written into ProCameraScript inside the scene setup, so it is in place when the
 * scene first runs. The first test then walks the prisoner right into a CameraShakeTrigger and
 * checks the camera's offset from him over time. The second test checks only where the camera
 * starts in multi-target mode.
 */
using UnityEngine;
using Xunit;

// J20: the level camera follows the spawned prisoner (in single and in multi-target mode); a shake trigger he walks into
// shakes it once.
public class CameraTests
{
    [Fact]
    public void CameraFollowsTheSpawnedPrisonerAndShakesOnItsTrigger()
    {
        Host.Reset();
        CameraShakeTrigger trigger = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Host.SetField(Object.FindObjectOfType<ProCameraScript>(), "_followFunctionType", ProCameraScript.followFunctionType.SINGLE);
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            GameObject go = new GameObject("CameraShakeTrigger");
            go.transform.position = new Vector2(3f, 0.5f);
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            trigger = go.AddComponent<CameraShakeTrigger>();
        });
        Host.LoadScene("S1-1");
        Host.Frame(40);
        Prisoner prisoner = Object.FindObjectOfType<Prisoner>();
        Transform camera = Camera.main.transform;
        // The casts to Vector2 drop z, so only the position in the plane has to match.
        Assert.Equal((Vector2)prisoner.transform.position, (Vector2)camera.position);

        Host.SetAxis("Horizontal", 1f);
        Host.Frame(30);
        // An exact equality, so in single mode the camera's x has to track his x with no lag.
        Assert.True(camera.position.x > 1f && camera.position.x == prisoner.transform.position.x);
        Assert.True(trigger.gameObject.activeSelf);
        Host.Frame(15);                                          // he reaches the trigger
        Host.SetAxis("Horizontal", 0f);
        // The trigger deactivating itself is what keeps the shake to a single shake.
        Assert.False(trigger.gameObject.activeSelf);             // it shakes once
        // Right after the shake the camera sits more than half a unit away from him.
        Assert.True(Vector2.Distance(camera.position, prisoner.transform.position) > 0.5f);
        Host.Frame(30);                                          // and settles back on him
        Assert.True(Vector2.Distance(camera.position, prisoner.transform.position) < 0.01f);
    }

    [Fact]
    public void InMultiTargetModeTheCameraFollowsThePrisonerToo()
    {
        Host.Reset();
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Host.SetField(Object.FindObjectOfType<ProCameraScript>(), "_followFunctionType", ProCameraScript.followFunctionType.MULTI);
            // The door is at x = 2 rather than 0, so the equality below cannot pass just because
            // the camera stayed at the origin.
            Level.StartDoor(new Vector2(2f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
        });
        Host.LoadScene("S1-1");
        Host.Frame(40);
        Assert.Equal((Vector2)Object.FindObjectOfType<Prisoner>().transform.position, (Vector2)Camera.main.transform.position);
    }
}
