/*
 * Plays timed narration for the current level through the TypewriterText singleton, plus random
 * death and escape lines, all loaded during Awake from XML text assets under Resources/Narrator.
 * FixedUpdate drives a state machine: SHOW counts time until the next entry is due, then
 * WAIT_NORMAL holds that entry until its start event has arrived through OnNotify and the
 * typewriter is free, and then it returns to SHOW. SwitchDeathState and SwitchEscapeState move to
 * states whose update picks a random group and starts a coroutine that feeds its lines one at a
 * time before returning to SHOW.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;


public class NarratorSystem : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate does nothing in NONE, which is both the state before StartSystem and the state
    /// held while a death or escape coroutine runs.
    /// </summary>
    public enum Narrator_State
    {
        NONE = 0,
        WAIT_NORMAL = 1,
        WAIT_DEATH = 2,
        WAIT_ESCAPE = 3,
        SHOW = 4
    }

    private static NarratorSystem _instance;

    [Header("功能配置")]
    [SerializeField] bool showDeathNarrator = true;
    [SerializeField] bool showEscapeNarrator = false;
    /// <summary>
    /// Makes every kind of narration (level entries, death and escape groups) send picture names
    /// instead of text.
    /// </summary>
    [SerializeField] bool showPictrue = false;
    /// <summary>
    /// Seconds spent on the last level entry before it is offered again; see ShowFixedUpdate.
    /// </summary>
    [SerializeField, Tooltip("值为负数时关闭功能")]
    float repeatTime = 10;

    [Header("组件配置")]
    [SerializeField] NarratorSystemTimeLog _timeLog;

    [HideInInspector]
    public float timer;
    float repeatTimer;
    [HideInInspector]
    public Narrator_State narratorState;

    List<List<string>> _deathNarratorList = new List<List<string>>();
    List<List<string>> _deathNarratorPictureList = new List<List<string>>();

    /// <summary>
    /// Three slots for rescued counts 1 to 3 (index rescuedCount-1); each slot holds groups, and
    /// each group holds the lines shown in order.
    /// </summary>
    List<List<string>>[] _escapeNarratorList = new List<List<string>>[3];
    List<List<string>>[] _escapeNarratorPictureList = new List<List<string>>[3];

    List<NS_Content> _narratorsList = new List<NS_Content>();
    [HideInInspector]
    public int currNarratorNum = -1;

    // Singleton
    public static NarratorSystem GetInstance()
    {
        // Finds the component in the scene if it is asked for before Awake has set the instance.
        if (!_instance)
            _instance = FindObjectOfType<NarratorSystem>();
        return _instance;
    }

    // Initialize before Start()
    protected void Awake()
    {
        Init();
    }

    protected void Init()
    {
        _instance = this;

        // Reset must run before reading because it replaces _narratorsList with an empty list, and
        // InitList must run before ReadEscapeNarratorXML, which appends to the array slots it
        // creates.
        Reset();
        InitList();

        ReadNarratorXML();      // 必须第一个读取

        ReadDeathNarratorXML();
        ReadEscapeNarratorXML();
    }

    void FixedUpdate()
    {
        // While the time log reports loading, no state advances and both timers stay frozen.
        if (_timeLog.IsLoad())
            return;
            
        switch(narratorState)
        {
            case Narrator_State.WAIT_NORMAL:
                WaitFixedUpdate();
                break;
            case Narrator_State.SHOW:
                ShowFixedUpdate();
                break;
            case Narrator_State.WAIT_DEATH:
                DeathFixedUpdate();
                break;
            case Narrator_State.WAIT_ESCAPE:
                EscapeFixedUpdate();
                break;
            default:
                break;
        }
    }

    // 死亡状态的固定刷新块
    void DeathFixedUpdate()
    {
        if(_deathNarratorList.Count == 0)   // 没有死亡剧本时继续显示关卡剧本
        {
            SwitchState(Narrator_State.SHOW);
            return;
        }
        // ReadDeathNarratorXML fills both group lists in pairs, so the count check above also
        // covers the picture list.
        if(!showPictrue)
        {
            // 随机选择一组死亡对白
            int n = UnityEngine.Random.Range(0, _deathNarratorList.Count);
            // The coroutine switches to NONE before its first yield, so this update starts it once
            // rather than on every fixed step.
            StartCoroutine(ShowDeathNarrator(n));
        }
        else
        {
            // 随机选择一组死亡对白
            int n = UnityEngine.Random.Range(0, _deathNarratorPictureList.Count);
            StartCoroutine(ShowDeathPictureNarrator(n));
        }
    }

    // 逃脱状态的固定刷新块
    void EscapeFixedUpdate()
    {
        if(!showPictrue)
        {
            // rescuedCount 1 to 3 selects slot 0 to 2; as with death, the coroutine leaves this
            // state immediately.
            int n = UnityEngine.Random.Range(0, _escapeNarratorList[LevelManager.GetInstance().rescuedCount-1].Count);
            StartCoroutine(ShowEscapeNarrator(n));
        }
        else
        {
            int n = UnityEngine.Random.Range(0, _escapeNarratorPictureList[LevelManager.GetInstance().rescuedCount-1].Count);
            StartCoroutine(ShowEscapePictureNarrator(n));
        }
    }

    void WaitFixedUpdate()
    {
        // 检查等待状态下可否显示剧本
        ShowNarrator(currNarratorNum);
    }

    void ShowFixedUpdate()
    {
        // 如果在最后一句剧本
        if (!(currNarratorNum+1 < _narratorsList.Count))
        {
            // 检查是否需要重复
            if (repeatTime < 0)
                return;
            // Example: with repeatTime 10, about 10 seconds after reaching the last entry it is
            // re-initialised and waits for its event again; inside FixedUpdate, Time.deltaTime is
            // the fixed step length.
            if (repeatTimer >= repeatTime)
            {
                // The check covers an empty list, where currNarratorNum is still -1.
                if(CheckListSafe())
                    _narratorsList[currNarratorNum].Init();
                SwitchState(Narrator_State.WAIT_NORMAL);
                repeatTimer = 0;
            }
            repeatTimer += Time.deltaTime;
        }
        else
        {
            // 检查下一句台词是否满足时间条件
            if (timer >= _narratorsList[currNarratorNum+1].Get_time())
            {
                // Entries are checked in list order, which is their first-appearance order in the
                // XML. With Times 0, 5 and 12, each comes up once timer passes that value; timer
                // stops while WAIT_NORMAL waits.
                currNarratorNum += 1;
                if(CheckListSafe())
                    _narratorsList[currNarratorNum].Init();
                SwitchState(Narrator_State.WAIT_NORMAL);
            }
            else
            {
                timer += Time.deltaTime;
            }
        }
    }

    public virtual void OnNotify(GameObject sender, EventBase.EventType eventType)
    {
        // Events reach only the current entry, so an event that arrives before its entry comes up
        // is lost for that entry.
        if(CheckListSafe())
            _narratorsList[currNarratorNum].CheckCanShow(eventType);
    }

    public virtual void OnEnd(GameObject sender, int num)
    {
        // The end event is passed on only while waiting; num is the entry index supplied by the
        // caller.
        if(narratorState == Narrator_State.WAIT_NORMAL)
        {
            TriggerEndEvent(_narratorsList[num].Get_endEvent());
        }
    }

    void SwitchState(Narrator_State narratorState)
    {
        // A switch to the current state is ignored, so NONE's Reset runs only on a real change.
        if (this.narratorState == narratorState)
            return;
        
        this.narratorState = narratorState;
        switch (narratorState)
        {
            case Narrator_State.NONE:
                // Reset empties the level entry list, so after a death or escape sequence has
                // passed through NONE, SHOW finds no level entries.
                Reset();
                break;
            case Narrator_State.SHOW:
                break;
            case Narrator_State.WAIT_NORMAL:
                break;
            case Narrator_State.WAIT_DEATH:
                break;
            case Narrator_State.WAIT_ESCAPE:
                break;
        }
    }

    void ShowNarrator(int num)
    {
        if(CheckListSafe())
        {
            // The typewriter must also be free, so an unlocked entry waits in WAIT_NORMAL until
            // the previous text finishes.
            if(_narratorsList[num].CanShow() && TypewriterText.GetInstance().GetCanShow())
            {
                // currNarratorNum is passed as the id; this method is only called with that same
                // index.
                if(showPictrue)
                    TypewriterText.GetInstance().ShowPicture(_narratorsList[num].Get_Picture(), currNarratorNum);
                else
                    TypewriterText.GetInstance().ShowText(_narratorsList[num].Get_Content(), currNarratorNum);
                SwitchState(Narrator_State.SHOW);
            }
        }
    }

    IEnumerator ShowDeathNarrator(int num)
    {
        // Entering NONE before the first yield stops FixedUpdate from starting another coroutine
        // on the next step.
        SwitchState(Narrator_State.NONE);
        TypewriterText.GetInstance().Reset();

        int count = _deathNarratorList[num].Count;
        int index = 0;
        // index advances only when the typewriter accepts a line, so each line waits for the
        // previous one to finish; the check repeats once per fixed step.
        while(index < count)
        {
            if(TypewriterText.GetInstance().GetCanShow())
            {
                TypewriterText.GetInstance().ShowText(_deathNarratorList[num][index], currNarratorNum);
                index += 1;
            }

            yield return new WaitForFixedUpdate();
        }

        // Back in SHOW, ShowFixedUpdate works on whatever list Reset left behind.
        SwitchState(Narrator_State.SHOW);
    }

    IEnumerator ShowDeathPictureNarrator(int num)
    {
        SwitchState(Narrator_State.NONE);
        TypewriterText.GetInstance().Reset();

        int count = _deathNarratorPictureList[num].Count;
        int index = 0;
        while(index < count)
        {
            if(TypewriterText.GetInstance().GetCanShow())
            {
                TypewriterText.GetInstance().ShowPicture(_deathNarratorPictureList[num][index], currNarratorNum);
                index += 1;
            }

            yield return new WaitForFixedUpdate();
        }

        SwitchState(Narrator_State.SHOW);
    }

    IEnumerator ShowEscapeNarrator(int num)
    {
        SwitchState(Narrator_State.NONE);
        TypewriterText.GetInstance().Reset();

        // Read once, so every line comes from the same slot even if rescuedCount changes while the
        // coroutine runs.
        int currRescuedIndex = LevelManager.GetInstance().rescuedCount-1;

        int count = _escapeNarratorList[currRescuedIndex][num].Count;
        int index = 0;
        while(index < count)
        {
            if(TypewriterText.GetInstance().GetCanShow())
            {
                TypewriterText.GetInstance().ShowText(_escapeNarratorList[currRescuedIndex][num][index], currNarratorNum);
                index += 1;
            }

            yield return new WaitForFixedUpdate();
        }

        SwitchState(Narrator_State.SHOW);
    }

    IEnumerator ShowEscapePictureNarrator(int num)
    {
        SwitchState(Narrator_State.NONE);
        TypewriterText.GetInstance().Reset();

        int currRescuedIndex = LevelManager.GetInstance().rescuedCount-1;

        int count = _escapeNarratorPictureList[currRescuedIndex][num].Count;
        int index = 0;
        while(index < count)
        {
            if(TypewriterText.GetInstance().GetCanShow())
            {
                TypewriterText.GetInstance().ShowPicture(_escapeNarratorPictureList[currRescuedIndex][num][index], currNarratorNum);
                index += 1;
            }

            yield return new WaitForFixedUpdate();
        }

        SwitchState(Narrator_State.SHOW);
    }

    void TriggerEndEvent(string EndEvent)
    {
    }

    public bool CanContinueTransition(TransitionScene.TransitionState state)
    {
        return true;
    }

    /// <summary>
    /// True only when currNarratorNum indexes an existing entry; false for the initial -1 and for
    /// an empty list.
    /// </summary>
    bool CheckListSafe()
    {
        if (currNarratorNum < 0 || currNarratorNum >= _narratorsList.Count)
            return false;
        return true;
    }

    public void Disable()
    {
        // Turning this component off stops FixedUpdate, so the state machine halts where it is.
        TypewriterText.GetInstance().Disable();
        TypewriterText.GetInstance().enabled = false;
        this.enabled = false;
    }

    //============ XML 文件读取 ============//

    public void ReadNarratorXML()
    {
        string LevelXMLPath = string.Empty;
        LevelXMLPath = LevelManager.GetInstance().Get_currentLevelName();
        if (LevelXMLPath == string.Empty)
            return;
        // Example: a level named Forest loads the text asset Narrator/Forest Narrator.
        LevelXMLPath = LevelXMLPath + " Narrator";
        
        string path = "Narrator/" + LevelXMLPath;

        // A missing asset leaves the level list empty.
        if (!Resources.Load(path))
            return;

        TextAsset textAesset = (TextAsset)Resources.Load(path);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAesset.text);

        // Each child of the NarratorXML root is one entry. Its Time, Picture, Content, Start_Event
        // and End_Event children fill the fields; other names are ignored, and absent fields stay
        // empty, with Time staying 0.
        XmlNodeList Nodes = xmlDoc.SelectSingleNode("NarratorXML").ChildNodes; // 选择 NarratorXML 节点之下的所有子节点
        for (int iChildNodes = 0; iChildNodes < Nodes.Count; ++iChildNodes)
        {
            //遍历根节点下的所有子节点
            XmlNodeList childNodes = Nodes[iChildNodes].ChildNodes;
            //通过下标直接访问指定的节点

            float time = 0;
            string picture = string.Empty;
            string content = string.Empty;
            string Start_Event = string.Empty;
            string End_Event = string.Empty;
            for (int iChild_childNodes = 0; iChild_childNodes < childNodes.Count; ++iChild_childNodes)
            {
                string name = childNodes[iChild_childNodes].Name;
                string value = childNodes[iChild_childNodes].InnerText;
                switch (name)
                {
                    case "Time":
                        // The invariant culture makes 1.5 parse as one and a half whatever the
                        // device's locale.
                        time = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "Picture":
                        picture = value; break;
                    case "Content":
                        content = value; break;
                    case "Start_Event":
                        Start_Event = value; break;
                    case "End_Event":
                        End_Event = value; break;
                }
            }
            // Entries that share a Time are merged here rather than stored separately.
            AddNewNarrator(time, picture, content, Start_Event, End_Event);
        }
    }

    public void ReadDeathNarratorXML()
    {
        string xmlName = "Death Narrator";
        string path = "Narrator/" + xmlName;

        if (!Resources.Load(path))
        {
            Debug.Log("ReadDeathNarratorXML not funded:  " + path);
            return;
        }

        TextAsset textAesset = (TextAsset)Resources.Load(path);
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(textAesset.text);

        XmlNodeList Nodes = xmlDoc.SelectSingleNode("NarratorXML").ChildNodes; // 选择 NarratorXML 节点之下的所有子节点
        for (int iChildNodes = 0; iChildNodes < Nodes.Count; ++iChildNodes)
        {
            List<string> contentList = new List<string>();
            List<string> pictureList = new List<string>();

            XmlNodeList childNodes = Nodes[iChildNodes].ChildNodes;
            for (int iChild_childNodes = 0; iChild_childNodes < childNodes.Count; ++iChild_childNodes)
            {
                // Content and Picture children are collected in document order into separate
                // lists, so a group's text and picture counts can differ.
                if(childNodes[iChild_childNodes].Name == "Content")
                    contentList.Add(childNodes[iChild_childNodes].InnerText);
                else if(childNodes[iChild_childNodes].Name == "Picture")
                    pictureList.Add(childNodes[iChild_childNodes].InnerText);
            }

            _deathNarratorList.Add(contentList);
            _deathNarratorPictureList.Add(pictureList);
        }
    }

    public void ReadEscapeNarratorXML()
    {
        // i runs 3, 2, 1; file Escape Narrator i fills slot i-1, and a missing file leaves its
        // slot empty.
        for(int i=3; i>0; --i)
        {
            string xmlName = "Escape Narrator " + i;
            string path = "Narrator/" + xmlName;

            if (!Resources.Load(path))
            {
                Debug.Log("ReadEscapeNarratorXML not funded:  " + path);
                continue;
            }

            TextAsset textAesset = (TextAsset)Resources.Load(path);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(textAesset.text);

            XmlNodeList Nodes = xmlDoc.SelectSingleNode("NarratorXML").ChildNodes; // 选择 NarratorXML 节点之下的所有子节点
            for (int iChildNodes = 0; iChildNodes < Nodes.Count; ++iChildNodes)
            {
                List<string> contentList = new List<string>();
                List<string> pictureList = new List<string>();

                XmlNodeList childNodes = Nodes[iChildNodes].ChildNodes;
                for (int iChild_childNodes = 0; iChild_childNodes < childNodes.Count; ++iChild_childNodes)
                {
                    if(childNodes[iChild_childNodes].Name == "Content")
                        contentList.Add(childNodes[iChild_childNodes].InnerText);
                    else if(childNodes[iChild_childNodes].Name == "Picture")
                        pictureList.Add(childNodes[iChild_childNodes].InnerText);
                }

                _escapeNarratorList[i-1].Add(contentList);
                _escapeNarratorPictureList[i-1].Add(pictureList);
            }
        }
    }

    void AddNewNarrator(float time, string picture, string content, string startE, string EndE)
    {
        for(int i=0; i<_narratorsList.Count; i++)
        {
            // Exact float equality decides merging: entries with the same Time become options of
            // one NS_Content, chosen later by start event. Otherwise a new entry is appended in
            // file order.
            if (_narratorsList[i].Get_time() == time)
            {
                _narratorsList[i].AddContent(picture, content, startE, EndE);
                return;
            }
        }

        NS_Content newNarrator = new NS_Content(time, picture, content, startE, EndE);
        _narratorsList.Add(newNarrator);
    }

    // 初始化数组列表
    void InitList()
    {
        // Creates the three slots that ReadEscapeNarratorXML appends to.
        for(int i=0; i<3; ++i)
        {
            _escapeNarratorList[i] = new List<List<string>>();
            _escapeNarratorPictureList[i] = new List<List<string>>();
        }
    }

    void Reset()
    {
        // Restores the pre-start condition: no entries, index -1 and both timers at zero.
        _narratorsList = new List<NS_Content>();
        currNarratorNum = -1;
        timer = 0;
        repeatTimer = 0;
    }

    public void StartSystem()
    {
        // SHOW starts with index -1, so the first step compares timer with entry 0's Time.
        SwitchState(Narrator_State.SHOW);
    }

    public void SwitchDeathState()
    {
        if (!showDeathNarrator)     // 如果没有开启死亡剧本阅读功能
            return;
        if (TypewriterText.GetInstance().GetCanShow())   // 如果还有文本没显示，则会导致死亡旁白提前出现
            SwitchState(Narrator_State.WAIT_DEATH);
    }

    public void SwitchEscapeState()
    {
        if (!showEscapeNarrator)    // 如果没有开启逃脱剧本阅读功能
            return;
        if (TypewriterText.GetInstance().GetCanShow())   // 如果还有文本没显示，则会导致逃脱旁白提前出现
            SwitchState(Narrator_State.WAIT_ESCAPE);
    }
}
