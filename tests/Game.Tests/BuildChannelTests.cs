/*
 * Runs BuildConfigBase.Execute coroutines on a throwaway MonoBehaviour host and checks what each
 * step reports through its callback. In the first test one BuildContext is shared by three steps
 * run one after another, so each step pops the next pushed parameter in push order: "a", then "b",
 * then "c". Step records what its sync phase popped and keeps the async callback, so the test
 * decides when the async phase finishes. Crashing throws from either phase, to check that failure
 * is reported exactly once and the coroutine still ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvteVan.Runtime;
using UnityEngine;
using Xunit;

// J32: build steps run as coroutines in order, each popping its parameter; the channel config loads from Resources.
public class BuildChannelTests
{
    /// <summary>
    /// Only hosts StartCoroutine, which needs a MonoBehaviour.
    /// </summary>
    class Runner : MonoBehaviour { }

    /// <summary>
    /// SyncExecute stores the popped parameter and returns Sync; AsyncExecute only stores the
    /// callback in Finish, so nothing completes until the test calls Finish.
    /// </summary>
    class Step : BuildConfigBase
    {
        public bool Sync = true;
        public object Para;
        public Action<bool> Finish;
        public override bool SyncExecute(BuildContext context) { Para = context.GetPara(); return Sync; }
        public override void AsyncExecute(BuildContext context, Action<bool> onResult) { Finish = onResult; }
    }

    /// <summary>
    /// With InAsync false the sync phase throws; with it true the sync phase passes and
    /// AsyncExecute throws, so the loop below covers both throw sites.
    /// </summary>
    class Crashing : BuildConfigBase
    {
        public bool InAsync;
        public override bool SyncExecute(BuildContext context) { if (!InAsync) throw new InvalidOperationException("sync"); return true; }
        public override void AsyncExecute(BuildContext context, Action<bool> onResult) { throw new InvalidOperationException("async"); }
    }

    /// <summary>
    /// Yields the step as a nested coroutine and calls ended only after it has run out, so a step
    /// that hangs leaves ended false.
    /// </summary>
    static IEnumerator ThenEnd(IEnumerator step, Action ended)
    {
        yield return step;
        ended();
    }

    [Fact]
    public void StepsPopTheirParameterSkipWhenDisabledAndReportBothResults()
    {
        Host.Reset();
        Runner runner = new GameObject("Runner").AddComponent<Runner>();
        BuildContext context = new BuildContext();
        context.PushPara("a");
        context.PushPara("b");
        context.PushPara("c");

        Step disabled = new Step { Enable = false };
        bool? skipped = null;
        // The callback is expected to fire during StartCoroutine itself, before any frame runs.
        runner.StartCoroutine(disabled.Execute(context, b => skipped = b));
        Assert.True(skipped);
        Assert.Null(disabled.Para);                              // not executed, but "a" was popped

        Step ok = new Step();
        bool? okResult = null;
        runner.StartCoroutine(ok.Execute(context, b => okResult = b));
        Host.Frame(3);
        Assert.Equal("b", ok.Para);
        Assert.Null(okResult);                                   // waits for the async part
        ok.Finish(true);
        Host.Frame();
        Assert.True(okResult);

        // Finish is already set right after StartCoroutine, so the async phase starts in the same
        // call even though SyncExecute returned false; the overall result is still false although
        // the async part reports true.
        Step failing = new Step { Sync = false };
        bool? failResult = null;
        runner.StartCoroutine(failing.Execute(context, b => failResult = b));
        failing.Finish(true);
        Host.Frame();
        Assert.Equal("c", failing.Para);
        Assert.False(failResult);

        ChannelConfig config = ChannelSetting.Instance.Config;
        Assert.Equal("Default", config.Name);
        Assert.Equal("com.default.game", config.ApplicationIdentifier);
    }

    [Fact]
    public void AStepThatThrowsReportsFailureOnceAndEnds()
    {
        Host.Reset();
        Runner runner = new GameObject("Runner").AddComponent<Runner>();
        foreach (bool inAsync in new[] { false, true })
        {
            BuildContext context = new BuildContext();
            context.PushPara("a");
            List<bool> results = new List<bool>();
            bool ended = false;
            runner.StartCoroutine(ThenEnd(new Crashing { InAsync = inAsync }.Execute(context, results.Add), () => ended = true));
            Host.Frame(3);
            // Exactly one false: a throw must not lead to a second report.
            Assert.Equal(new[] { false }, results);
            Assert.True(ended);
        }
    }
}
