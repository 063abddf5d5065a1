/*
 * Chapter door that enters a level by lifting itself instead of loading at once: EnterGame hides
 * the menu, choose and mobile-control objects and switches a small state machine to UP. Update,
 * which only runs while the player is inside, then shortens the joint, raises the door each frame
 * and loads the scene after _enterDelay seconds. While UP, chooser input is ignored. A
 * Gloab.IsTrue flag set by a UI button confirms the shown level the same way a submit press does.
 */
using UnityEngine;
using InControl;

public class LevelDoor_S1 : LevelDoor
{

    public GameObject MenuButton;
    public GameObject MobileControl;
    public GameObject ChooseButton;
    [SerializeField] DistanceJoint2D _joint;
    [SerializeField] float _enterDelay = 2.0f;
    [SerializeField] float _upSpeed = 3.0f;

    float _timer;
    BasketState _basketState;                                                   // 事件状态机
    enum BasketState
    {
        NONE,
        IDLE,
        UP,
    }
    protected override void InitVariable()
    {
        base.InitVariable();
    }
    protected override void Update()
    {
        // Nothing runs while the player is outside, including base input handling and re-finding
        // the control.
        if (!_InThisDoor)
            return;
        base.Update();
        switch (_basketState)
        {
            case BasketState.UP:
                // Zero distance on the joint pulls the connected body in while the door rises.
                _joint.distance = 0;
                if (_timer >= _enterDelay)
                {
                    _timer = 0;
                    LoadScene();
                }
                else
                {
                    _timer += Time.deltaTime;
                    // Moves 0.01 * _upSpeed units per frame, e.g. 0.03 with the default; unlike
                    // the timer, this step is not scaled by deltaTime.
                    transform.position += Vector3.up * 1.0f / 100.0f * _upSpeed;
                }
                break;
        }
        if (Gloab.IsTrue == true)
        {
            HideChoose();
            EnterGame();
            Gloab.IsTrue = false;
        }
    }

    protected override void InputUpdate()
    {
        // Once the ascent has started, the level cannot be changed or the chooser reopened.
        if (_basketState == BasketState.UP)
        {
            return;
        }
        base.InputUpdate();
    }

    /// <summary>
    /// 切换机关状态
    /// </summary>
    /// <param name="basketState"></param>
    void SwitchState(BasketState basketState)
    {
        if (_basketState == basketState)
        {
            return;
        }
        _timer = 0;
        _basketState = basketState;
        switch (_basketState)
        {
            case BasketState.UP:
                // Player control is turned off for the ascent; _timer was just reset, so the delay
                // counts from this moment.
                _control.DisactiveControl();
                break;

            case BasketState.IDLE: break;
        }
    }

    public override void EnterGame()
    {
        // A locked level does nothing; otherwise the scene load happens later from Update once the
        // UP state's delay has passed.
        if (!_levelInfoList[_curDisplay].Get_isUnlock())
        {
            return;
        }

        MenuButton.SetActive(false);
        Time.timeScale = 1;
        Prisoner_LvRoom.instance.enabled = false;
        ChooseButton.SetActive(false);
        Debug.Log("点击选关完成！");
        AudioSystem.GetInstance().Play(null, EventBase.EventType.ENTER_SCENE);
        MobileControl.SetActive(false);
        SwitchState(BasketState.UP);
    }
    /// <summary>
    /// 角色进入关卡门范围触发时间
    /// </summary>
    /// <param name="collider2D"></param>
    protected void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (!_useThisDoor && collider2D.gameObject.CompareTag("Player"))
        {
            UseDoor(true);
            _control.canPause = false;
            _InThisDoor = true;
            Gloab.IsInBasket = true;
            // The choose button appears only while the player component is enabled, so it stays
            // hidden after EnterGame has disabled it.
            if (Prisoner_LvRoom.instance.enabled)
            {
                ChooseButton.SetActive(true);
            }
            else
            {
                ChooseButton.SetActive(false);
            }
        }
    }

    protected void OnTriggerStay2D(Collider2D collider2D)
    {
        if (!_useThisDoor && collider2D.gameObject.CompareTag("Player"))
        {
            _useThisDoor = true;
            UseDoor(true);
            _control.canPause = false;
            if (Prisoner_LvRoom.instance.enabled)
            {
                ChooseButton.SetActive(true);
            }
            else
            {
                ChooseButton.SetActive(false);
            }

            Debug.Log("OnTriggerStay2D");
            Gloab.IsInBasket = true;
        }
    }

    /// <summary>
    /// 角色离开关卡门范围触发时间
    /// </summary>
    /// <param name="collider2D"></param>
    protected void OnTriggerExit2D(Collider2D collider2D)
    {
        if (_useThisDoor && collider2D.gameObject.CompareTag("Player"))
        {
            ChooseButton.SetActive(false);
            HideChoose();
            UseDoor(false);
            _useThisDoor = false;
            _control.canPause = true;
            _InThisDoor = false;
            Gloab.IsInBasket = false;
        }
    }
    protected override void UseDoor(bool bUse)
    {

        // Always passes true, so the tip stays visible even after the player leaves; the sprite
        // follows the saved language, 1 for English and anything else for Chinese, e.g.
        // "Localization/EN/Title_S1" for chapter 1.
        base.UseDoor(true);
        // 根据保存语言来修改
        int result = PlayerPrefs.GetInt("Language", 0);
        if (result == 1)
        {// 英文
            _tipObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Localization/EN/Title_S" + _chapterNum);
        }
        else
        {// 中文
            _tipObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Localization/CN/Title_S" + _chapterNum);
        }
    }
}
