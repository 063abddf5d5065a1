using UnityEngine;

/// <summary>
/// 时间记录的基类
/// </summary>
public class BaseTimeLog : MonoBehaviour
{
    /// <summary>
    /// 储存的时间状态
    /// </summary>
    protected bool _isLoad;

    /// <summary>
    /// 返回储存的时间状态
    /// </summary>
    /// <returns></returns>
    public bool IsLoad()
    {
        return _isLoad;
    }

    /// <summary>
    /// 初始化时光回溯；
    /// 将自身添加到时间管理器中；
    /// 这个方法必须在Awake中调用；
    /// </summary>
    protected virtual void InitTimeLeap()
    {
        // Without a TimeManager instance this object is never registered, so the manager never
        // saves or rewinds it.
        if (!TimeManager.GetInstance())
        {
            return;
        }
        TimeManager.GetInstance().AddTimeLog(this);
    }

    /// <summary>
    /// 记录时间
    /// </summary>
    public virtual void SaveTime()
    {
        //如果是回溯时间
        if (_isLoad)
        {
            // The flag flips only on a mode change, so each transition event fires once per
            // switch, not once per call.
            _isLoad = false;
            LoadToSaveEvent();
        }
    }

    /// <summary>
    /// 回溯时间
    /// </summary>
    public virtual bool LoadTime()
    {
        //如果是储存时间
        if (!_isLoad)
        {
            _isLoad = true;
            SaveToLoadEvent();
        }
        // The base always reports success; subclasses return false when their history is empty.
        return true;
    }

    /// <summary>
    /// 从回溯时间切换到从储存时间触发的事件
    /// </summary>
    protected virtual void LoadToSaveEvent()
    {

    }

    /// <summary>
    /// 从储存时间切换到从回溯时间触发的事件
    /// </summary>
    protected virtual void SaveToLoadEvent()
    {

    }

    protected virtual void EmptyEvent()
    {

    }

    protected virtual void Awake()
    {
        // Init runs before registration, so components exist before the manager can call SaveTime.
        Init();
        InitTimeLeap();
    }

    protected virtual void Init()
    {
        InitComponent();
    }

    protected virtual void InitComponent()
    {
        
    }
}
