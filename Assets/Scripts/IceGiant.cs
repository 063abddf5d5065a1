/*
 * Runs a boss that, once angered, alternates between a floor slam and a freezing breath on two
 * independent timers, driving its Animator through a small state machine. FixedUpdate advances the
 * timers and returns to IDLE when an attack animation completes, while SwitchState plays each
 * state's animation and resets that attack's timer. The slam launches the grounded player, corpses
 * and snowballs listed by GroundChecker; the breath freezes the player to death and freezes every
 * corpse.
 */
using InControl;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class IceGiant : MonoBehaviour {

    public enum GiantState {
        IDLE,
        PICHAK,
        HIT_FLOOR,
        FREEZE_GAS
    }

    [Header("冰冻配置")]
    [SerializeField]
    private float _frozenTime = 3f;

    [Header("属性配置")]
    [Tooltip("起飞速度")]
    [SerializeField]
    private Vector2 _flyVelocity;

    [Header("行为配置")]
    [SerializeField]
    private float _hitFloorDelay;

    [SerializeField]
    private float _hitFloorInterval = 5f;

    [SerializeField]
    private float _freezeGasDelay = 3f;

    [SerializeField]
    private float _freezeGasInterval = 5f;

    [Header("组件配置")]
    public SpriteRenderer spriteRenderer;

    public SpriteRenderer effectSR;

    public Animator animator;

    [Header("动画配置")]
    [SerializeField]
    private string _idleAnimName = "Idle";

    [SerializeField]
    private string _hitFloorAnimName = "HitFloor";

    [SerializeField]
    private string _freezeGasAnimName = "FreezeGas";

    [SerializeField]
    private string _pichakAnimName = "IceGiant_Pichak";

    [SerializeField]
    private ParticleSystem Pichak; //奔走效果

    [SerializeField]
    private CameraShake _cameraShake;

    [SerializeField]
    private IceGiantTimeLog _timeLog;

    private Prisoner _prisoner;

    [HideInInspector]
    public GiantState giantState;

    [HideInInspector]
    public float hitFloorTimer;

    [HideInInspector]
    public float freezeGasTimer;

    private Control _control;

    public bool isTrigger;

    protected InputDevice input;

    protected void Awake() {
        input = InputManager.ActiveDevice;
        Init();
    }

    protected void Init() {
        InitVariable();

    }

    private void InitVariable() {
        // Timers start negative, so the first attack waits delay plus interval: with
        // _hitFloorDelay 0 and interval 5 the first slam comes 5 s after anger, and freeze gas
        // with 3 and 5 comes at 8 s.
        hitFloorTimer = -_hitFloorDelay;
        freezeGasTimer = -_freezeGasDelay;
        isTrigger = false;
    }

    private void Update() {
        input = InputManager.ActiveDevice;
    }

    private void FixedUpdate() {
        // Timers and state logic pause entirely while the time log reports loading.
        if (_timeLog.IsLoad()) {
            return;
        }

        // No attack starts until GiantAnger sets isTrigger. PICHAK has no per-step logic and is
        // left only through these timers or an outside SwitchState call.
        if (isTrigger) {
            CommonFixUpdate();
        }
        
        switch (giantState) {
            case GiantState.PICHAK:
                break;
            case GiantState.IDLE:
                IdleFixUpdate();
                break;
            case GiantState.HIT_FLOOR:
                HitFloorFixUpdate();
                break;
            case GiantState.FREEZE_GAS:
                FreezeGasFixUpdate();
                break;
        }
    }

    private void CommonFixUpdate() {
        // Both checks run in the same step: if both timers are due together, FREEZE_GAS is entered
        // second and replaces the slam animation, though the slam timer has already been reset to
        // 0. A due freeze can also cut a slam short.
        if (hitFloorTimer >= _hitFloorInterval) {
            SwitchState(GiantState.HIT_FLOOR);
        } else {
            hitFloorTimer += Time.deltaTime;
        }

        if (freezeGasTimer >= _freezeGasInterval) {
            SwitchState(GiantState.FREEZE_GAS);
        } else {
            freezeGasTimer += Time.deltaTime;
        }
    }

    private void IdleFixUpdate() {

    }

    private void HitFloorFixUpdate() {
        // normalizedTime reaches 1 once layer 0's current state has played through one time, which
        // ends the attack.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
            SwitchState(GiantState.IDLE);
        }
    }

    private void FreezeGasFixUpdate() {
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f) {
            SwitchState(GiantState.IDLE);
        }
    }

    public void SwitchState(GiantState state, float normalizeTime = 0) {
        // Re-entering the current state is ignored unless a nonzero normalizeTime is passed, which
        // replays that animation from that point and reruns its setup, including the timer reset.
        if (normalizeTime.Equals(0) && giantState == state) {
            return;
        }

        giantState = state;
        switch (giantState) {
            case GiantState.PICHAK:
                InitPichakState(normalizeTime);
                break;
            case GiantState.IDLE:
                InitIdleState(normalizeTime);
                break;
            case GiantState.HIT_FLOOR:
                InitHitFloorState(normalizeTime);
                break;
            case GiantState.FREEZE_GAS:
                InitFreezeGasState(normalizeTime);
                break;
        }
    }

    private void InitIdleState(float normalizeTime) {
        animator.Play(_idleAnimName, 0, normalizeTime);
    }

    private void InitPichakState(float normalizeTime) {
        AudioSystem.GetInstance().Play(gameObject, EventBase.EventType.BOSS_PICHAK);
        animator.Play(_pichakAnimName, 0, normalizeTime);

    }

    private void InitHitFloorState(float normalizeTime) {
        animator.Play(_hitFloorAnimName, 0, normalizeTime);
        hitFloorTimer = 0;
    }

    private void InitFreezeGasState(float normalizeTime) {
        animator.Play(_freezeGasAnimName, 0, normalizeTime);
        freezeGasTimer = 0;
    }

    private void HitFloorFuncition() {
        _cameraShake.Shake(0.5f, new Vector2(2, 2));

        if (!_prisoner) {
            _prisoner = FindObjectOfType<Prisoner>();
        }

        if (!_control) {
            _control = FindObjectOfType<Control>();
        }

        // The player is launched only when a prisoner is registered as grounded and no jump is
        // pressed on any of the three inputs, so jumping at the slam avoids it. Velocity goes to
        // the grounded prisoner, while state and animation go to the one found by
        // FindObjectOfType.
        if (_control && !_control.Get_jumpButtonDown() && GroundChecker.GROUND_PRISONER && !CrossPlatformInputManager.GetButtonDown("Jump") && !input.Action1) {
            AddVelocity(GroundChecker.GROUND_PRISONER.rigidbody2D, _flyVelocity);
            _prisoner.SwitchNewState(StateManager.PrisonerStateEnum.AIR);
            _prisoner.animator.Play("Jump", -1, 10);
            _prisoner.animator.SetBool("isJump", true);
            _prisoner.animator.SetBool("isWindZone", true);
        }

        // Destroyed bodies compare equal to null in Unity; walking backward keeps RemoveAt from
        // skipping an element.
        for (int i = GroundChecker.GROUND_CORPSES_LIST.Count - 1; i >= 0; i--) {
            if (!GroundChecker.GROUND_CORPSES_LIST[i]) {
                GroundChecker.GROUND_CORPSES_LIST.RemoveAt(i);
            }
        }

        for (int i = 0; i < GroundChecker.GROUND_CORPSES_LIST.Count; i++) {
            bool haveBody = false;
            // A corpse that any ice spike reports holding is left in place.
            for (int j = 0; j < IceSpike.iceSpikesList.Count; j++) {
                if (IceSpike.iceSpikesList[j].HasCorpse(GroundChecker.GROUND_CORPSES_LIST[i])) {
                    haveBody = true;
                    break;
                }
            }

            if (!haveBody) {
                AddVelocity(GroundChecker.GROUND_CORPSES_LIST[i], _flyVelocity);
            }
           
        }

        for (int i = GroundChecker.SNOWBALL_LIST.Count - 1; i >= 0; i--) {
            if (!GroundChecker.SNOWBALL_LIST[i]) {
                GroundChecker.SNOWBALL_LIST.RemoveAt(i);
            }
        }

        for (int i = 0; i < GroundChecker.SNOWBALL_LIST.Count; i++) {
            AddVelocity(GroundChecker.SNOWBALL_LIST[i], _flyVelocity);

        }

    }

    private void AddVelocity(Rigidbody2D rigidbody, Vector2 vel) {
        Vector2 v2 = rigidbody.velocity;
        // CompareTo returns 1 only when vy exceeds 0.01, so bodies already rising are not boosted
        // twice. Example: with _flyVelocity (0, 10), vy -2 becomes 8, while vy 3 is left as it is.
        if (v2.y.CompareTo(0.01f) == 1) {
            return;
        }
        rigidbody.velocity += vel;
    }

    private void FreezeGasFunction() {
        FreezePrisoner();
        FreezeCorpse();
    }

    private void FreezePrisoner() {
        if (!_prisoner) {
            _prisoner = FindObjectOfType<Prisoner>();
        }

        // Kills the player wherever the player is, with no ground or range check.
        _prisoner.DieFrozen();

    }

    private void FreezeCorpse() {
        // Every Corpse in the scene is frozen for _frozenTime seconds, not only those inside a
        // ground zone.
        Corpse[] corpses = FindObjectsOfType<Corpse>();
        for (int i = 0; i < corpses.Length; i++) {
            corpses[i].FreezeCorpse(_frozenTime);
        }

    }



    private void StartPichak() {
        Pichak.Play();
    }

    private void StopPichak() {
        Pichak.Stop();
    }

    private void GiantAnger() {
        // Starts the attack timers in FixedUpdate; within this class only InitVariable sets it
        // back to false.
        isTrigger = true;
    }


}
