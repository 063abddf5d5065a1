using UnityEngine;

/// <summary>
/// 自转恒星
/// </summary>
public class Sun : RotateSelf
{
}
