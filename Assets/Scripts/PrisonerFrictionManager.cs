/*
 * Switches the prisoner's collider and rigidbody between ground, air and snowball physics
 * materials. The three materials are static, so the first instance to call Init fixes their
 * friction values for every later prisoner. Init has to run before SetFriction, because
 * SetFriction reads the stored prisoner. The state starts at NONE, so the first AIR request always
 * applies.
 */
using UnityEngine;

public class PrisonerFrictionManager : MonoBehaviour
{
    public static PhysicsMaterial2D GROUND_PM;
    public static PhysicsMaterial2D AIR_PM;
    public static PhysicsMaterial2D SNOWBALL_PM;

    /// <summary>
    /// 地面摩擦系数
    /// </summary>
    [Header("摩擦力设置"), SerializeField]
    private float _frictionOnGround = 0.15f;
    /// <summary>
    /// 空气摩擦系数
    /// </summary>
    [SerializeField]
    private float _frictionOnAir = 0.0f;
    /// <summary>
    /// 雪球摩擦系数
    /// </summary>
    [SerializeField]
    private float _frictionOnSnowBall;

    private Prisoner _prisoner;

    private FrictionState _frictionState;

    public FrictionState Get_frictionState()
    {
        return _frictionState;
    }

    public void Init(Prisoner prisoner)//初始化，在(Prisoner)prisoner里
    {
        _prisoner = prisoner;
        InitPhysicMaterial();
        InitFriction();
    }

    private void InitPhysicMaterial()//初始化物理材质
    {
        // Materials already created by an earlier instance are reused unchanged.
        if (!GROUND_PM)//地面材质
        {
            GROUND_PM = new PhysicsMaterial2D();
            GROUND_PM.name = "GroundPhysicsMaterial2D";
            GROUND_PM.friction = _frictionOnGround;
            GROUND_PM.bounciness = 0.0f;
        }

        if (!AIR_PM)//空气阻力
        {
            AIR_PM = new PhysicsMaterial2D();
            AIR_PM.name = "AirPhysicsMaterial2D";
            AIR_PM.friction = _frictionOnAir;
            AIR_PM.bounciness = 0.0f;
        }

        if (!SNOWBALL_PM)//雪球摩擦
        {
            SNOWBALL_PM = new PhysicsMaterial2D();
            SNOWBALL_PM.name = "SnowballPhysicsMaterial2D";
            SNOWBALL_PM.friction = _frictionOnSnowBall;
            SNOWBALL_PM.bounciness = 0.0f;
        }
    }

    /// <summary>
    /// 初始化角色与各个物体的摩擦
    /// </summary>
    private void InitFriction()
    {
        SetFriction(FrictionState.AIR);
    }

    public void SetGroundFriction()
    {
        SetFriction(FrictionState.GROUND);
    }

    public void SetFriction(FrictionState fs)//设置角色与物体的摩擦程度
    {
        // Ground friction becomes snowball friction only when exactly one object is stood on and
        // that object carries the SnowBall tag.
        if (fs == FrictionState.GROUND &&
            _prisoner.StandOnObject.Count == 1 &&
            _prisoner.StandOnObject[0].CompareTag("SnowBall"))
        {
            fs = FrictionState.SNOWBALL;
        }

        if (_frictionState == fs)//摩擦状态如果没改变，就不用执行改变摩擦的代码
        {
            return;
        }
        //否则执行摩擦系数改变的代码
        _frictionState = fs;
        // The body is kinematic only while the materials are swapped and is always left
        // non-kinematic afterward.
        _prisoner.rigidbody2D.isKinematic = true;
        switch (fs)
        {
            case FrictionState.GROUND:
                _prisoner.collider2D.sharedMaterial = GROUND_PM;
                _prisoner.rigidbody2D.sharedMaterial = GROUND_PM;
                break;
            case FrictionState.AIR:
                _prisoner.collider2D.sharedMaterial = AIR_PM;
                _prisoner.rigidbody2D.sharedMaterial = AIR_PM;
                break;
            case FrictionState.SNOWBALL:
                _prisoner.collider2D.sharedMaterial = SNOWBALL_PM;
                _prisoner.rigidbody2D.sharedMaterial = SNOWBALL_PM;
                break;
        }
        _prisoner.rigidbody2D.isKinematic = false;
    }

    public enum FrictionState
    {
        NONE,
        GROUND,
        AIR,
        SNOWBALL
    }
}
