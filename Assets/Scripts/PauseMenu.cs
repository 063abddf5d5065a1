/*
 * Pause menu that freezes gameplay while it is open and edits the audio, path-display and language
 * settings. Init runs on Awake. It sets timeScale to 0, disables the Control components and the
 * TimeManager, lowers music to _pauseVolume, wires the UI sound events to AudioSystem, registers
 * select, submit and move handlers on each widget, and loads the saved settings into the sliders
 * and toggles. The setters write to PlayerPrefs and re-apply the audio, but music stays at
 * _pauseVolume while the menu is open. CloseMenu undoes the freeze, restores the saved music
 * volume and destroys the menu, and the continue, return and language actions all go through it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using InControl;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private Button _continueButton;
    [SerializeField] private Button _returnHomeButton;
    [SerializeField] private Button _returnButton;
    [SerializeField] private Slider _musicSlider;
    [SerializeField] private Slider _sfxSlider;
    [SerializeField] private Toggle _muteToggle;
    [SerializeField] private Toggle _showPathToggle;
    [SerializeField] private Button _LanguageButton;

    [SerializeField] private Image _bgmMark;
    [SerializeField] private Image _sfxMark;
    [SerializeField] private Image _muteMark;
    [SerializeField] private Image _pathMark;
    [SerializeField] private Image _languageMark;

    [SerializeField] private Sprite _bgmNormal;
    [SerializeField] private Sprite _bgmSelect;
    [SerializeField] private Sprite _sfxNormal;
    [SerializeField] private Sprite _sfxSelect;
    [SerializeField] private Sprite _muteNormal;
    [SerializeField] private Sprite _muteSelect;
    [SerializeField] private Sprite _pathNormal;
    [SerializeField] private Sprite _pathSelect;
    [SerializeField] private Sprite _languageNormal;
    [SerializeField] private Sprite _languageSelect;

    /// <summary>
    /// This is the music level while the menu is open; CloseMenu replaces it with _musicVolume.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)] private float _pauseVolume = 0.5f;

    /// <summary>
    /// These defaults apply, and LoadSettingData writes them to PlayerPrefs, when no saved value
    /// exists.
    /// </summary>
    private float _musicVolume = 1.0f;
    private float _sfxVolume = 1.0f;
    private bool _mute;
    private bool _showPath;
    /// <summary>
    /// InitComponent fills this list with the Control components found at open time, and CloseMenu
    /// re-enables exactly that list.
    /// </summary>
    private List<Control> _controlsList = new List<Control>();

    /// <summary>
    /// InitEvent subscribes each of these to AudioSystem.Play. They are raised with an
    /// EventBase.EventType and no sender.
    /// </summary>
    private event EventBase.EventDelegate _closeMenuEvent;
    private event EventBase.EventDelegate _uiMoveEvent;
    private event EventBase.EventDelegate _uiPressEvent;
    private event EventBase.EventDelegate _uiSlideEvent;

    /// <summary>
    /// It is static, so listeners can subscribe without holding a menu instance. ChangeLanguage
    /// raises it after the new language is stored.
    /// </summary>
    public static event EventBase.EventDelegate LanguageChangedEvent;

    protected InputDevice input;
    protected void Awake()
    {
        Init();
    }

    /// <summary>
    /// This becomes true only once Action3 is seen released. OnEnable clears it, so an Action3
    /// press already held when the menu appears does not close it straight away.
    /// </summary>
    bool _cancelResetSignal;
    private void OnEnable()
    {
        Cursor.visible = true;
        _cancelResetSignal = false;
    }

    /// <summary>
    /// Run when first enable the component.
    /// Get Component and Initial value.
    /// </summary>
    public void Init()
    {
        InitComponent();
        InitVariable();
        InitEvent();
        UI_Init();
    }

    private void InitComponent()
    {
        _controlsList = new List<Control>(FindObjectsOfType<Control>());
    }

    private void InitVariable()
    {
        // With timeScale at 0, scaled time stops, which is why PauseMenuNavigation times slider
        // repeats with unscaled time.
        Time.timeScale = 0f;

        for (int i = 0; i < _controlsList.Count; i++)
        {
            _controlsList[i].enabled = false;
        }

        if (TimeManager.GetInstance())
        {
            TimeManager.GetInstance().enabled = false;
        }

        // This keeps AudioSystem's current sfx level and lowers only the music. _mute still holds
        // its default false here; LoadSettingData later re-applies the saved mute through
        // ApplyData.
        float sfxVolume = AudioSystem.GetInstance().Get_sfxVolume();
        AudioSystem.GetInstance().SetVolume(_pauseVolume, sfxVolume, _mute);
    }

    private void UI_Init()
    {
        //滑鼠UI事件
        EventTriggerListener.Get(_continueButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_continueButton.gameObject).onSubmit = PlayPressSFX;

        EventTriggerListener.Get(_musicSlider.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_musicSlider.gameObject).onMove = PlayMusicSliderSFX;

        EventTriggerListener.Get(_sfxSlider.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_sfxSlider.gameObject).onMove = PlaySFXSliderSFX;

        EventTriggerListener.Get(_muteToggle.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_muteToggle.gameObject).onSubmit = PlayPressSFX;

        EventTriggerListener.Get(_showPathToggle.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_showPathToggle.gameObject).onSubmit = PlayPressSFX;

        EventTriggerListener.Get(_returnButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_returnButton.gameObject).onSubmit = PlayPressSFX;

        EventTriggerListener.Get(_returnHomeButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_returnHomeButton.gameObject).onSubmit = PlayPressSFX;

        EventTriggerListener.Get(_LanguageButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_LanguageButton.gameObject).onSubmit = PlayPressSFX;

        // Settings are loaded before UpdateUI so the widgets show the saved values.
        LoadSettingData();
        UpdateUI();
        // The return button is selected first so that selecting the continue button is a change of
        // selection, even if it was already selected.
        _returnButton.Select();
        _continueButton.Select();
    }

    private void InitEvent()
    {
        _closeMenuEvent += AudioSystem.GetInstance().Play;
        _uiMoveEvent += AudioSystem.GetInstance().Play;
        _uiPressEvent += AudioSystem.GetInstance().Play;
        _uiSlideEvent += AudioSystem.GetInstance().Play;
    }

    protected void Update()
    {
        input = InputManager.ActiveDevice;
        // Closing needs a fresh press: the signal is set on any frame where Action3 is up and is
        // cleared when a press closes the menu.
        if (_cancelResetSignal && input.Action3) //Press Action3 to return to game
        {
            _cancelResetSignal = false;
            _closeMenuEvent(null, EventBase.EventType.UI_CLOSE_MENU);
            ContinueButton();
        }
        else if (!input.Action3)
        {
            _cancelResetSignal = true;
        }

        // A press of any of the five mouse buttons moves the selection back to the continue
        // button.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.GetMouseButtonDown(3) || Input.GetMouseButtonDown(4))
        {
            _continueButton.Select();
        }
    }

    public void CloseMenu()
    {
        Cursor.visible = false;
        Time.timeScale = 1f;

        // This restores the saved music volume in place of the _pauseVolume that ApplyData kept
        // while the menu was open.
        AudioSystem.GetInstance().SetVolume(_musicVolume, _sfxVolume, _mute);

        for (int i = 0; i < _controlsList.Count; i++)
        {
            _controlsList[i].enabled = true;
        }

        if (TimeManager.GetInstance())
        {
            TimeManager.GetInstance().enabled = true;
        }
        // Destroy takes effect at the end of the frame, so callers can still run code after
        // CloseMenu returns.
        Destroy(this.gameObject);
    }

    public void ReturnMainMenuButton()
    {
        CloseMenu();
        // CloseMenu runs first, so time scale, volumes and controls are restored before the scene
        // transition starts.
        TransitionScene.GetInstance().LoadScene("MainMenu", false);
        DestroyIceBox.ClearAutoDestroyIceBox();
    }

    public void ContinueButton()
    {
        CloseMenu();
    }

    public void ChangeLanguage()
    {
        CloseMenu();
        // This flips between 0 and 1; any stored value other than 1 becomes 1.
        int currentLanguage = PlayerPrefs.GetInt("Language", 0);
        PlayerPrefs.SetInt("Language", currentLanguage == 1 ? 0 : 1);
        if (LanguageChangedEvent != null)
        {
            LanguageChangedEvent(null, EventBase.EventType.LANGUAGE_CHANGE);
        }
        MoveByButton p = FindObjectOfType<MoveByButton>();
        p.Resume();
        p.Pause();
    }

    #region Setting
    private void LoadSettingData()
    {
        // Each setting is read when its key exists; otherwise the field's default is stored and
        // saved, so later reads find the key.
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            _musicVolume = PlayerPrefs.GetFloat("MusicVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("SFXVolume"))
        {
            _sfxVolume = PlayerPrefs.GetFloat("SFXVolume");
        }
        else
        {
            PlayerPrefs.SetFloat("SFXVolume", _sfxVolume);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("Mute"))
        {
            // Any non-zero stored value counts as muted.
            if (PlayerPrefs.GetInt("Mute") == 0)
            {
                _mute = false;
            }
            else
            {
                _mute = true;
            }
        }
        else
        {
            PlayerPrefs.SetInt("Mute", 0);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.HasKey("ShowPath"))
        {
            if (PlayerPrefs.GetInt("ShowPath") == 0)
            {
                _showPath = false;
            }
            else
            {
                _showPath = true;
            }
        }
        else
        {
            PlayerPrefs.SetInt("ShowPath", 0);
            PlayerPrefs.Save();
        }
        // This pushes the loaded values to AudioSystem and to the Prisoner path flag.
        ApplyData();
    }

    public void SetMusicVolume()
    {
        // The slider value is saved at once, but ApplyData still plays music at _pauseVolume, so
        // the new level is heard only after CloseMenu.
        _musicVolume = _musicSlider.value;
        PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
        PlayerPrefs.Save();
        ApplyData();
    }

    public void SetSFXVolume()
    {
        // SFX changes are heard immediately, because ApplyData passes _sfxVolume through.
        _sfxVolume = _sfxSlider.value;
        PlayerPrefs.SetFloat("SFXVolume", _sfxVolume);
        PlayerPrefs.Save();
        ApplyData();
    }

    public void SetMute()
    {
        _mute = _muteToggle.isOn;

        if (_mute)
        {
            PlayerPrefs.SetInt("Mute", 1);
        }
        else
        {
            PlayerPrefs.SetInt("Mute", 0);
        }
        PlayerPrefs.Save();
        ApplyData();
    }

    public void SetShowPath()
    {
        _showPath = _showPathToggle.isOn;

        if (_showPath)
        {
            PlayerPrefs.SetInt("ShowPath", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ShowPath", 0);
        }
        PlayerPrefs.Save();
        ApplyData();
    }

    /// <summary>
    /// This copies the fields into the widgets, the reverse of the Set methods, which copy widget
    /// state into the fields.
    /// </summary>
    public void UpdateUI()
    {
        UpdateMusicVolume();
        UpdateSFXVolume();
        UpdateMute();
        UpdateShowPath();
    }

    public void UpdateMusicVolume()
    {
        _musicSlider.value = _musicVolume;
    }

    public void UpdateSFXVolume()
    {
        _sfxSlider.value = _sfxVolume;
    }

    public void UpdateMute()
    {
        _muteToggle.isOn = _mute;
    }

    public void UpdateShowPath()
    {
        _showPathToggle.isOn = _showPath;
    }

    private void ApplyData()
    {
        // Music is held at _pauseVolume while the menu is open; sfx and mute take effect now.
        AudioSystem.GetInstance().SetVolume(_pauseVolume, _sfxVolume, _mute);
        // The path setting takes effect at once through the static Prisoner.IsShowMovingPath.
        Prisoner.IsShowMovingPath = _showPath;
    }
    #endregion

    #region UI Event
    /// <summary>
    /// Every mark is reset to its normal sprite first, so at most one highlight remains after each
    /// selection.
    /// </summary>
    private void MoveToButton(GameObject button)
    {
        _uiMoveEvent(null, EventBase.EventType.UI_MOVE);

        _bgmMark.sprite = _bgmNormal;
        _sfxMark.sprite = _sfxNormal;
        _muteMark.sprite = _muteNormal;
        _pathMark.sprite = _pathNormal;
        _languageMark.sprite = _languageNormal;

        ResetSelectedSignal(button);

        // Matching is by GameObject name, so renaming a widget in the scene breaks its highlight.
        // Buttons such as continue match no name and leave every mark normal.
        if (button.name == "BGM_Slider")
        {
            _bgmMark.sprite = _bgmSelect;
        }
        else if (button.name == "SFX_Slider")
        {
            _sfxMark.sprite = _sfxSelect;
        }
        else if (button.name == "Mute_Toggle")
        {
            _muteMark.sprite = _muteSelect;
        }
        else if (button.name == "Path_Toggle")
        {
            _pathMark.sprite = _pathSelect;
        }
        else if (button.name == "LanguageButton")
        {
            _languageMark.sprite = _languageSelect;
        }
    }

    /// <summary>
    /// Only the navigation component on the newly selected object is flagged, so it is the only one
    /// that reads pad input in PauseMenuNavigation.Update.
    /// </summary>
    private void ResetSelectedSignal(GameObject button)
    {
        var pauseMenuNavigation = FindObjectsOfType<PauseMenuNavigation>();

        foreach (var item in pauseMenuNavigation)
        {
            if (item.gameObject != button)
            {
                item.isSelected = false;
            }
            else
            {
                item.isSelected = true;
            }
        }
    }

    private void PlayPressSFX(GameObject button)
    {
        _uiPressEvent(null, EventBase.EventType.UI_PRESS);
    }

    private void PlayMusicSliderSFX(GameObject button)
    {
        // Both sliders raise the same UI_SLIDER event.
        _uiSlideEvent(null, EventBase.EventType.UI_SLIDER);
    }

    private void PlaySFXSliderSFX(GameObject button)
    {
        _uiSlideEvent(null, EventBase.EventType.UI_SLIDER);
    }
    #endregion

    public void ReturnHome()
    {
        // SceneManager.LoadScene completes on a later frame, so CloseMenu still runs here and
        // restores the time scale and volumes before the switch.
        SceneManager.LoadScene("Home_0");
        CloseMenu();
    }

    public void Logout()
    {
        Application.Quit();
    }


}
