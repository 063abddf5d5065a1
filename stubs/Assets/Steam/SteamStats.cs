// Stand-in for the game's Steamworks stats (SteamStats, Stat_t, Achievement_t, StatID): kept in memory, no Steam, nothing persisted.
using System.Collections.Generic;
using UnityEngine;

public enum StatID
{
    finish_prologue_count
}

public class Stat_t
{
    public string m_pchStatName;
    public int m_iValue;
}

public class Achievement_t
{
    public bool m_bAchieved;
}

public class SteamStats : MonoBehaviour
{
    public static event EventBase.EventDelegate StatLoadEvent;

    // Stat 2 is the level progress, chapter*10 + level; 10: no level passed yet.
    private readonly Dictionary<int, Stat_t> _stats = new Dictionary<int, Stat_t>
    {
        { (int)StatID.finish_prologue_count, new Stat_t { m_pchStatName = StatID.finish_prologue_count.ToString() } },
        { 2, new Stat_t { m_pchStatName = "level_progress", m_iValue = 10 } }
    };

    private readonly Dictionary<string, Achievement_t> _achievements = new Dictionary<string, Achievement_t>
    {
        { "ACH_FINISH_THE_PROLOGUE", new Achievement_t() },
        { "ACH_FINISH_CHAPTER_ONE", new Achievement_t() },
        { "ACH_FINISH_CHAPTER_TWO", new Achievement_t() },
        { "ACH_FINISH_CHAPTER_THREE", new Achievement_t() }
    };

    private bool _loaded;

    // The stats "arrive" in the first Update, after every Start of the scene, as Steam's callback would.
    private void Update()
    {
        if (_loaded)
            return;
        _loaded = true;
        if (StatLoadEvent != null)
            StatLoadEvent(gameObject, default(EventBase.EventType));
    }

    public Stat_t GetStatByID(int id)
    {
        return _stats[id];
    }

    public Achievement_t GetAchievement(string apiName)
    {
        return _achievements[apiName];
    }

    public void SetAchievement(string apiName)
    {
        _achievements[apiName].m_bAchieved = true;
    }

    public void StoreStats()
    {
    }
}
