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
        for (int i = 0; i < 300; i++)
        {
            Host.Frame();
            heights.Add(body.transform.position.y);
        }
        System.Func<int> recordIndex = () => heights.IndexOf(body.transform.position.y);

        TimeManager.GetInstance().StartLoad();
        Host.Frame();
        int first = recordIndex();
        Host.Frame();
        Assert.Equal(2, first - recordIndex());                 // two records a step at first
        Assert.True(heights[first] > heights[299]);            // he went back up
        Assert.Equal(RigidbodyType2D.Static, body.bodyType);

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
}
