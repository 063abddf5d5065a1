/*
 * Shows whether a level's optional extra target is met by swapping one Image between "done" and
 * "not done" sprites and colours every frame. Awake builds the level's LevelInformation from the
 * active scene name and reads a saved per-level flag. Update then fetches the death count from
 * LevelManager, evaluates the target by its type, and redraws. Whenever the evaluated state flips,
 * every ImageFlash in the scene is restarted so the change is noticed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExtraTarget : MonoBehaviour
{
    /// <summary>
    /// When set, the sprite and colour shown are the opposite of the evaluated state, while the
    /// ImageFlash restart still follows the evaluated state.
    /// </summary>
    [SerializeField]
    private bool isCan ;

    [SerializeField]
    private Sprite targetHasDone1;
    [SerializeField]
    private Sprite targetHasDone2;
    [SerializeField]
    private Color targetHasDoneColor;

    [SerializeField]
    private Sprite targetHasNotDone1;
    [SerializeField]
    private Sprite targetHasNotDone2;
    [SerializeField]
    private Color targetHasNotDoneColor;

    [SerializeField]
    private Image extraTarget;
    [SerializeField]
    private bool dontChangeAlpha = true;

    private bool extraTargetDone = true;//true代表任务完成（要显示Done）
    private LevelInformation _levelInformation;//关卡信息

    private string _currentLevelName;//当前场景名
    private int _deathCount;//本关死亡次数
    private bool lastSignal = true;//记录上一次的信号

    private int hasDone;//该关卡本局是否获得隐藏物品

    private void Awake()
    {
        InitLevelInfomation();
        InitExtraTargetState();
    }
    private void Update()
    {
        // The death count is fetched before the check so CORPSE_LESS_THAN compares against this
        // frame's value.
        UpdateDeathCount();
        CheckExtraTarget();
        UpdateSprite();
    }
    private void InitLevelInfomation()
    {
        _currentLevelName = SceneManager.GetActiveScene().name;
        _levelInformation = new LevelInformation(_currentLevelName);
    }
    private void InitExtraTargetState()
    {
        // The key is the scene name plus "FinishExtra", and PlayerPrefs yields 0 when it was never
        // saved. It is read once here, so changes to the key during play do not reach hasDone.
        hasDone = PlayerPrefs.GetInt(_currentLevelName + "FinishExtra");
    }
    /// <summary>
    /// 更新图片
    /// </summary>
    private void UpdateSprite()
    {
        //获取当前语言
        int language = PlayerPrefs.GetInt("Language", 0);

        bool m_extraTargetDone = extraTargetDone;

        // Only the displayed state is inverted; extraTargetDone itself keeps the evaluated value
        // that the flash check below uses.
        if (isCan) m_extraTargetDone = (!m_extraTargetDone);

        //1.根据当前任务是否完成，更新图片
        //1.1完成
        if (m_extraTargetDone)
        {
            if (language == 0)
                extraTarget.sprite = targetHasDone1;
            else
                extraTarget.sprite = targetHasDone2;
            //如果不需要修改图片alpha值
            if (dontChangeAlpha)
                targetHasDoneColor.a = extraTarget.color.a;
            // When dontChangeAlpha is set, the serialized colour's alpha was just overwritten with
            // the image's current alpha, so a fade applied by another component is kept.
            extraTarget.color = targetHasDoneColor;
        }
        //1.2未完成
        else
        {
            if (language == 0)
                extraTarget.sprite = targetHasNotDone1;
            else
                extraTarget.sprite = targetHasNotDone2;
            //如果不需要修改图片alpha值
            if (dontChangeAlpha)
                targetHasNotDoneColor.a = extraTarget.color.a;
            extraTarget.color = targetHasNotDoneColor;
        }
        //2.判断任务完成状态是否发生改变
        if (lastSignal != extraTargetDone)
        {
            lastSignal = extraTargetDone;
            // This runs only on the frame the evaluated state changes. lastSignal starts true like
            // extraTargetDone, so the first frame triggers nothing unless the first check yields
            // false.
            ImageFlash[] scripts = FindObjectsOfType<ImageFlash>();
            foreach (ImageFlash script in scripts)
            {
                script.Restart();
            }
        }
    }
    /// <summary>
    /// 更新死亡次数
    /// </summary>
    private void UpdateDeathCount()
    {
        _deathCount = LevelManager.GetInstance().Get_deathCount();
    }
    /// <summary>
    /// 检测任务是否完成
    /// </summary>
    private void CheckExtraTarget()
    {
        //本局获得隐藏物品，高亮并return
        if(hasDone == 1)
        {
            extraTargetDone = true;
            // SetActive does not end this frame's Update, so UpdateSprite still draws the done
            // state once; after that Update is no longer called.
            gameObject.SetActive(false);
            return;
        }
        LevelInformation.ExtraTargetType extraTargetType = _levelInformation.Get_extraTargetType();
        int extraTarget = _levelInformation.Get_extraTarget();

        switch (extraTargetType)
        {
            // NONE leaves extraTargetDone at its previous value, which starts as true.
            case LevelInformation.ExtraTargetType.NONE:
                break;
            case LevelInformation.ExtraTargetType.DESTROY_BOX_MORE_THAN:
                DestroyBox[] destroyBoxes = FindObjectsOfType<DestroyBox>();

                int realBoxCount = 0;

                foreach (DestroyBox destroyBox in destroyBoxes)
                {
                    //如果已被销毁(已经经历了延时销毁)或是正在被销毁，说明不符合条件
                    if (destroyBox.isDestroyed || destroyBox.isStartDestroy)
                        continue;
                    realBoxCount++;
                }

                // The target is done once the surviving count reaches it: with a target of 3 and
                // four boxes, one of them mid-destruction, the count is 3 and the target holds.
                if (realBoxCount < extraTarget)
                    extraTargetDone = false;
                else
                    extraTargetDone = true;
                break;
            case LevelInformation.ExtraTargetType.CORPSE_LESS_THAN:
                // The target is done while deaths stay at or below it: a target of 2 holds at 2
                // deaths and fails at 3.
                if (_deathCount > extraTarget)
                    extraTargetDone = false;
                else
                    extraTargetDone = true;
                break;
            case LevelInformation.ExtraTargetType.GET_HIDING_ITEM:

                // Unlike hasDone, this key is re-read every frame, and a value of 1 evaluates as
                // not done here. The hasDone branch above returns before this case whenever the
                // key was already 1 at Awake.
                if (PlayerPrefs.GetInt(_currentLevelName + "FinishExtra") == 1)
                    extraTargetDone = false;
                else
                    extraTargetDone = true;
                break;
        }
    }
}
