using UnityEngine;

/// <summary>
/// 导体：接通或断开电源时被通知
/// </summary>
public class Conductor : MonoBehaviour
{
    /// <summary>
    /// 接通电源
    /// </summary>
    public virtual void Connected(EElectricDirection direction)
    {
    }

    /// <summary>
    /// 断开电源
    /// </summary>
    public virtual void Disconnected()
    {
    }
}
