/*
 * Spins the object about z while powered and pins player corpses that touch it. Connected and
 * Disconnected set the signed speed that Update applies each frame. OnTriggerEnter2D kills the
 * player, joins the corpse with a fixed joint and records its distance. Update drops that joint
 * once the corpse drifts away.
 */
using System.Collections.Generic;
using UnityEngine;

// 锯片类
public class Blade : Conductor
{
    [SerializeField] float _rotateSpeed; // 电机的转速

    float _currentRotateSpeed;

    /// <summary>
    /// Holds the joint on this blade for each corpse, so Update can destroy it later.
    /// </summary>
    Dictionary<GameObject, Joint2D> _deadBodies = new Dictionary<GameObject, Joint2D>();
    Dictionary<GameObject, float> _beginDistances = new Dictionary<GameObject, float>(); // key是尸体，值是接触时两物体的距离，用于判断尸体是否移动过大距离了

    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// 链接功能（电机接上电源开始转动）
    /// </summary>
    public override void Connected(EElectricDirection direction)
    {
        // A direction other than these two leaves the current speed unchanged.
        switch (direction)
        {
            case EElectricDirection.OBVERSE:
                _currentRotateSpeed = _rotateSpeed;
                break;
            case EElectricDirection.REVERSE:
                _currentRotateSpeed = -_rotateSpeed;
                break;
        }

        Debug.Log("Blade conneted Power direction is " + direction);
    }

    /// <summary>
    /// 取消链接（断电停止转动）
    /// </summary>
    public override void Disconnected()
    {
        _currentRotateSpeed = 0;
        Debug.Log("Blade disconneted Power direction is ");
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            Prisoner prisoner = other.transform.root.GetComponent<Prisoner>();
            Corpse corpse = prisoner.DieWithWeapon();
            if (!corpse)
            {
                return;
            }

            FixedJoint2D joint2D = gameObject.AddComponent<FixedJoint2D>(); // 连接尸体的关节
            Rigidbody2D rigidbody2D = corpse.GetComponent<Rigidbody2D>();
            joint2D.connectedBody = rigidbody2D;
            rigidbody2D.freezeRotation = false; // 解除旋转限制
            joint2D.autoConfigureConnectedAnchor = true;
            joint2D.breakForce = 40;    // 超过此力时关节将会断开

            _deadBodies.Add(corpse.gameObject, joint2D);   // 添加到容器中
            _beginDistances.Add(corpse.gameObject, (corpse.transform.position - transform.position).magnitude);       // 记录初始状态下两物体的距离
        }
    }

    private void Update()
    {
        // A speed of 90 turns the blade a quarter turn per second; a negative speed spins it the
        // other way.
        transform.Rotate(0, 0, _currentRotateSpeed * Time.deltaTime, Space.Self);

        // Loops over a copy because entries are removed inside the loop. Only a gain of at least
        // 0.1 units over the recorded distance frees a corpse; moving closer never does.
        foreach (var kv in new Dictionary<GameObject, Joint2D>(_deadBodies))
        {
            float currDistance = (kv.Key.transform.position - transform.position).magnitude;
            bool isFind = _beginDistances.TryGetValue(kv.Key, out float orgDistance);

            if (isFind && currDistance - orgDistance >= 0.1f)
            {
                Destroy(kv.Value);
                _deadBodies.Remove(kv.Key);
            }
        }
    }
}
