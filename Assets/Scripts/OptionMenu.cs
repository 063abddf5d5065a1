/*
 * Options screen. It loads music and effect volumes, mute and path display from PlayerPrefs,
 * writing the default for any missing key. It pushes them to AudioSystem and Prisoner through
 * ApplyData and mirrors them into the sliders and toggles. The public Set methods work the other
 * way, reading a control, saving at once and reapplying. MoveToButton moves one of two arrows to
 * the height of the selected control.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionMenu : Menu
{
    [SerializeField]
    private GameObject _arrow2;

    [Tooltip("音量滑块")]
    [SerializeField]
    private Slider _musicSlider;
    [Tooltip("音效滑块")]
    [SerializeField]
    private Slider _sfxSlider;
    [Tooltip("是否静音")]
    [SerializeField]
    private Toggle _muteToggle;
    [Tooltip("是否显示移动路径")]
    [SerializeField]
    private Toggle _showPathToggle;
    [Tooltip("返回按钮")]
    [SerializeField]
    private Button _returnButton;

    /// <summary>
    /// Defaults: volumes 1.0, booleans false, matching the values written when a key is missing.
    /// </summary>
    private bool _mute;
    private bool _showPath;
    private float _musicVolume = 1.0f;
    private float _sfxVolume = 1.0f;

    protected override void Init()
    {
        base.Init();

        // Assignment replaces any handler already on the listener rather than adding another;
        // sliders play the slide sound on move, the toggles and button play the press sound on
        // submit.
        EventTriggerListener.Get(_musicSlider.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_musicSlider.gameObject).onMove = Play_SliderSfx;

        EventTriggerListener.Get(_sfxSlider.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_sfxSlider.gameObject).onMove = Play_SliderSfx;

        EventTriggerListener.Get(_muteToggle.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_muteToggle.gameObject).onSubmit = Play_PressSfx;

        EventTriggerListener.Get(_showPathToggle.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_showPathToggle.gameObject).onSubmit = Play_PressSfx;

        EventTriggerListener.Get(_returnButton.gameObject).onSelect = MoveToButton;
        EventTriggerListener.Get(_returnButton.gameObject).onSubmit = Play_PressSfx;

        // Settings are loaded before UpdateUI so the controls show stored values, not the field
        // defaults.
        LoadSettingData();
        UpdateUI();
    }

    public override void UI_Init()
    {
        base.UI_Init();

        // Selection ends on the music slider.
        _returnButton.Select();
        _musicSlider.Select();
    }

    private void LoadSettingData()
    {
        // A missing key stores the current field value (1.0) so later reads find it.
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
            // Any nonzero stored value counts as muted.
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
            PlayerPrefs.SetInt("Mute", 0); //false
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
            PlayerPrefs.SetInt("ShowPath", 0); //false
            PlayerPrefs.Save();
        }

        // Applied even on first run, so audio and path display match the defaults immediately.
        ApplyData();
    }

    /// <summary>
    /// Takes the slider value as is, saves it and reapplies all settings, not just music volume.
    /// </summary>
    public void SetMusicVolume()
    {
        _musicVolume = _musicSlider.value;
        PlayerPrefs.SetFloat("MusicVolume", _musicVolume);
        PlayerPrefs.Save();
        ApplyData();
    }

    public void SetSFXVolume()
    {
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
    /// Writes the fields into the controls.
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

    /// <summary>
    /// Hides this screen and shows the main menu through MenuManager.
    /// </summary>
    public void ReturnButton()
    {
        _menuManager.ShowMenuPart(MenuManager.MenuPart.MAIN);
    }

    private void ApplyData()
    {
        AudioSystem.GetInstance().SetVolume(_musicVolume, _sfxVolume, _mute);

        // A static setting, so it affects every Prisoner, not a single instance.
        Prisoner.IsShowMovingPath = _showPath;
    }

    public override void MoveToButton(GameObject button)
    {
        base.MoveToButton(button);

        _arrow.SetActive(false);
        _arrow2.SetActive(false);
        GameObject temp = null;

        // Chosen by object name: only the control named exactly "ReturnButton" uses _arrow2. Both
        // arrows are hidden first so only one shows.
        if (button.name != "ReturnButton")
        {
            temp = _arrow;
        }
        else
        {
            temp = _arrow2;
        }


            temp.SetActive(true);
            // Copying through Vector2 keeps the arrow's x, takes the control's y and sets z to 0
            // when assigned back.
            Vector2 tempV2 = temp.transform.position;
            tempV2.y = button.transform.position.y;
            temp.transform.position = tempV2;
        
    }
}
