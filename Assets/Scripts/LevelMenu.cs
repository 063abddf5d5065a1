/*
 * Drives the level-select screen. It builds a grid from the children of "LevelButton", unlocks a
 * fixed set of them by name, and keeps four rows visible, scrolling as the selection moves.
 * EventTriggerListener routes each button's select to OnSelectLevelButton, which scrolls the grid,
 * shows the level's preview image and text, and moves one of five arrows beside the button. Button
 * names follow the pattern "S<stage>-<level>", and their second and fourth characters choose row
 * breaks, digit sprites, boss sprites and arrows. Init must run before UI_Init, because UI_Init
 * reads the rows and the origin position that Init sets up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelMenu : Menu
{
    /// <summary>
    /// Seconds since Init. LevelSelectButton and ReturnButton ignore input until this reaches
    /// _coldTime.
    /// </summary>
    private float _timer;

    [Header("UI部件")]
    [Tooltip("返回按钮")]
    [SerializeField]
    private Button _returnButton;
    [SerializeField]
    private GameObject _arrow2;
    [SerializeField]
    private GameObject _arrow3;
    [SerializeField]
    private GameObject _arrow4;
    [SerializeField]
    private GameObject _arrow5;
    [Tooltip("关卡介绍文字")]
    [SerializeField]
    private Text _levelText;
    [Tooltip("关卡介绍图片")]
    [SerializeField]
    private Image _levelImage;
    [Tooltip("关卡介绍文字背景")]
    [SerializeField]
    private Image _levelTextBG;

    [Header("属性配置")]
    [Tooltip("关卡Unlock图片")]
    [SerializeField]
    private Sprite _unlockSprite;
    [Tooltip("Boss关卡Unlock图片")]
    [SerializeField]
    private Sprite _unlockBossSprite;
    [Tooltip("关卡lock图片")]
    [SerializeField]
    private Sprite _lockSprite;
    [Tooltip("关卡名背景unlock图片")]
    [SerializeField]
    private Sprite _nameUnlockBGSprite;
    [Tooltip("关卡名背景lock图片")]
    [SerializeField]
    private Sprite _nameLockBGSprite;
    [Tooltip("Lock关卡预览界面")]
    [SerializeField]
    private Sprite _lockDisplaySprite;
    [Tooltip("总列数")]
    [SerializeField]
    private int _columnCount = 4;
    [Tooltip("最大关卡数量")]
    [SerializeField]
    private int _maxLevelCount = 9;

    [Header("字符映射")]
    [SerializeField]
    private Sprite[] _numSprites;
    [SerializeField]
    private GameObject _levelNamePrefab;

    private Vector2 _displayOffset = new Vector2(0, -72);

    [SerializeField]
    private float _coldTime = 0.5f;

    private float _targetVerticalPosition;
    private float _velocity;
    /// <summary>
    /// Row shown at the top of the four-row visible window.
    /// </summary>
    private int _curRow;
    /// <summary>
    /// Local position of the first button at Init. ShowLevelBtn measures row offsets from its y.
    /// </summary>
    private Vector2 _originPos;

    private List<LevelButton> _levelButtonList = new List<LevelButton>();

    protected override void Init()
    {
        base.Init();

        _timer = 0;

        Transform parent = transform.Find("LevelButton");
        int row = 0;
        int col = 0;
        // Child order sets grid order, because InitLevelButton assigns rows and columns as the
        // loop goes.
        foreach (Transform child in parent)
        {
            LevelButton button = child.GetComponent<LevelButton>();
            _levelButtonList.Add(button);
            //默认显示锁
            child.GetComponent<Image>().sprite = _lockSprite;
            //显示关卡名
            DisplayLevelName(button);
            //UI操作事件
            EventTriggerListener.Get(child.gameObject).onSelect = OnSelectLevelButton;
            EventTriggerListener.Get(child.gameObject).onSubmit = Play_PressSfx;
            //初始化界面
            InitLevelButton(button, ref row, ref col);
        }
        //返回按钮
        EventTriggerListener.Get(_returnButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_returnButton.gameObject).onSubmit = Play_PressSfx;

        //解锁关卡
        int maxLevel = -1;
        // A missing MaxLevel key is stored as -1 and saved right away.
        if (PlayerPrefs.HasKey("MaxLevel"))
        {
            maxLevel = PlayerPrefs.GetInt("MaxLevel");
        }
        else
        {
            PlayerPrefs.SetInt("MaxLevel", maxLevel);
            PlayerPrefs.Save();
        }
        if (_maxLevelCount > _levelButtonList.Count)
        {
            _maxLevelCount = _levelButtonList.Count;
        }

        maxLevel = maxLevel + 2 > _maxLevelCount ? _maxLevelCount : maxLevel + 2;
        maxLevel = _levelButtonList.Count;
        // Runs over every button. Which ones unlock is decided only by the name list below; the
        // rest keep the lock sprite and get the locked preview image.
        for (int i = 0; i < maxLevel; ++i)
        {
            string buttonName = _levelButtonList[i].gameObject.name;
            //遍历关卡，通过名字解锁关卡
            if (buttonName == "S1-1" || buttonName == "S1-2" || buttonName == "S1-4" || buttonName == "S1-5" || buttonName == "S1-6" || buttonName == "S1-7"
                || buttonName == "S2-1" || buttonName == "S2-4" || buttonName == "S2-6" || buttonName == "S2-7"
                || buttonName == "S3-1" || buttonName == "S3-3")
            {
                Sprite targetSprite = null;

                //下面两行代码区分boss关卡
                if (buttonName[3] == '9')
                    targetSprite = _unlockBossSprite;
                else
                    targetSprite = _unlockSprite;

                _levelButtonList[i].GetComponent<Image>().sprite = targetSprite;
                // DisplayLevelName returns at once here, because the label was already added in
                // the first loop.
                DisplayLevelName(_levelButtonList[i]);

            }
            //关卡预览，此时没有解锁
            else
            {
                _levelButtonList[i].introSprite = _lockDisplaySprite;
            }
        }
        _originPos = _levelButtonList[0].transform.localPosition;
        UI_Init();
    }
    public override void UI_Init()
    {
        base.UI_Init();
        if (_levelButtonList.Count != 0)
        {
            _curRow = _levelButtonList[0].row;
            ShowLevelBtn();
            // Selecting the return button first makes the next Select a real change of selection,
            // so the first level button's OnSelect fires and the arrow and info panel update.
            _returnButton.Select();
            _levelButtonList[0].GetComponent<Button>().Select();
        }
        else
        {
            _returnButton.Select();
        }
    }
    protected override void Update()
    {
        base.Update();
        _timer += Time.deltaTime;
    }
    /// <summary>
    /// 选择关卡按钮
    /// </summary>
    /// <param name="button"></param>
    public void LevelSelectButton(Button button)
    {
        if (_timer < _coldTime)
        {
            return;
        }
        //锁住的关卡不能被选择
        if (button.GetComponent<Image>().sprite == _lockSprite)
        {
            return;
        }
        // The button's GameObject name doubles as the name of the scene to load.
        TransitionScene.GetInstance().LoadScene(button.gameObject.name, true);
    }
    /// <summary>
    /// 返回到主界面
    /// </summary>
    public void ReturnButton()
    {
        if (_timer < _coldTime)
        {
            return;
        }
        _menuManager.ShowMenuPart(MenuManager.MenuPart.MAIN);
    }

    private void ShowLevelInfo(GameObject button)
    {
        _levelImage.sprite = button.GetComponent<LevelButton>().introSprite;
        _levelText.text = button.GetComponent<LevelButton>().Get_introText();
        // An empty intro text shows the locked background behind it.
        if (_levelText.text == string.Empty)
        {
            _levelTextBG.sprite = _nameLockBGSprite;
        }
        else
        {
            _levelTextBG.sprite = _nameUnlockBGSprite;
        }

    }

    private void OnSelectLevelButton(GameObject button)
    {
        // Only level buttons scroll the grid and update the info panel; every button moves the
        // arrow.
        if (button.GetComponent<LevelButton>())
        {
            ChangeLevelBtnPosition(button.GetComponent<LevelButton>());
            ShowLevelInfo(button);
        }
        MoveToButton(button);
    }

    private void InitLevelButton(LevelButton button, ref int r, ref int c)
    {
        button.Init(r, c);
        c++;
        // Wraps to a new row after _columnCount buttons or after a stage's ninth level. With 4
        // columns, S1-1 to S1-4 take row 0, S1-5 to S1-8 take row 1, S1-9 sits alone in row 2, and
        // S2-1 starts row 3.
        if (c == _columnCount || button.name == "S1-9" || button.name == "S2-9" || button.name == "S3-9")
        {
            c = 0;
            r++;
        }
    }

    private void ChangeLevelBtnPosition(LevelButton button)
    {
        // The window shows rows _curRow to _curRow+3. The row just past it scrolls the window by
        // one, the row just before it scrolls back by one, and any farther row jumps the window so
        // that row is at its top. For example, with _curRow 0, selecting row 4 gives _curRow 1.
        if (button.row == _curRow + 4)
        {
            UpRow();
        }
        else if (button.row == _curRow - 1)
        {
            DownRow();
        }
        else if (button.row > _curRow + 3 || button.row < _curRow)
        {
            _curRow = button.row;
            ShowLevelBtn();
        }
    }
    void UpRow()
    {
        _curRow += 1;
        ShowLevelBtn();
    }

    void DownRow()
    {
        _curRow -= 1;
        ShowLevelBtn();
    }

    void ShowLevelBtn()
    {
        for (int i = 0; i < _levelButtonList.Count; i++)
        {
            if (_levelButtonList[i].row >= _curRow && _levelButtonList[i].row <= _curRow + 3)
            {
                _levelButtonList[i].Show();
                Vector2 tmpPos = _levelButtonList[i].transform.localPosition;
                // Only y changes. Each visible row sits (row - _curRow) times twice the button
                // height from the origin; with height 50, row 3 and _curRow 1 give origin y + 200.
                tmpPos.y = _originPos.y + (_levelButtonList[i].row - _curRow) * _levelButtonList[i].Get_size().y * 2;
                _levelButtonList[i].transform.localPosition = tmpPos;
            }
            else
            {
                _levelButtonList[i].Hide();
            }
        }
    }

    private void DisplayLevelName(LevelButton button)
    {
        // A child already present means the label exists, which stops a second label when Init
        // calls this twice for an unlocked button.
        if (button.transform.childCount != 0)
        {
            return;
        }
        GameObject levelName = Instantiate(_levelNamePrefab);
        levelName.transform.parent = button.transform;
        levelName.transform.localPosition = _displayOffset;
        levelName.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        string buttonName = button.gameObject.name;
        Image left = levelName.transform.Find("L").GetComponent<Image>();
        Image right = levelName.transform.Find("R").GetComponent<Image>();
        // Character 1 is the stage digit and character 3 is the level digit, so "S2-4" shows
        // sprites 2 and 4. A ninth level uses sprite 10 instead of 9.
        left.sprite = _numSprites[buttonName[1] - '0'];

        //下面两行代码区分boss关卡
        if (buttonName[3] != '9')
            right.sprite = _numSprites[buttonName[3] - '0'];
        else
            right.sprite = _numSprites[10];

        button.SetLevelName(levelName);
    }

    //移动箭头到button
    public override void MoveToButton(GameObject button)
    {
        base.MoveToButton(button);

        // Hiding all five arrows first leaves only the chosen one visible. The chosen arrow keeps
        // its x and takes the button's world y.
        _arrow.SetActive(false);
        _arrow2.SetActive(false);
        _arrow3.SetActive(false);
        _arrow4.SetActive(false);
        _arrow5.SetActive(false);
        GameObject arrow = _arrow;

        if (button.GetComponent<LevelButton>())
        {
            string buttonName = button.gameObject.name;
            // Each arrow matches a grid column: levels 1, 5 and 9 use column 0, levels 2 and 6 use
            // column 1, and so on. Any other fourth character keeps _arrow, and non-level buttons
            // such as the return button use _arrow5.
            switch (buttonName[3])
            {
                case '1':
                case '5':
                case '9':
                    arrow = _arrow;
                    break;
                case '2':
                case '6':
                    arrow = _arrow2;
                    break;
                case '3':
                case '7':
                    arrow = _arrow3;
                    break;
                case '4':
                case '8':
                    arrow = _arrow4;
                    break;
            }
        }
        else
        {
            arrow = _arrow5;
        }
        arrow.SetActive(true);

        Vector2 tmp = arrow.transform.position;
        tmp.y = button.transform.position.y;
        arrow.transform.position = tmp;
    }

}
