/*
 * Tests creature reactions to the prisoner in S1-1, all built through Play, which adds the test's
 * creatures inside the scene setup, loads the scene, runs 40 frames and returns the spawned
 * prisoner. Trigger makes a named box trigger at a point, and each caller adds the component that
 * reacts to it. Each test then drives the walk axis, or moves tagged "Player" boxes, frame by
 * frame and reads creature state, position, Animator state or facing. The sign of localScale.x
 * gives the facing: a negative value means the creature faces left.
 */
using UnityEngine;
using Xunit;

// J28: creatures react to the prisoner coming into range.
public class CreatureTests
{
    // Level S1-1's systems, start door and ground (x = -15..15), plus the creatures the test adds (also used by IceGiantTests).
    internal static Prisoner Play(System.Action creatures)
    {
        Host.Reset();
        Host.AddScene("S1-1", () =>
        {
            Level.Systems();
            Level.StartDoor(new Vector2(0f, 0.8f), Level.PrisonerPrefab());
            // A 30-wide, 1-high box centred at y = -0.5 puts the ground top at y = 0 across x =
            // -15..15.
            Level.Box("Ground", new Vector2(0f, -0.5f), new Vector2(30f, 1f));
            // Runs inside the scene setup, so the creatures exist from the scene's first frame.
            creatures();
        });
        Host.LoadScene("S1-1");
        // The prisoner is looked up only after these 40 frames, so the one returned is the one the
        // door spawned.
        Host.Frame(40);
        return Object.FindObjectOfType<Prisoner>();
    }

