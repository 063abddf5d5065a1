/*
 * Implements the main menu on top of Menu. Init hooks each of the three buttons so that selecting
 * one moves the shared arrow beside it and submitting one plays the press sound. The public button
 * methods switch MenuManager to the level or option screen, or quit the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 主菜单类，负责菜单功能实现
/// </summary>
public class MainMenu : Menu
{
    [Tooltip("开始按钮")]
    [SerializeField]
    private Button _startButton;
    [Tooltip("选项按钮")]
    [SerializeField]
    private Button _optionButton;
    [Tooltip("退出按钮")]
    [SerializeField]
    private Button _quitButton;

    protected override void Init()
    {
        base.Init();

        EventTriggerListener.Get(_startButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_startButton.gameObject).onSubmit = Play_PressSfx;
        EventTriggerListener.Get(_optionButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_optionButton.gameObject).onSubmit = Play_PressSfx;
        EventTriggerListener.Get(_quitButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_quitButton.gameObject).onSubmit = Play_PressSfx;
    }
    public override void UI_Init()
    {
        base.UI_Init();
        // Selecting the quit button first makes selecting the start button a real change of
        // selection, so its OnSelect fires and the arrow moves to it.
        _quitButton.Select();
        _startButton.Select();
    }

    public void StartButton()
    {
        _menuManager.ShowMenuPart(MenuManager.MenuPart.LEVEL);
    }
    public void OptionButton()
    {
        _menuManager.ShowMenuPart(MenuManager.MenuPart.OPTION);
    }
    public void QuitButton()
    {
        Application.Quit();
    }

    //移动箭头到button
    public override void MoveToButton(GameObject button)
    {
        base.MoveToButton(button);
        Vector3 tmp = _arrow.transform.position;
        tmp.y = button.transform.position.y;
        _arrow.transform.position = tmp;
    }
}
