/*
 * Controls ProCamera2D targeting and a slow-motion death zoom. Awake registers the singleton and
 * disables the zoom-to-fit extension. AddCameraTarget adds targets by follow mode, remembering
 * them (one in SINGLE, a list in MULTI) and enabling zoom-to-fit only in MULTI. StartDeathEffect,
 * with probability _deathProbability, focuses the camera on one object and places a trigger-zoom
 * object on it. Update then runs EndDeathEffect each frame, which lowers and raises timeScale over
 * _deathEffectTime, moves the trigger zoom away and restores the remembered targets.
 */
using System.Collections;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class ProCameraScript : MonoBehaviour
{
    public enum followFunctionType
    {
        NONE,
        SINGLE,
        MULTI
    }

    private static ProCameraScript instance;

    [Tooltip("相机跟踪模式")]
    [SerializeField]
    private followFunctionType _followFunctionType;
    [Tooltip("是否开启死亡效果")]
    [SerializeField]
    private bool _deathEffect;
    [Tooltip("死亡特效持续时间")]
    [SerializeField]
    private float _deathEffectTime;
    [Tooltip("死亡镜头拉近的目标size")]
    [SerializeField]
    private float _deathTargetSize;
    [Tooltip("死亡镜头变焦缓冲值（越大变化越平缓）")]
    [SerializeField]
    private float _deathZoomSmoothness;
    [Tooltip("死亡镜头还原缓冲值（越大变化越平缓）")]
    [SerializeField]
    private float _deathResetSmoothness;
    [Tooltip("时间倍率目标值（越小时间越慢）")]
    [SerializeField]
    [Range(0, 1)]
    private float _deathTimeScale;
    [Tooltip("变焦的工具，用于拉近镜头")]
    [SerializeField]
    private GameObject _proCamera2DTriggerZoomPrefab;

    /// <summary>
    /// Found once in InitComponent; may be null, so every use is guarded.
    /// </summary>
    private ProCamera2DZoomToFitTargets _proCamera2DZoomToFitTargets;
    private GameObject _proCamera2DTriggerZoom;
    private GameObject _tempTarget;
    private ArrayList _tempTargets;
    /// <summary>
    /// Set by StartDeathEffect; while true, Update advances the effect each frame.
    /// </summary>
    private bool _startDeathEffect;
    private float _deathEffectTimer;

    [Header("初始化配置")]
    [Tooltip("是否需要初始化镜头大小")]
    [SerializeField]
    private bool _needInitialSize = true;
    [Tooltip("死亡镜头特效触发概率")]
    [SerializeField]
    [Range(0, 1)]
    private float _deathProbability = 0.2f;

    /// <summary>
    /// Falls back to a scene search when called before this object's Awake has set the instance.
    /// </summary>
    public static ProCameraScript GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<ProCameraScript>();
        }
        return instance;
    }

    //default size
    public bool Get_needInitialSize()
    {
        return _needInitialSize;
    }


    public followFunctionType GetFollowFunctionType()
    {
        return _followFunctionType;
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        InitInstance();
        InitComponent();
        InitVariable();
    }

    private void InitInstance()
    {
        // Overwrites any earlier instance; the last object to wake wins.
        instance = this;
    }

    private void InitComponent()
    {
        _proCamera2DZoomToFitTargets = FindObjectOfType<ProCamera2DZoomToFitTargets>();
    }

    private void InitVariable()
    {
        if (_proCamera2DZoomToFitTargets)
        {
            // Kept off until a MULTI target is added.
            _proCamera2DZoomToFitTargets.enabled = false;
        }

        _tempTargets = new ArrayList();
    }

    private void Update()
    {
        CommonUpdate();
    }

    private void CommonUpdate()
    {
        if (_startDeathEffect)
        {
            EndDeathEffect();
        }
    }


    public void AddCameraTarget(GameObject target)
    {
        switch (_followFunctionType)
        {
            case followFunctionType.NONE:
                break;
            //单目标跟随
            case followFunctionType.SINGLE:
                //如果已经存在于list中，直接返回，防止重复添加
                if (ProCamera2D.Instance.GetCameraTarget(target.transform) != null)
                {
                    return;
                }
                //添加目标
                ProCamera2D.Instance.AddCameraTarget(target.transform);
                // Only the latest target is remembered; it is the one restored after a death
                // effect.
                _tempTarget = target;
                //停用zoom
                if (_proCamera2DZoomToFitTargets)
                {
                    _proCamera2DZoomToFitTargets.enabled = false;
                }
                break;

            //多目标跟随
            case followFunctionType.MULTI:
                //如果已经存在于list中，直接返回，防止重复添加
                if (ProCamera2D.Instance.GetCameraTarget(target.transform) != null)
                {
                    return;
                }
                // Remembered so EndDeathEffect can re-add every target after focusing on one.
                _tempTargets.Add(target);
                ProCamera2D.Instance.AddCameraTarget(target.transform);

                //开启zoom
                if (_proCamera2DZoomToFitTargets)
                {
                    _proCamera2DZoomToFitTargets.enabled = true;
                }
                break;
        }
    }
    public void StartDeathEffect(GameObject tempTarget)
    {
        if (_deathEffect)
        {
            // The effect runs only when the roll is below the probability: 0.2 runs it about one
            // time in five, 0 never.
            float tempP = Random.Range(0, 1f);
            if (tempP >= _deathProbability)
            {
                return;
            }

            ProCamera2D.Instance.RemoveAllCameraTargets(0);
            ProCamera2D.Instance.AddCameraTarget(tempTarget.transform);

            // The trigger zoom is created once from the prefab and then reused by moving it.
            if (_proCamera2DTriggerZoom == null)
            {
                _proCamera2DTriggerZoom = Instantiate(_proCamera2DTriggerZoomPrefab, tempTarget.transform.position, Quaternion.identity);
                ProCamera2DTriggerZoom tempTriggerZoom = _proCamera2DTriggerZoom.GetComponent<ProCamera2DTriggerZoom>();
                tempTriggerZoom.TargetZoom = _deathTargetSize;
                tempTriggerZoom.ZoomSmoothness = _deathZoomSmoothness;
                tempTriggerZoom.ResetSizeSmoothness = _deathResetSmoothness;
            }
            else
            {
                _proCamera2DTriggerZoom.transform.position = tempTarget.transform.position;
            }

            _startDeathEffect = true;
            // Calling again mid-effect restarts the timer from the current timeScale.
            _deathEffectTimer = 0;
        }
    }

    private void EndDeathEffect()
    {
        _deathEffectTimer += Time.deltaTime;
        // The first half lowers timeScale, the second raises it at the same rate. With
        // _deathEffectTime 1 and _deathTimeScale 0.2 the rate is 0.8*2/1 = 1.6, so after 0.5 s
        // timeScale is about 0.2; timer and rate both use scaled deltaTime, so the halves stay in
        // step.
        if (_deathEffectTimer < _deathEffectTime / 2)
        {
            Time.timeScale -= ((1 - _deathTimeScale) * 2 / _deathEffectTime) * Time.deltaTime;
        }
        else if (_deathEffectTimer >= (_deathEffectTime / 2) && _deathEffectTimer < _deathEffectTime)
        {
            Time.timeScale += ((1 - _deathTimeScale) * 2 / _deathEffectTime) * Time.deltaTime;

            //变回原来的追踪方式
            Vector3 tempV3 = new Vector3(999, 999, _proCamera2DTriggerZoom.transform.position.z);
            // Position (999,999) marks the zoom as moved away, so the targets are restored only
            // once per effect.
            if (_proCamera2DTriggerZoom.transform.position != tempV3)
            {
                _proCamera2DTriggerZoom.transform.position = new Vector3(999, 999, _proCamera2DTriggerZoom.transform.position.z);
                ProCamera2D.Instance.RemoveAllCameraTargets(0);
                switch (_followFunctionType)
                {
                    case followFunctionType.SINGLE:

                        ProCamera2D.Instance.AddCameraTarget(_tempTarget.transform);

                        break;
                    case followFunctionType.MULTI:


                        for (int i = 0; i < _tempTargets.Count; i++)
                        {
                            ProCamera2D.Instance.AddCameraTarget(((GameObject)_tempTargets[i]).transform);
                        }
                        break;
                }
            }
        }
        else if (_deathEffectTimer >= _deathEffectTime)
        {
            // Setting exactly 1 removes drift left by the per-frame steps.
            _startDeathEffect = false;
            _deathEffectTimer = 0;
            Time.timeScale = 1;
        }
    }
}
