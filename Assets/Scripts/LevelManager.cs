/*
 * Runs the current level scene: it counts escapes and deaths, updates the scene UI and detects
 * clearance. Escape and Passlevel, the latter handled in the next Update, both lead to
 * CheckClearance. CheckClearance freezes player control once, saves progress and plays the exit
 * animation. Saving advances the level stat and writes the PlayerPrefs keys that LevelInformation
 * reads back, including the extra-goal flag. The level data comes from a LevelInformation built
 * from the active scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour
{
    private static LevelManager instance;

    [Header("组件配置")] 
    [SerializeField] private LevelManagerTimeLog _timeLog = null;

    private LevelInformation _levelInformation;
    private string _currentLevelName = string.Empty;
    
    /// <summary>
    /// Counts escapes so far, but Update sets it to the target count when a pass is requested.
    /// </summary>
    [HideInInspector] public int rescuedCount = 0;
    private bool IsPassLevel = false;
    private bool _isComplete = false;
    
    [HideInInspector]public int _deathCount = 0;

    public static LevelManager GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<LevelManager>();
        }

        return instance;
    }
    
    public LevelInformation Get_levelInformation()
    {
        return _levelInformation;
    }
    
    public string Get_currentLevelName()
    {
        if (_currentLevelName == string.Empty)
        {
            _currentLevelName = SceneManager.GetActiveScene().name;
        }

        return _currentLevelName;
    }

    public bool Get_isComplete()
    {
        return _isComplete;
    }

    public int Get_deathCount()
    {
        return _deathCount;
    }
    
    private void Awake()
    {
        Init();
        // This runs after InitVariable sets -1, so the frame rate ends up capped at 30.
        Application.targetFrameRate = 30;
        
    }

    private void Init()
    {
        InitInstance();
        InitVariable();
        InitUI();
    }

    private void InitInstance()
    {
        instance = this;

    }

    private void InitVariable()
    {
        _currentLevelName = SceneManager.GetActiveScene().name;
        _levelInformation = new LevelInformation(_currentLevelName);
        Application.targetFrameRate = -1;
        
        rescuedCount = 0;
        if (GameSceneUI.GetInstance())
        {
            GameSceneUI.GetInstance().UpdateRescuedUI(0);
        }

        _deathCount = 0;
    }

    private void InitUI()
    {
        if (GameSceneUI.GetInstance())
        {
            GameSceneUI.GetInstance().ShowIntroText(_levelInformation.Get_levelIntro());
            UpdateInfoDisplay();
        }
    }

    private void Update()
    {
        // While the time log reports loading, a pending pass request waits for a later frame.
        if (_timeLog && _timeLog.IsLoad())
        {
            return;
        }
        
        if (IsPassLevel)
        {
            // Setting the count to the target makes CheckClearance succeed whatever the real
            // number of escapes.
            rescuedCount = _levelInformation.Get_targetCount();
            CheckClearance();
            IsPassLevel = false;
        }
    }

    public void Passlevel()
    {
        IsPassLevel = true;
    }

    private void CheckClearance()
    {
         // _isComplete makes the completion sequence run only once per scene load, even if more
         // escapes arrive.
         if (rescuedCount >= _levelInformation.Get_targetCount() && !_isComplete)
         {
             _isComplete = true;
             
             // 暂停玩家操作
             Prisoner[] prisonersInScene = FindObjectsOfType<Prisoner>();
             foreach (var prisoner in prisonersInScene)
             {
                 prisoner.enabled = false;
             }
             
             Control[] control = FindObjectsOfType<Control>();
             foreach (var con in control)
             {
                 con.enabled = false;
             }
             
             // Progress is saved after input is stopped and before the escape animation starts.
             SaveData();
             
             DestroyIceBox.ClearAutoDestroyIceBox();
             
             if (EscapeDoor.GetInstance())
             {
                 EscapeDoor.GetInstance().PlayEscapeAnim();
             }
         }
    }

    public void NextLevel()
    {
        TransitionScene.GetInstance().LoadScene(_levelInformation.Get_nextLevelName(), true);

    }

    public void NextReverseLevel()
    {
        // The literal "NULL" means there is no reverse successor and sends play back to Home_0.
        if (_levelInformation.Get_nextReverseLevelName() == "NULL")
        {
            TransitionScene.GetInstance().LoadScene("Home_0", true);
            return;
        }
        TransitionScene.GetInstance().LoadScene(_levelInformation.Get_nextReverseLevelName(), false);
    }

    public void Escape()
    {
        Debug.Log("Escape2!");
        rescuedCount += 1;

        if (GameSceneUI.GetInstance())
        {
            GameSceneUI.GetInstance().UpdateRescuedUI(rescuedCount);

        }
        
        NarratorSystem.GetInstance().SwitchEscapeState();
        
        UpdateInfoDisplay();

        CheckClearance();

    }

    public void UpdateInfoDisplay()
    {
        GameSceneUI.GetInstance().UpdateInfoUI(_deathCount);
        if (EscapeDoor.GetInstance())
        {
            EscapeDoor.GetInstance().UpdateSignLight(rescuedCount);
        }
    }

    public void AddDeathCount()
    {
        _deathCount ++;
        UpdateInfoDisplay();
    }

    public void SaveData()
    {
        Debug.Log("SaveData");
        SavePassInfo();
        CheckExtraTarget();
    }

    private void SavePassInfo()
    {
        if (!_currentLevelName.StartsWith("S"))
        {
            return;
        }

        SteamStats ss = FindObjectOfType<SteamStats>();
        if (ss != null)
        {
            Stat_t st = ss.GetStatByID(2);
            string[] arr = _currentLevelName.Substring(1).Split('-');
            int levelNumber = int.Parse(arr[0]) * 10 + int.Parse(arr[1]);
            // Only advances of 1 or 2 are saved. With the stat at 23, level 24 or 25 is saved.
            // Replaying 23 or jumping to 26 returns here and also skips the PlayerPrefs writes
            // below. A difference of 2 covers the step from 19 to 21.
            if (levelNumber - st.m_iValue > 2 || levelNumber - st.m_iValue <= 0)
            {
                Debug.Log("解锁出bug！");
                return;
            }
            switch (levelNumber)
            {
                case 19:
                    ss.SetAchievement("ACH_FINISH_CHAPTER_ONE");
                    break;
                case 29:
                    ss.SetAchievement("ACH_FINISH_CHAPTER_TWO");
                    break;
                case 39:
                    ss.SetAchievement("ACH_FINISH_CHAPTER_THREE");
                    break;
            }

            // The stat becomes this level's number and is stored.
            st.m_iValue = levelNumber;
            ss.StoreStats();
        }
      
        // Reached when no SteamStats exists, or after the stat update.
        PlayerPrefs.SetInt(_currentLevelName+"HasPass", 1);
        // Unlocks the successor under its own name, which LevelInformation reads on its next load.
        PlayerPrefs.SetInt(_levelInformation.Get_nextLevelName()+"IsUnlock", 1);
        PlayerPrefs.Save();
    }

    private void CheckExtraTarget()
    {
        LevelInformation.ExtraTargetType extratype = _levelInformation.Get_extraTargetType();
        int extraTarget = _levelInformation.Get_extraTarget();
        switch (extratype)
        {
            case LevelInformation.ExtraTargetType.NONE:
                break;
            
            case LevelInformation.ExtraTargetType.DESTROY_BOX_MORE_THAN:
                DestroyBox[] destroyBoxes = FindObjectsOfType<DestroyBox>();
                int specialWallDestroyCount = 0;
                for (int i = 0; i < destroyBoxes.Length; ++i)
                {
                    // A box counts once it is destroyed or has started being destroyed.
                    if (!destroyBoxes[i].isDestroyed && !destroyBoxes[i].isStartDestroy)
                    {
                        continue;
                    }

                    specialWallDestroyCount++;
                }
                
                if (specialWallDestroyCount >= extraTarget)
                {
                    // FinishExtra is only ever set to 1, so a later failed attempt never clears an
                    // earlier success.
                    PlayerPrefs.SetInt(_currentLevelName+"FinishExtra", 1);
                }
                
                break;
            
            case LevelInformation.ExtraTargetType.CORPSE_LESS_THAN:
                // The limit is inclusive: with a target of 2, two deaths still meet the goal.
                if (_deathCount <= extraTarget)
                {
                    PlayerPrefs.SetInt(_currentLevelName+"FinishExtra", 1);
                }
                break;
            
            // This type writes no flag.
            case LevelInformation.ExtraTargetType.GET_HIDING_ITEM:
                
                
                break;
        }
        
        PlayerPrefs.Save();
    }
}
