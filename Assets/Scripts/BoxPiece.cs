/*
 * Spawns a copy of the piece prefab at a position and gives each direct child's SmallBoxPiece the
 * prefab's destroy delay. Every child needs that component, otherwise GetComponent gives null and
 * the Init call throws.
 */
using UnityEngine;

/// <summary>
/// 碎片效果：子物体为各个碎片
/// </summary>
public class BoxPiece : MonoBehaviour
{
    [Tooltip("碎片销毁延迟")]
    [SerializeField] private float _destroyDelay = 3f;

    /// <summary>
    /// 在指定位置生成碎片
    /// </summary>
    public static void CreateBoxPiece(BoxPiece prefab, Vector3 position)
    {
        BoxPiece boxPiece = Instantiate(prefab, position, Quaternion.identity);
        foreach (Transform piece in boxPiece.transform)
        {
            piece.GetComponent<SmallBoxPiece>().Init(boxPiece._destroyDelay);
        }
    }
}
