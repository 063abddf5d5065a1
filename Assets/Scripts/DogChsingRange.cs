/*
 * Trigger zone that collects Player-tagged colliders and picks which one the dog chases. Each
 * physics step it drops destroyed entries and keeps the current target while it is still listed.
 * Otherwise it takes the first listed collider that HidingLight does not report in shadow, then
 * calls PrisonerInRange or PrisonerOutRange on the dog. FinishTarget clears the choice once a
 * target has been eaten.
 */
using System.Collections.Generic;
using UnityEngine;

public class DogChsingRange : MonoBehaviour
{
    public static DogChsingRange instance;

    [SerializeField] private Dog _dog;
    [SerializeField] private HidingLight _hidingLight;

    private Collider2D _currTarget;
    private List<Collider2D> _targetList = new List<Collider2D>();

    //====================================

    public Collider2D Get_currTarget() { return _currTarget; }

    //====================================

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitInstance();
        InitComponent();
    }

    private void InitInstance()
    {
        instance = this;
    }

    private void InitComponent()
    {
        if( !_dog ) _dog = FindObjectOfType<Dog>();
        if( !_hidingLight ) _hidingLight = FindObjectOfType<HidingLight>();
    }

    private void FixedUpdate()
    {
        CommonFixUpdate();
    }

    //查找目标，更新状态
    private void CommonFixUpdate()
    {
        for(int i = _targetList.Count-1;i >= 0;i--)
            if(!_targetList[i]) _targetList.RemoveAt(i);//可能目标对象已被摧毁

        if(_targetList.Count != 0)//范围内有可能的目标
        {
            // A current target is kept without a new shadow check for as long as it stays listed.
            if(_currTarget && _targetList.Contains(_currTarget))
                _dog.PrisonerInRange();
            else
            {
                _currTarget = FindTarget();//返回不受掩体影响的目标 为空时代表无可追逐的有效目标

                if(_currTarget) _dog.PrisonerInRange();
                else            _dog.PrisonerOutRange();
            }
        }
        else//范围内无已知可能目标
        {
            _currTarget = null;
            _dog.PrisonerOutRange();
        }
    }

    //====================================

    private Collider2D FindTarget()
    {
        // List order decides: the earliest added collider that is not in shadow wins.
        for(int i = 0;i < _targetList.Count;i++)
        {
            if( !_hidingLight.IsInShadow(_targetList[i]) ) return _targetList[i];
        }

        return null;
    }

    private void OnTriggerEnter2D( Collider2D collider )
    {
        if( collider.CompareTag("Player") && !_targetList.Contains(collider) ) _targetList.Add(collider);
    }

    /// <summary>
    /// Stay also adds, so a collider that is already overlapping, or that FinishTarget removed
    /// while it still overlaps, gets listed again.
    /// </summary>
    private void OnTriggerStay2D( Collider2D collider)
    {
        if( collider.CompareTag("Player") && !_targetList.Contains(collider) ) _targetList.Add(collider);
    }

    private void OnTriggerExit2D( Collider2D collider)
    {
        if( collider.CompareTag("Player") && _targetList.Contains(collider) ) _targetList.Remove(collider);
    }

    public void FinishTarget( Collider2D collider )
    {
        // Clearing first makes the next FixedUpdate choose again, even when the collider was not
        // listed.
        _currTarget = null;

        if( _targetList.Contains(collider) ) _targetList.Remove(collider);
    }
}
