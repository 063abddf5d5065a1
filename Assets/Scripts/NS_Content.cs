/*
 * Holds one timed slot of level narration with one or more alternative options, kept in four
 * parallel lists that share an index. NarratorSystem calls Init when the slot comes up, then
 * CheckCanShow on incoming events; once CanShow is true, the getters return the chosen option.
 */
using System.Collections.Generic;
using UnityEngine;

public class NS_Content
{
    float _time;                // 显示剧本需要等待的时间
    List<string> _content;      // 剧本内容
    List<string> _picture;      // 图片资源名称
    List<string> _startEvent;   // 触发显示任务
    List<string> _endEvent;     // 结束时触发任务
    bool _canShow;              // 是否可以显示

    /// <summary>
    /// Index into all four lists. AddContent adds to each list so their lengths stay equal.
    /// </summary>
    int _showNum;               // 当前选中的选项序号

    public NS_Content(float time, string picture, string content, string startE, string EndE)
    {
        _time = time;
        _picture = new List<string>() { picture };
        _content = new List<string>() { content };
        _startEvent = new List<string>() { startE };
        _endEvent = new List<string>() { EndE };
    }

    public float Get_time()
    {
        return _time;
    }

    public string Get_Content()
    {
        return _content[_showNum];
    }

    public string Get_Picture()
    {
        return _picture[_showNum];
    }

    public string Get_startEvent()
    {
        return _startEvent[_showNum];
    }

    public string Get_endEvent()
    {
        return _endEvent[_showNum];
    }

    public void Init()
    {
        // 如果该条剧本只有一个选项，则默认直接显示
        if (_content.Count == 1 && _startEvent[0] == "NULL")
        {
            // Only a lone option whose start event is the literal text NULL shows without waiting;
            // the else branch leaves _showNum unchanged until an event picks an option.
            _canShow = true;
            _showNum = 0;
        }
        else
        {
            _canShow = false;
        }
    }

    public bool AddContent(string picture, string content, string startE, string EndE)
    {
        _picture.Add(picture);
        _content.Add(content);
        _startEvent.Add(startE);
        _endEvent.Add(EndE);
        return true;
    }

    public bool CanShow()
    {
        return _canShow;
    }

    public void CheckCanShow(EventBase.EventType eventType)
    {
        // The first option whose start event equals the event's enum name wins; a non-matching
        // event changes nothing.
        for(int i=0; i<_startEvent.Count; ++i)
        {
            if(_startEvent[i] == eventType.ToString())
            {
                _showNum = i;
                _canShow = true;
                return;
            }
        }
    }
}
