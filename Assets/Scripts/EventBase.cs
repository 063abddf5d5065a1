/*
 * Static holder for the game's event types and the delegate that reports them with a sender
 * object.
 */
using UnityEngine;

/// <summary>
/// 事件基类：游戏事件类型与事件委托
/// </summary>
public static class EventBase
{
    #region 枚举
    /// <summary>
    /// AudioSystem treats names beginning with "BGM_" as music, so renaming one changes how it
    /// plays. Unity serializes enum fields by their numeric value, so inserting a member shifts the
    /// values already stored in assets.
    /// </summary>
    public enum EventType
    {
        //音乐
        BGM_MAIN_MENU,
        BGM_S1,
        BGM_S1_B,
        BGM_S2,
        BGM_S2_B,
        BGM_S3,
        BGM_S3_B,

        //囚犯
        SPAWN,
        PRI_WALK,
        PRI_JUMP,
        PRI_LAND,
        PRI_SWIM,
        PRI_OVER_SPEED,
        ESCAPE,
        ESCAPE_LAST,

        //尸体
        CORPSE_DIE_DROWN,
        CORPSE_DIE_FALLEN,
        CORPSE_DIE_FROZEN,
        CORPSE_DIE_WEAPON,

        //关卡
        ACTIVE_LOG_POINT,
        ENTER_SCENE,
        TURN_ON,
        TURN_OFF,
        FLOW,
        WIND_ZONE,
        GRINDER_MUS,
        JG_BREAK,
        SNOW_BALL,
        BALL_JUMP,
        BIRD_FLY,
        BOSS_PICHAK,
        SNAIL_EAT,
        SNAIL_FALL,
        SNAIL_WAKE,

        //界面
        ANYKEY_ENTER,
        UI_MOVE,
        UI_PRESS,
        UI_SLIDER,
        UI_OPEN_MENU,
        UI_CLOSE_MENU,
        LANGUAGE_CHANGE
    }
    #endregion

    #region 委托
    public delegate void EventDelegate(GameObject sender, EventType eventType);
    #endregion
}
