/*
 * Builds one level's description and progress state. The constructor first reads the level's
 * fields from an XML text resource. It then works out whether the level is unlocked, passed and
 * has its extra goal done. That state comes from a stat read through SteamStats and is then
 * overridden by keys saved in PlayerPrefs. LevelManager writes those same keys and stat when a
 * level is cleared. Levels whose names start with S are numbered from their name.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelInformation
{
    public enum ExtraTargetType
    {
        NONE,
        DESTROY_BOX_MORE_THAN,
        CORPSE_LESS_THAN,
        GET_HIDING_ITEM

    }
    
    private string _levelName;
    private string _levelIntro;
    /// <summary>
    /// Kept when no XML entry matches the level or the entry has no TargetCount.
    /// </summary>
    private int _targetCount = 3;
    private string _nextLevelName;
    private string _nextReverseLevelName;
    private ExtraTargetType _extraTargetType;
    private int _extraTargetCount;

    private bool _isUnlock = true;
    private bool _hasPass = false;
    private bool _doneExtra = false;
    
    
    public LevelInformation(string levelName)
    {
        GetLevelInfoFromXML(levelName);
        GetLevelStateFromPrefs();
    }
    
    public string Get_levelName()
    {
        return _levelName;
    }
    
    public string Get_levelIntro()
    {
        return _levelIntro;
    }
    
    public int Get_targetCount()
    {
        return this._targetCount;
    }

    public string Get_nextLevelName()
    {
        return this._nextLevelName;
    }

    public string Get_nextReverseLevelName()
    {
        return this._nextReverseLevelName;
    }

    public ExtraTargetType Get_extraTargetType()
    {
        return this._extraTargetType;
    }
    
    public int Get_extraTarget()
    {
        return this._extraTargetCount;
    }
    
    public bool Get_isUnlock()
    {
        return _isUnlock;
    }

    public bool Get_hasPass()
    {
        return _hasPass;
    }

    public bool Get_doneExtra()
    {
        return _doneExtra;
    }
    
    private void GetLevelInfoFromXML(string levelName)
    {
        if (levelName == string.Empty)
        {
            Debug.Log("Error! Level name is null.");
            return;
        }

        _levelName = levelName;
        
        string path = "LevelInfo/LevelInformation";
        // When the resource is missing, every field keeps its default.
        if (!Resources.Load(path))
        {
            return;
        }

        string xmlstring = Resources.Load(path).ToString();
        
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(xmlstring);
        // Expects a root element LevelInformation with one child per level, each holding one
        // element per field.
        XmlNodeList gList = xmlDoc.SelectSingleNode("LevelInformation").ChildNodes;

        for (int i=0; i<gList.Count; ++i)
        {
            XmlNodeList pList = gList[i].ChildNodes;
            for (int j=0; j<pList.Count; ++j)
            {
                // Fields are applied in document order until a differing LevelName ends that
                // entry. So LevelName must come first in each entry, or the fields before it are
                // taken from every entry.
                if (pList[j].Name == "LevelName" && pList[j].InnerText != _levelName)
                {
                    break;
                }

                if (pList[j].Name == "LevelIntro")
                {
                    _levelIntro = pList[j].InnerText;
                }

                if (pList[j].Name == "TargetCount")
                {
                    _targetCount = int.Parse(pList[j].InnerText);
                }

                if (pList[j].Name == "NextLevel")
                {
                    _nextLevelName = pList[j].InnerText;
                }

                if (pList[j].Name == "NextReverseLevel")
                {
                    _nextReverseLevelName = pList[j].InnerText;
                }
                
                if (pList[j].Name == "ExtraTargetType")
                {
                    _extraTargetType = ExtraTargetType.NONE;
                    // Steps through the enum until its name equals the text; for example
                    // "CORPSE_LESS_THAN" stops at value 2. The text has to match a member name
                    // exactly.
                    while (_extraTargetType.ToString() != pList[j].InnerText)
                    {
                        _extraTargetType += 1;
                    }
                }

                if (pList[j].Name == "ExtraTargetCount")
                {
                    _extraTargetCount = int.Parse(pList[j].InnerText);
                    // ExtraTargetCount ends the entry, so any field placed after it is not read.
                    break;
                }
                
            }
        }
    }

    private void GetLevelStateFromPrefs()
    {
        if (_levelName == string.Empty)
        {
            Debug.Log("Can't get level state because level name is null.");
            return;
        }

        _hasPass = false;
        _isUnlock = false;

        // Names that do not start with S are always unlocked and never passed. They skip both the
        // stat and the saved keys.
        if (!_levelName.StartsWith("S"))
        {
            _isUnlock = true;
            _hasPass = false;
            return;
        }
        
        Debug.Log("cur level is "+_levelName);

        SteamStats ss = UnityEngine.Object.FindObjectOfType<SteamStats>();
        if (ss != null)
        {
            // Stat 2 holds the highest level number passed, in the same form as computed below and
            // as written by LevelManager.SavePassInfo.
            Stat_t st = ss.GetStatByID(2);
            if (st != null)
            {
                string[] arr = _levelName.Substring(1).Split('-');
                // "S2-3" becomes "2-3", which splits into 2 and 3, giving 2*10+3 = 23. The name
                // needs one dash with numeric parts on both sides.
                int levelNumber = int.Parse(arr[0]) * 10 + int.Parse(arr[1]);
                // With the stat at 22, levels up to 22 are unlocked and passed, 23 is unlocked
                // only, and 24 stays locked.
                if (levelNumber <= st.m_iValue)
                {
                    _isUnlock = true;
                    _hasPass = true;
                }
                else if (levelNumber == st.m_iValue + 1)
                {
                    _isUnlock = true;
                }
                
                // At a stat of 19 or 29, level 21 or 31 also opens, stepping over number 20 or 30.
                // The case for 10 repeats what the +1 rule above already gives.
                switch (st.m_iValue)
                {
                    case 10:
                        if (levelNumber == 11)
                        {
                            _isUnlock = true;
                        }
                        break;
                    case 19:
                        if (levelNumber == 21)
                        {
                            _isUnlock = true;
                        }
                        break;
                    case 29:
                        if (levelNumber == 31)
                        {
                            _isUnlock = true;
                        }
                        break;
                }
                
            }
        }

        if (_levelName == "S1-1")
        {
            _isUnlock = true;
        }
        
        // Saving this key makes the saved-key check below keep S1-1 unlocked.
        if (_levelName == "S1-1")
        {
            PlayerPrefs.SetInt(_levelName+"IsUnlock", 1);
            PlayerPrefs.Save();
        }
        
        // A saved IsUnlock key overrides the stat result. A value of 1 unlocks the level and reads
        // the pass and extra flags, and any other value locks it. Without the key, the stat result
        // stands and _doneExtra stays false.
        if (PlayerPrefs.HasKey(_levelName+"IsUnlock"))
        {
            if (PlayerPrefs.GetInt(_levelName+"IsUnlock") == 1)
            {
                _isUnlock = true;
            
                if (PlayerPrefs.HasKey(_levelName+"HasPass"))
                {
                    if (PlayerPrefs.GetInt(_levelName+"HasPass") == 1)
                    {
                        _hasPass = true;
                    }
                    else
                    {
                        _hasPass = false;
                    }
                }
            
                if (PlayerPrefs.HasKey(_levelName+"FinishExtra"))
                {
                    if (PlayerPrefs.GetInt(_levelName+"FinishExtra") == 1)
                    {
                        _doneExtra = true;
                    }
                    else
                    {
                        _doneExtra = false;
                    }
                }
                else
                {
                    _doneExtra = false;
                }
            }
            else
            {
                _isUnlock = false;
            }
        }
        
        PlayerPrefs.Save();
        
    }
}
