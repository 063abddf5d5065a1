/*
 * Two rewind scenarios, both started with TimeManager.StartLoad. The first lets a box with a
 * TransformTimeLog fall for 300 steps and logs its height after each one. It then looks up each
 * rewound height in that log, so the gap between two lookups is the number of records one rewind
 * step goes back. The second rewinds a short way into the start door's opening and ends the rewind
 * early with EndLoad.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// J12: TimeManager records every TransformTimeLog each fixed step and replays the records backwards.
public class TimeRewindTests
{
    [Fact]
    public void RewindReplaysTheFallBackwardsFasterAndThenRecordsAgain()
    {
        Host.Reset();
        Rigidbody2D body = null;
        Host.AddScene("S1-1", () =>
        {
            new GameObject("Main Camera").AddComponent<Camera>();
            TimeManager timeManager = new GameObject("TimeManager").AddComponent<TimeManager>();
            Host.SetField(timeManager, "_playbackCanvasPrefab", Host.Prefab("PlaybackCanvas"));
            GameObject box = new GameObject("Box");
            body = box.AddComponent<Rigidbody2D>();
            box.AddComponent<BoxCollider2D>();
            box.AddComponent<TransformTimeLog>();
        });
        Host.LoadScene("S1-1");

        List<float> heights = new List<float>();
        // heights[i] is the box's height after step i, the history that the rewind is compared
        // with.
        for (int i = 0; i < 300; i++)
        {
            Host.Frame();
            heights.Add(body.transform.position.y);
        }
        // Relies on the rewind putting back recorded heights exactly; a height not in the list
        // gives -1.
        System.Func<int> recordIndex = () => heights.IndexOf(body.transform.position.y);

        TimeManager.GetInstance().StartLoad();
        Host.Frame();
        int first = recordIndex();
        Host.Frame();
        Assert.Equal(2, first - recordIndex());                 // two records a step at first
        Assert.True(heights[first] > heights[299]);            // he went back up
        // The body is expected to be Static while time runs back and Dynamic again once the
        // records run out.
        Assert.Equal(RigidbodyType2D.Static, body.bodyType);

        // Together with the two steps before, this makes 107 steps, 2.14 s at 0.02 s each, past
        // the two seconds after which the rate doubles.
        Host.Frame(105);
        int late = recordIndex();
        Host.Frame();
        Assert.Equal(4, late - recordIndex());                  // doubled after two seconds

        Host.Frame(40);                                          // the records run out
        Assert.Equal(TimeManager.TimeMode.SAVE, TimeManager.GetInstance().GetLoadState());
        Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
        float start = body.transform.position.y;
        Host.Frame(10);
        Assert.True(body.transform.position.y < start);         // and falls again
    }

    // Rule: while time runs back, particles pause and the start door's opening follows its records; let go, both play on
    // from where the records left them.
    [Fact]
    public void RewindingIntoTheDoorsOpeningResumesItAndItsParticlesWhereTheRecordsStood()
    {
        Host.Reset();
        ParticleSystem particles = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            particles = new GameObject("Dust").AddComponent<ParticleSystem>();
            particles.gameObject.AddComponent<ParticleTime>();
        });
        Host.LoadScene("S1-1");
        Animator door = StartDoor.GetInstance().animator;
        // Waits at most 100 frames for the Open state, then 10 more, so the door is partway
        // through opening.
        for (int i = 0; i < 100 && !door.GetCurrentAnimatorStateInfo(0).IsName("Open"); i++) Host.Frame();
        Host.Frame(10);
        float opened = door.GetCurrentAnimatorStateInfo(0).normalizedTime;

        TimeManager.GetInstance().StartLoad();
        Host.Frame(2);                                           // four records back
        Assert.False(particles.isPlaying);
        // Ends the rewind before the records run out.
        TimeManager.GetInstance().EndLoad();
        Host.Frame();
        Assert.True(particles.isPlaying);
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        // Lower than before the rewind, but only by 0.02 to 0.15, so the door resumes from the
        // rewound point instead of restarting.
        Assert.InRange(door.GetCurrentAnimatorStateInfo(0).normalizedTime, opened - 0.15f, opened - 0.02f);
    }
}
