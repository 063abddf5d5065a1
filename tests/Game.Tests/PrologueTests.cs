/*
 * Builds a prologue scene with three log points, a spike behind the first and a guide far to the
 * left. It then drives the prisoner with the Horizontal axis over Host frames and checks each
 * stage in turn. The stages depend on their order. The walk right must pass the tip and the second
 * point before the death, so that the respawn lands there. The last walk reaches the final point,
 * and its Escape leads home. Point builds every log point the same way; they differ only in
 * whether they have a trigger and in which private fields HubTests.Set fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// J15: in the prologue a death brings the prisoner back at the latest log point, a tip sends the guide to his
// point, and the last log point saves "PrologueHasPass"; its ending goes home.
public class PrologueTests
{
    /// <summary>
    /// Places a log point at height 1 with its sprite child 0.6 below it. Every call passes fields
    /// as alternating field names and values for HubTests.Set.
    /// </summary>
    static LogPoint Point(float x, Prisoner prefab, bool trigger, params object[] fields)
    {
        GameObject go = new GameObject("LogPoint"), sprite = new GameObject("Sprite");
        go.transform.position = new Vector2(x, 1f);
        sprite.transform.SetParent(go.transform, false);
        sprite.transform.localPosition = new Vector2(0f, -0.6f);
        go.AddComponent<Animator>();
        // Only points the prisoner walks into get a trigger; the first point, where he starts, is
        // built without one.
        if (trigger)
        {
            BoxCollider2D collider = go.AddComponent<BoxCollider2D>();
            // A thin, tall box, 0.5 wide, so the prisoner sets it off within 0.25 units of the
            // point's x.
            collider.size = new Vector2(0.5f, 2f);
            collider.isTrigger = true;
        }
        LogPoint point = go.AddComponent<LogPoint>();
        point.sprite = sprite.transform;
        // Every point gets the same prefab, so whichever point is the latest can bring the
        // prisoner back.
        Host.SetField(point, "_prisonerPrefab", prefab);
        HubTests.Set(point, fields);
        return point;
    }

    [Fact]
    public void ThePrisonerComesBackAtTheLatestLogPointTheGuideWalksAndTheLastPointEndsThePrologue()
    {
        Host.Reset();
        LogPoint last = null;
        Animator ending = null;
        Prisoner_Guider guide = null;
        Host.AddScene("Prologue", () =>
        {
            Level.Systems();
            HubTests.Set(Object.FindObjectOfType<TransitionScene>(), "_homeName", new List<string> { "Home_1" }, "_unlockLvlName", new List<string> { "S1-9" });
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(30f, 1f));
            // At x -2.5, behind the first point at 0, so walking left from the start ends on it.
            Level.Spike(new Vector2(-2.5f, 0.15f));
            Prisoner_Prologue prefab = HubTests.Prisoner<Prisoner_Prologue, Control_Prologue>(Host.Prefab("Prisoner_Prologue"));
            // The corpse prefab is borrowed from the level prisoner prefab so that a death here
            // can leave a corpse.
            Host.SetField(prefab, "_corpsePrefab", Level.PrisonerPrefab().Get_corpsePrefab());
            Point(0f, prefab, false, "_isFirstLogPoint", true);
            Point(2.5f, prefab, true);
            ending = new GameObject("Ending").AddComponent<Animator>();
            // At x 6, far enough right that only the last walk reaches it; it carries the animator
            // whose state the ending check reads.
            last = Point(6f, prefab, true, "_isLastLogPoint", true, "_endPrologueAnimator", ending);

            GameObject guider = new GameObject("Guider");
            guider.transform.position = new Vector2(-12f, 0.4f);
            guide = HubTests.Prisoner<Prisoner_Guider, Control_Guider>(guider);
            // The control gets its guide reference by hand so it can move the guide.
            Host.SetField(guide.control, "_guider", guide);
            GameObject tip = new GameObject("GuiderTip");
            // At x 1.5, between the first and second points, so the walk right crosses it;
            // _movePoint 0 picks the guide's first point.
            tip.transform.position = new Vector2(1.5f, 0.5f);
            BoxCollider2D trigger = tip.AddComponent<BoxCollider2D>();
            trigger.isTrigger = true;
            HubTests.Set(tip.AddComponent<GuiderTip>(), "_spriteTipSR", tip.AddComponent<SpriteRenderer>(), "_movePoint", 0,
                "_sprites", new List<Sprite> { Sprite.Create(null, new Rect(), Vector2.zero) });
        });
        Host.AddScene("Home_0", () => { });
        Host.LoadScene("Prologue");

        // These frames let the scene start and the prisoner come out of the first point.
        Host.Frame(40);
        Prisoner_Prologue prisoner = Object.FindObjectOfType<Prisoner_Prologue>();
        Assert.InRange(prisoner.transform.position.x, 0f, 0.3f);   // out of the first log point
        Host.SetAxis("Horizontal", 1f);
        Host.Frame(70);                                          // past the tip and the second point
        Host.SetAxis("Horizontal", -1f);                         // back onto the spike behind the first point
        // Steps at most 200 frames and stops as soon as a death is counted, so he is not walked on
        // after dying.
        for (int i = 0; i < 200 && LevelManager.GetInstance().Get_deathCount() == 0; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        // Shows he walked back past the first point toward the spike and has not come back yet.
        Assert.True(prisoner.transform.position.x < -1f);
        Host.Frame(40);
        Assert.InRange(prisoner.transform.position.x, 2.5f, 2.8f);   // back at the latest point, not the first
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());
        Assert.InRange(guide.transform.position.x, -10.75f, -9.75f);   // at the guide's point 0, -10.25

        Host.SetAxis("Horizontal", 1f);
        // From about x 2.5, these frames must cover the 3.5 units to the last point at 6.
        Host.Frame(100);
        Host.SetAxis("Horizontal", 0f);
        Assert.Equal(1, PlayerPrefs.GetInt("PrologueHasPass"));
        Assert.True(ending.GetCurrentAnimatorStateInfo(0).IsName("EndPrologueAnimation"));
        // The prisoner's control is switched off so he stands still through the ending.
        Assert.False(prisoner.control.enabled);

        last.Escape();                                           // the ending clip's event
        // One frame lets the scene load started by Escape take effect.
        Host.Frame();
        Assert.Equal("Home_0", SceneManager.GetActiveScene().name);
    }
}
