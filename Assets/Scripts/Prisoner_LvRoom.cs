using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class Prisoner_LvRoom : Prisoner {
    public static Prisoner_LvRoom instance;

    /// <summary>
    /// 获取死亡速度
    /// </summary>
    public override float Get_dieVelocity()
    {
        // Fixed at 99999 in this room instead of the base value.
        return 99999;
    }

    protected override void Init()
    {
        base.Init();
        // Static handle to the most recently initialised instance; each new one overwrites it.
        instance = this;
        // Camera starts following this prisoner once it is initialised.
        ProCamera2D.Instance.AddCameraTarget(transform);
        ShowNewPrisoner();
    }

    /// <summary>
    /// 以死亡姿态死去
    /// </summary>
    public override Corpse DieWithWeapon()
    {
        // This and every other death variant here return null, so callers get no Corpse and must
        // handle null.
        return null;
    }

    /// <summary>
    /// 以冰冻的方式死去
    /// </summary>
    public override Corpse DieFrozen()
    {
        return null;
    }

    /// <summary>
    /// 以被熔岩烫死
    /// </summary>
    public override Corpse DieScalde()
    {
        return null;
    }

    /// <summary>
    /// 以高空坠落的方式死去
    /// </summary>
    public override Corpse DieFallen()
    {
        return null;
    }

    /// <summary>
    /// 以溺水式死去
    /// </summary>
    public override Corpse DieDrown()
    {
        return null;
    }

    /// <summary>
    /// 以越界的方式死亡
    /// </summary>
    public override Corpse DieBeyondBorder()
    {
        return null;
    }

    /// <summary>
    /// 以被吃掉的方式死亡
    /// </summary>
    public override Corpse DieEaten()
    {
        return null;
    }

    /// <summary>
    /// 以火焰死亡
    /// </summary>
    public override Corpse DieFire()
    {
        return null;
    }
}
