/*
 * Spawns copies of a prefab at this position, first after the delay and then at every interval,
 * and gives each copy its CommonMove speed.
 */
using UnityEngine;

public class MoveBoxSpawner : MonoBehaviour
{
    [SerializeField] private GameObject _box;
    [SerializeField, Tooltip("物体速度")] private Vector2 _boxSpeed;
    [SerializeField, Tooltip("延迟")] private float _delay;
    [SerializeField, Tooltip("生成间隔时间")] private float _delta = 2;

    void Start()
    {
        InvokeRepeating("Init", _delay, _delta);
    }

    private void Init()
    {
        var box = Instantiate(_box, transform.position, Quaternion.identity);
        // The prefab needs a CommonMove component. Its Start runs after this assignment and
        // applies the value as the body's velocity.
        box.GetComponent<CommonMove>().speed = _boxSpeed;
    }
}
