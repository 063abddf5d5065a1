/*
 * CreatureTests.Play builds a level around a setup action and returns its prisoner. The first test
 * wires an IceGiant to its time log both ways, with an anger trigger at x 2 and a 30-unit ground
 * checker. It walks the prisoner in until the giant reaches PICHAK. It then sends the
 * animation-event messages by name at each state: GiantAnger, HitFloorFuncition on HIT_FLOOR and
 * FreezeGasFunction on FREEZE_GAS. The second test pushes a snowball and checks its size, collider
 * and sprite.
 */
using UnityEngine;
using Xunit;

// J29: the angered ice giant stamps (the grounded prisoner is thrown up) and breathes frost (FROZEN death); snowballs grow as they roll.
public class IceGiantTests
{
    [Fact]
    public void TheAngeredGiantsStampThrowsThePrisonerUpAndItsGasFreezesHim()
    {
        IceGiant giant = null;
        Prisoner prisoner = CreatureTests.Play(() =>
        {
            GameObject go = new GameObject("IceGiant");
            go.transform.position = new Vector3(8f, 2f);
            giant = go.AddComponent<IceGiant>();
            giant.animator = go.AddComponent<Animator>();
            giant.spriteRenderer = go.AddComponent<SpriteRenderer>();
            giant.effectSR = new GameObject("Effect").AddComponent<SpriteRenderer>();
            IceGiantTimeLog log = go.AddComponent<IceGiantTimeLog>();
            Host.SetField(log, "_iceGiant", giant);
            // The log and the giant point at each other, so both fields are set.
            Host.SetField(giant, "_timeLog", log);
            Host.SetField(giant, "_cameraShake", go.AddComponent<CameraShake>());
            // A fly velocity of 8 straight up is what throws the grounded prisoner; the test
            // expects a rise of more than 0.5 within 10 frames.
            Host.SetField(giant, "_flyVelocity", new Vector2(0f, 8f));
            Host.SetField(CreatureTests.Trigger("AngerTrigger", new Vector2(2f, 1f), new Vector2(1f, 2f)).AddComponent<IceGiantAngerTrigger>(), "iceGiant", giant);
            // The ground checker is 30 units wide at floor level, so it covers the prisoner
            // wherever he walks.
            CreatureTests.Trigger("GroundChecker", new Vector2(0f, 0.1f), new Vector2(30f, 0.2f)).AddComponent<GroundChecker>();
        });

        Host.SetAxis("Horizontal", 1f);
        // The prisoner walks right into the anger trigger until the giant is in PICHAK, with a cap
        // of 100 frames.
        for (int i = 0; i < 100 && giant.giantState != IceGiant.GiantState.PICHAK; i++) Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        Assert.Equal(IceGiant.GiantState.PICHAK, giant.giantState);
        // No clip plays here, so the test sends each event message itself, in the order its state
        // is reached.
        giant.SendMessage("GiantAnger");                                   // the roar's animation event

        for (int i = 0; i < 300 && giant.giantState != IceGiant.GiantState.HIT_FLOOR; i++) Host.Frame();
        // The stamp's message is sent only once HIT_FLOOR is reached, and the prisoner's height is
        // read right after it.
        giant.SendMessage("HitFloorFuncition");                            // the stamp lands
        float y = prisoner.transform.position.y;
        Host.Frame(10);
        Assert.Equal(StateManager.PrisonerStateEnum.AIR, prisoner.GetCurrentState());
        Assert.True(prisoner.transform.position.y > y + 0.5f);

        for (int i = 0; i < 300 && giant.giantState != IceGiant.GiantState.FREEZE_GAS; i++) Host.Frame();
        giant.SendMessage("FreezeGasFunction");                            // the frost breath
        Corpse corpse = Object.FindObjectOfType<Corpse>();                  // frozen where he stood, then thawing on the giant's clock
        // The frost leaves a corpse in CANCEL_FROZEN with a static body, and it counts as exactly
        // one death.
        Assert.True(corpse.corpsesState == Corpse.CorpseState.CANCEL_FROZEN && corpse.rigidbody2D.bodyType == RigidbodyType2D.Static);
        Assert.Equal(1, LevelManager.GetInstance().Get_deathCount());
    }

    [Fact]
    public void ARollingSnowballGrowsAndEachDrawingReplacesTheLast()
    {
        SnowBall ball = null;
        CreatureTests.Play(() =>
        {
            GameObject go = new GameObject("SnowBall");
            go.transform.position = new Vector3(-5f, 0.32f);
            ball = go.AddComponent<SnowBall>();
            ball.rigidbody2D = go.AddComponent<Rigidbody2D>();
            ball.collider2D = go.AddComponent<CircleCollider2D>();
            Host.SetField(ball, "_spriteRenderer", go.AddComponent<SpriteRenderer>());
            Host.SetField(ball, "_animator", go.AddComponent<Animator>());
            Host.SetField(ball, "_cameraShake", go.AddComponent<CameraShake>());
        });
        // The ball starts at a diameter of 64.
        Assert.Equal(64, ball.diameter);
        Sprite drawn = ball.GetComponent<SpriteRenderer>().sprite;
        ball.rigidbody2D.velocity = new Vector2(3f, 0f);                  // pushed: it rolls
        Host.Frame(50);
        Assert.True(ball.diameter > 70);
        // The radius is the diameter over 200: 64 gives 0.32, the height the ball is placed at.
        Assert.Equal(ball.diameter / 200f, ball.collider2D.radius);
        // Assert.False on a Sprite uses Unity's bool conversion, which is false for a destroyed
        // object, so the first drawing was destroyed.
        Assert.False(drawn);                                              // each size's drawing replaces the last
        Assert.True(ball.GetComponent<SpriteRenderer>().sprite);
    }
}
