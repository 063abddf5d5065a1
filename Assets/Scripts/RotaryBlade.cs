/*
 * Extends the ground spike with a blood splatter, spawned through the splatter manager at the emit
 * point nearest each player or corpse it attaches.
 */
using SplatterSystem;
using UnityEngine;

public class RotaryBlade : GroundSpike
{
    [SerializeField]
    BitmapSplatterManager _bitmapSplatterManager; // 血花动画管理
    [SerializeField]
    GameObject[] _gameObjects;

    protected override void Update() {
        base.Update();
    }

    protected override void AddBody(Collider2D other)
    {
        // This runs on enter and on every stay step, so a body in contact keeps spawning splatter.
        base.AddBody(other);    // 添加钉子运动时阻力属性
        if (!(other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("Corpse")))
        {
            return;
        }
        
        // 在接触的地方溅出血花
        Vector3 targetPosition = other.transform.position;
        // Starts from the first emit point, so _gameObjects needs at least one entry, then keeps
        // whichever point is closest to the touching collider.
        Transform emitPoint = _gameObjects[0].transform;
        float dis = Vector2.Distance(targetPosition, emitPoint.position);
        for (int i = 0; i < _gameObjects.Length; i++)
        {
            if (Vector2.Distance(_gameObjects[i].transform.position, targetPosition) < dis)
            {
                emitPoint = _gameObjects[i].transform;
                dis = Vector2.Distance(emitPoint.position, targetPosition);
            }
        }
        
        Vector3 eulerAngles = this.transform.eulerAngles;
        this.transform.eulerAngles = Vector3.zero;      // 为了让血花显示正确
        _bitmapSplatterManager.Spawn(emitPoint.position);
        this.transform.eulerAngles = eulerAngles;
    }
}
