/*
 * Switches between the main, level and option screens by toggling their GameObjects so that only
 * one is active. Awake shows the main menu alone. ShowMenuPart dispatches on the enum, and each
 * Show method activates its target before calling its UI_Init, so selection happens on an active
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Names the three screens ShowMenuPart can switch to.
    /// </summary>
    public enum MenuPart
    {
        MAIN,
        LEVEL,
        OPTION
    }

    [Header("菜单配置")]
    [Tooltip("主菜单界面")]
    [SerializeField]
    private MainMenu _mainMenu;
    [Tooltip("关卡选择界面")]
    [SerializeField]
    private LevelMenu _levelMenu;
    [Tooltip("选项界面")]
    [SerializeField]
    private OptionMenu _optionMenu;
    private Text titleText;

    /// <summary>
    /// Fixes the starting state regardless of how the objects were left in the scene.
    /// </summary>
    private void Awake()
    {
        _levelMenu.gameObject.SetActive(false);
        _mainMenu.gameObject.SetActive(true);
        _optionMenu.gameObject.SetActive(false);
    }

    public void ShowMenuPart(MenuPart menuPart)
    {
        // A value outside the three cases leaves all screens as they are.
        switch (menuPart)
        {
            case MenuPart.MAIN:
                ShowMainMenu();
                break;

            case MenuPart.LEVEL:
                ShowLevelMenu();
                break;

            case MenuPart.OPTION:
                ShowOptionMenu();
                break;
        }
    }

    private void ShowOptionMenu()
    {
        // Activation comes before UI_Init because selecting a control on an inactive object does
        // not take effect.
        _optionMenu.gameObject.SetActive(true);
        _optionMenu.UI_Init();

        _levelMenu.gameObject.SetActive(false);
        _mainMenu.gameObject.SetActive(false);
    }

    private void ShowLevelMenu()
    {
        _optionMenu.gameObject.SetActive(false);

        _levelMenu.gameObject.SetActive(true);
        _levelMenu.UI_Init();

        _mainMenu.gameObject.SetActive(false);
    }

    private void ShowMainMenu()
    {
        _optionMenu.gameObject.SetActive(false);
        _levelMenu.gameObject.SetActive(false);

        _mainMenu.gameObject.SetActive(true);
        _mainMenu.UI_Init();
    }
}