    /// <summary>
    /// The collider is centred on position with the given size; for the dog's range, size (8, 2) at
    /// (6, 1) spans x 2..10 and y 0..2.
    /// </summary>
    internal static GameObject Trigger(string name, Vector2 position, Vector2 size)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        BoxCollider2D trigger = go.AddComponent<BoxCollider2D>();
        trigger.size = size;
        trigger.isTrigger = true;
        return go;
    }

    // A dog at x = 6, its chasing range x = 2..10 and a hiding light over them.
    static Dog AddDog()
    {
        GameObject go = new GameObject("Dog");
        go.transform.position = new Vector3(6f, 0.25f);
        go.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.5f);
        go.AddComponent<Rigidbody2D>().freezeRotation = true;
        go.AddComponent<SpriteRenderer>();
        Dog dog = go.AddComponent<Dog>();
        Host.SetField(dog, "_animator", go.AddComponent<Animator>());
        // A mask with only the GroundLayer bit set, so the dog's ground checks see only
        // ground-layer colliders.
        Host.SetField(dog, "_whatIsGround", (LayerMask)(1 << Level.GroundLayer));
        Trigger("DogChsingRange", new Vector2(6f, 1f), new Vector2(8f, 2f)).AddComponent<DogChsingRange>();
        new GameObject("HidingLight").AddComponent<HidingLight>().transform.position = new Vector3(3f, 6f);
        return dog;
    }

    [Fact]
    public void TheDogChasesThePrisonerInRangeAndEatsHim()
    {
        Dog dog = null;
        Play(() => dog = AddDog());
        dog.SendMessage("RunStateManager");                      // the entering clip's end
        float start = dog.transform.position.x;

        Host.SetAxis("Horizontal", 1f);
        // Stops at the first frame a Corpse exists, so the dog's x below is read at the kill; the
        // 150-frame cap keeps a failing run finite.
        for (int i = 0; i < 150 && !Object.FindObjectOfType<Corpse>(); i++)
            Host.Frame();
        Host.SetAxis("Horizontal", 0f);
        // He starts at x = 0 and walks right, and the dog starts at x = 6, so running at him means
        // moving left by more than a unit.
        Assert.True(dog.transform.position.x < start - 1f);                                     // it ran at him
        Assert.Equal(Corpse.CorpseState.EATEN_DIE, Object.FindObjectOfType<Corpse>().corpsesState);
        Assert.Equal(1, LevelManager.GetInstance().Get_deathCount());
    }

    [Fact]
    public void TheBatFallsAndFliesTheBirdFliesAwayAndTheSnailCrawlsAndTurns()
    {
        Bat bat = null;
        Bird_FlyAway bird = null;
        Snail_Small snail = null;
        Play(() =>
        {
            // A 1×5 trigger centred at (2.5, 2.5) spans x 2..3 and y 0..5, so the prisoner walking
            // right along the ground passes through it.
            GameObject go = Trigger("Bat", new Vector2(2.5f, 2.5f), new Vector2(1f, 5f));
            new GameObject("Sprite").AddComponent<SpriteRenderer>().transform.SetParent(go.transform, false);
            go.AddComponent<Animator>();
            bat = go.AddComponent<Bat>();

            // The bird's 1×1 trigger spans x 3.5..4.5, further along his path than the bat's.
            go = Trigger("Bird", new Vector2(4f, 0.3f), new Vector2(1f, 1f));
            bird = go.AddComponent<Bird_FlyAway>();
            bird.animator = go.AddComponent<Animator>();
            bird.spriteRenderer = go.AddComponent<SpriteRenderer>();

            go = new GameObject("Snail");
            go.transform.position = new Vector3(-6f, 0.2f);
            snail = go.AddComponent<Snail_Small>();
            snail.animator = go.AddComponent<Animator>();
            snail.spriteRenderer = go.AddComponent<SpriteRenderer>();
            snail.markTransform = go.transform;
            Host.SetField(snail, "_rigidbody2D", go.AddComponent<Rigidbody2D>());
            Host.SetField(snail, "_collisionObject", new GameObject("Collision"));
            // The snail patrols x = -7..-5 and starts at -6, halfway between.
            Host.SetField(snail, "_startPoint", new Vector2(-7f, 0.2f));
            Host.SetField(snail, "_endPoint", new Vector2(-5f, 0.2f));
            Host.SetField(snail, "_timeLog", go.AddComponent<SnailBigTimeLog>());
            // The time log and the snail are linked both ways: the snail holds the log and the log
            // holds the snail.
            Host.SetField(go.GetComponent<SnailBigTimeLog>(), "_snail", snail);
        });
        // Play's 40 frames have already run, so by now the snail has moved right of its start at
        // -6.
        Assert.True(snail.transform.position.x > -6f);                          // crawls right

        Host.SetAxis("Horizontal", 1f);
        // Stops at the first frame the bat is in FallDown, with a 60-frame cap; hanging records
        // where it was at that moment.
        for (int i = 0; i < 60 && !bat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("FallDown"); i++) Host.Frame();
        Vector3 hanging = bat.transform.position;
        Host.Frame(40);
        Host.SetAxis("Horizontal", 0f);
        Assert.True(bat.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fly"));
        Assert.NotEqual(hanging, bat.transform.position);                       // flies off on its arc
        Assert.True(bird.hasFlownAway && bird.animator.GetCurrentAnimatorStateInfo(0).IsName("FlyAway"));

        // 60 more frames carry the snail to its end point at x = -5; the 10 frames after that show
        // it facing left and moving left.
        Host.Frame(60);
        float x = snail.transform.position.x;
        Host.Frame(10);
        Assert.True(snail.transform.localScale.x < 0f && snail.transform.position.x < x);    // turned at its end point
    }

    [Fact]
    public void TheSnailBossTurnsToChaseThePrisonerInItsHuntRangeAndLetsGoOfWhatNoLongerRidesIt()
    {
        Snail_Boss boss = null;
        Play(() =>
        {
            GameObject go = new GameObject("SnailBoss");
            go.transform.position = new Vector3(5f, 1f);
            // Inactive while being wired, so Unity runs the boss's Awake and OnEnable only at
            // SetActive(true), after its fields are set.
            go.SetActive(false);
            boss = go.AddComponent<Snail_Boss>();
            boss.animator = go.AddComponent<Animator>();
            boss.spriteRenderer = go.AddComponent<SpriteRenderer>();
            boss.shellCollider = go.AddComponent<BoxCollider2D>();
            boss.shellCollider.isTrigger = true;
            SnailBossTimeLog timeLog = go.AddComponent<SnailBossTimeLog>();
            Host.SetField(timeLog, "_boss", boss);
            Host.SetField(boss, "_timeLog", timeLog);
            Host.SetField(boss, "_rigidbody2D", go.AddComponent<Rigidbody2D>());
            Host.SetField(boss, "_frontSnailCollision", go.AddComponent<SnailCollision>());
            // The same SnailCollision serves as both the front and the upper collision.
            Host.SetField(boss, "_upSnailCollision", go.GetComponent<SnailCollision>());
            Host.SetField(boss, "_snailObjectManager", go.AddComponent<SnailObjectManager>());
            Host.SetField(boss, "_initState", Snail_Boss.SnailState.MOVE_NORMAL);
            Host.SetField(boss, "_minX", -12f);
            Host.SetField(boss, "_maxX", 12f);
            go.SetActive(true);
            // The 20×2 hunt range at (0, 1) spans x -10..10, taking in both the prisoner at 0 and
            // the boss at 5.
            Host.SetField(Trigger("HuntRange", new Vector2(0f, 1f), new Vector2(20f, 2f)).AddComponent<SnailBossHuntRange>(), "_boss", boss);
        });
        Host.Frame(100);
        float x = boss.transform.position.x;
        Host.Frame(10);
        Assert.Equal(Snail_Boss.SnailState.MOVE_CHASING, boss.snailState);
        // He stands left of the boss, so chasing him means facing left and x decreasing over the
        // last 10 frames.
        Assert.True(boss.transform.localScale.x < 0f && boss.transform.position.x < x);     // turned round and comes at him

        SnailObjectManager onSnail = boss.GetComponent<SnailObjectManager>();
        // The prisoner's collider is added by hand while he stands on the ground; one frame later
        // the list is expected to be empty again.
        onSnail.objectOnSnail.Add(Object.FindObjectOfType<Prisoner>().collider2D);    // as if he had ridden it: he stands on the ground
        Host.Frame();
        Assert.Empty(onSnail.objectOnSnail);
    }

    // Rule: when the one the dog chases leaves its range, it chases another still in range.
    [Fact]
    public void TheDogTurnsToAnotherTargetWhenItsTargetLeavesTheRange()
    {
        Dog dog = null;
        GameObject first = null, second = null;
        Play(() =>
        {
            dog = AddDog();
            first = Level.Box("Player", new Vector2(3f, 0.5f), new Vector2(0.4f, 0.6f));
            // Both targets lie inside the dog's range of x 2..10, at x = 3 and x = 9; the
            // kinematic bodies let them raise trigger contact.
            second = Level.Box("Player", new Vector2(9f, 0.5f), new Vector2(0.4f, 0.6f));
            foreach (GameObject target in new[] { first, second })
            {
                target.tag = "Player";
                target.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            }
        });
        dog.SendMessage("RunStateManager");
        Host.Frame();
        Assert.Same(first.GetComponent<Collider2D>(), DogChsingRange.instance.Get_currTarget());
        // Moving the first target to x = -10 takes it out of the range, so within two frames the
        // dog is expected to switch to the second.
        first.transform.position = new Vector3(-10f, 0.5f);
        Host.Frame(2);
        Assert.Same(second.GetComponent<Collider2D>(), DogChsingRange.instance.Get_currTarget());
    }

    // Rule: a kuri ball touching a wall on its right keeps heading left, step after step.
    [Fact]
    public void TheKuriBallHeadsAwayFromTheWallItTouches()
    {
        KuriBall ball = null;
        Play(() =>
        {
            // The wall spans x 6..8; the ball at x = 5.79 with radius 0.2 reaches 5.99, so it sits
            // 0.01 from the wall's left face.
            Level.Box("Wall", new Vector2(7f, 1f), new Vector2(2f, 2f));
            GameObject go = new GameObject("KuriBall");
            go.transform.position = new Vector3(5.79f, 0.2f);
            ball = go.AddComponent<KuriBall>();
            ball.animator = go.AddComponent<Animator>();
            ball.spriteRenderer = go.AddComponent<SpriteRenderer>();
            Host.SetField(ball, "_collider2D", go.AddComponent<CircleCollider2D>());
            go.GetComponent<CircleCollider2D>().radius = 0.2f;
            Host.SetField(ball, "_rigidbody2D", go.AddComponent<Rigidbody2D>());
            Host.SetField(ball, "_whatIsGround", (LayerMask)(1 << Level.GroundLayer));
        });
        // Checked on each of three frames, so the ball must keep facing left, not just turn once.
        for (int i = 0; i < 3; i++)
        {
            Host.Frame();
            Assert.True(ball.transform.localScale.x < 0f);
        }
    }
}
