/*
 * Corner marker placed in the level. When a collider whose object has a Snail_Corner enters it,
 * the marker hands itself over, so that snail snaps here and turns by this inspector-set corner
 * type.
 */
using UnityEngine;

public class SnailCorner : MonoBehaviour 
{
    public enum CornerType
    {
        Inside_Clockwise,
        Inside_Anti_clockwise,
        Outside_Clockwise,
        Outside_Anti_clockwise
    }
    
    [Header("拐角类型")]

    [SerializeField]
    private CornerType _cornerType = CornerType.Outside_Clockwise;

    public CornerType Get_cornerType()
    {
        return _cornerType;
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitVariable();
    }

    private void InitVariable()
    {
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        Snail_Corner corner = collider2D.GetComponent<Snail_Corner>();

        // Colliders without Snail_Corner pass through unaffected.
        if (corner)
        {
            corner.TurnCorner(this);
        }
    }
}
