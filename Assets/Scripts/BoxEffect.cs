using UnityEngine;

/// <summary>
/// 箱子的粒子特效
/// </summary>
public class BoxEffect : MonoBehaviour
{
    /// <summary>
    /// 播放粒子特效
    /// </summary>
    public void PlayEffect()
    {
        // Needs a ParticleSystem on this same object; it is looked up on every call.
        GetComponent<ParticleSystem>().Play();
    }
}
