using UnityEngine;
using Xunit;

// J26: a delay bomb touched by the prisoner counts down, then its blast kills him and pushes him away.
public class BombTests
{
    [Fact]
    public void TouchedBombCountsDownThenItsBlastKillsAndPushes()
    {
        Host.Reset();
        TriggerDelayBomb bomb = null;
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(16f, 1f));
            // The zone is 2 wide around x 2, so it spans x 1 to 3. The prisoner, walking right
            // from x 0, enters it.
            bomb = Bomb(new Vector2(2f, 0.25f));
        });
        Host.LoadScene("S1-1");
        Host.Frame(40);
        Prisoner prisoner = Object.FindObjectOfType<Prisoner>();

        Host.SetAxis("Horizontal", 1f);                         // he walks into the bomb's zone
        Host.Frame(30);
        Host.SetAxis("Horizontal", 0f);
        // The countdown has started but has not reached the 1 s _delay.
        Assert.True(bomb.hasTrigger && bomb.timer > 0f && bomb.timer < bomb.Get_delay());
        Assert.Equal(0, LevelManager.GetInstance().Get_deathCount());

        // Another 0.8 s on top of the walk takes the total past the 1 s delay.
        Host.Frame(40);                                          // the delay runs out
        Corpse corpse = Object.FindObjectOfType<Corpse>();
        Assert.Equal(1, LevelManager.GetInstance().Get_deathCount());
        Assert.Equal(Corpse.CorpseState.FALLEN_DIE, corpse.Get_corpsesState());
        // The bomb lies to his right, so the blast throws him toward negative x.
        Assert.True(corpse.rigidbody2D.velocity.x < -8.4f);     // thrown away from the bomb
        Assert.False(bomb.spriteRenderer.enabled || bomb.trigger2D.enabled || bomb.collider2D.enabled);

        // Recall is held for 10 frames and released. The 2 frames after it let the restored state
        // show.
        Host.SetAxis("Recall", 1f);                              // a rewind brings the bomb back, still counting
        Host.Frame(10);
        Host.SetAxis("Recall", 0f);
        Host.Frame(2);
        Assert.True(bomb.spriteRenderer.enabled && bomb.trigger2D.enabled && bomb.collider2D.enabled);
        // The bomb comes back armed and partway through its countdown, not reset to zero.
        Assert.True(bomb.hasTrigger && bomb.timer < bomb.Get_delay());
        Assert.Equal(StateManager.PrisonerStateEnum.GROUND, prisoner.GetCurrentState());
    }

    // A delay bomb as a level holds it: the blast zone (a trigger) on the root, the bomb's solid body and sprite on a child.
    static TriggerDelayBomb Bomb(Vector2 position)
    {
        GameObject go = new GameObject("TriggerDelayBomb");
        go.transform.position = position;
        BoxCollider2D zone = go.AddComponent<BoxCollider2D>();
        zone.size = new Vector2(2f, 1.5f);
        zone.isTrigger = true;
        GameObject body = new GameObject("Sprite");
        body.layer = Level.GroundLayer;
        body.transform.SetParent(go.transform, false);
        body.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        TriggerDelayBomb bomb = go.AddComponent<TriggerDelayBomb>();
        // The sprite sits on the child, so it is assigned by hand instead of being looked up on
        // the root.
        bomb.spriteRenderer = body.AddComponent<SpriteRenderer>();
        Host.SetField(bomb, "_delay", 1f);
        Host.SetField(bomb, "_explosionForce", 1000f);
        // The recall check in the test expects this log, linked to the bomb, to bring the bomb
        // back.
        Host.SetField(go.AddComponent<TriggerDelayBombTimeLog>(), "_bomb", bomb);
        return bomb;
    }
}
