using UnityEngine;

/// <summary>
/// 隐藏物组件
/// </summary>
public class Booty : ItemInHome
{
}
