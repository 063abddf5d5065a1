/*
 * A torch whose transform, burn timer and water contact are recorded for rewinding. While not
 * loading, it burns for _hideDelay seconds and then hides its flame, light, sprite and collider.
 * Touching a Water trigger hides it at once. LoadTime pops the position, rotation, timer and water
 * flag. It relights the torch when the popped step was dry and still within the burn time. When
 * the history runs out, the torch object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;


public class Torch : TransformTimeLog {
    [Header("组件配置")]
    [SerializeField] private Collider2D _collider2D;
    private GameObject _flameParticle;
    private GameObject _fireLight;
    private SpriteRenderer _spriteRenderer;
    private float _timer;
    private bool _inWater;
    private bool _preInWater;

    [Header("火炬配置")]
    [Tooltip("消失时间")]
    [SerializeField] private float _hideDelay = 5f;

    private List<float> _timerList = new List<float>();
    private List<bool> _inWaterList = new List<bool>();

    public override void SaveTime()
    {
        base.SaveTime();
        _timerList.Add(_timer);
        _inWaterList.Add(_inWater);
    }

    /// <summary>
    /// Returns false after destroying the object when no record is left. Otherwise it returns true.
    /// </summary>
    public override bool LoadTime()
    {
        if (_timerList.Count == 0)
        {
            Destroy(gameObject);
            return false;
        }

        // The load transition and the position and angle pops are done here instead of through
        // base.LoadTime. This relies on the base SaveTime pushing one position and one angle per
        // call.
        if (!_isLoad)
        {
            _isLoad = true;
            SaveToLoadEvent();
        }
        
        transform.position = _positionList[_positionList.Count - 1];
        _positionList.RemoveAt(_positionList.Count - 1);
        transform.eulerAngles = _eulerAngleList[_eulerAngleList.Count - 1];
        _eulerAngleList.RemoveAt(_eulerAngleList.Count - 1);

        _timer = _timerList[_timerList.Count - 1];
        _timerList.RemoveAt(_timerList.Count - 1);
        _inWater = _inWaterList[_inWaterList.Count - 1];
        _inWaterList.RemoveAt(_inWaterList.Count - 1);
        // For example, with _hideDelay 5, a dry record with timer 3 relights a hidden torch. A
        // record with timer 6 leaves it hidden.
        if (!_inWater && !_spriteRenderer.enabled && _timer < _hideDelay)
        {
            Show();
            Debug.Log("Torch Fire");
        }
        _preInWater = _inWater;

        return true;
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void InitComponent()
    {
        base.InitComponent();

        _flameParticle = transform.Find("PS_OuterFlame").gameObject;
        _fireLight = transform.Find("FireLight").gameObject;
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void FixedUpdate()
    {
        // During a rewind the timer is frozen and set only from popped records.
        if (_isLoad)
        {
            return;
        }

        // The timer keeps growing after hiding, so a rewind knows the torch had already burned
        // out.
        if (_spriteRenderer.enabled && _timer >= _hideDelay)
        {
            Hide();
        }

        _timer += Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        CommonTriggerEnter(collider);
    }

    //检测碰撞
    private void CommonTriggerEnter(Collider2D collider)
    {
        if (collider.CompareTag("Water"))
        {
            Hide();
            // The flag is recorded, so rewinding past the moment of contact can relight the torch.
            _inWater = true;
        }
    }

    //隐藏
    private void Hide()
    {
        _flameParticle.SetActive(false);
        _fireLight.SetActive(false);
        _spriteRenderer.enabled = false;
        // Disabling the collider also stops further trigger contacts through it.
        _collider2D.enabled = false;
    }

    //显示
    private void Show()
    {
        _flameParticle.SetActive(true);
        _fireLight.SetActive(true);
        _spriteRenderer.enabled = true;
        _collider2D.enabled = true;
    }
}
