using UnityEngine;

/// <summary>
/// 小生物类
/// </summary>
public class LittleCreature : MonoBehaviour
{
    // 是否在水中
    private bool isInWater;
    
    /// <summary>
    /// 初始化是否在水中
    /// </summary>
    private void InitIsInWater()
    {
        isInWater = false;
    }

    /// <summary>
    /// 获取是否在水中
    /// </summary>
    /// <returns></returns>
    public bool GetIsInWater()
    {
        return isInWater;
    }

    /// <summary>
    /// 当水中生物进入水中时
    /// </summary>
    public virtual void EnterWater()
    {
        // Overrides must call base, or GetIsInWater stops tracking water state.
        isInWater = true;
    }

    /// <summary>
    /// 当水中生物离开水中时
    /// </summary>
    public virtual void ExitWater()
    {
        isInWater = false;
    }
    
    // 方法--公共方法--Start
    private void Start()
    {
        // Runs in Start, so an EnterWater call made before Start is overwritten with false.
        InitIsInWater();
    }

    private void Update()
    {
        
    }
}
