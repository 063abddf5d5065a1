/*
 * Keeps a SpriteRenderer showing the prompt sprite for the active input device and the saved
 * language, reselecting it every frame in Update. `_sprites` holds two equal halves, one per
 * language, each ordered like ControllerType. With `_showTip` off, the first sprite of the current
 * half is used. A language change is picked up on the next frame, because getSpriteIdx reads
 * PlayerPrefs on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StaticTip : MonoBehaviour
{

    protected enum ControllerType
    {
        KEYBOARD,
        PLAYSTATION,
        XBOX,
        MAX,
    }

    [Header("提示属性配置")]
    [SerializeField] protected bool _showTip = true;
    [SerializeField] protected List<Sprite> _sprites;
    [SerializeField] protected SpriteRenderer _spriteTipSR;
    bool isFirstCome = true;


    #region language功能 

    int getSpriteIdx(int idx)
    {
        int type = PlayerPrefs.GetInt("Language", 0);
        // For example, with 6 sprites, language 1 and KEYBOARD (0), the index is 6/2+0 = 3.
        return type * _sprites.Count / 2 + idx;
    }

    void languageChange(GameObject sender, EventBase.EventType eventType)
    {
    }

    #endregion
    
    #region Unity methods

    protected void Awake()
    {
        PauseMenu.LanguageChangedEvent += languageChange;
    }

    void OnDestroy()
    {
        PauseMenu.LanguageChangedEvent -= languageChange;
    }

    #endregion
    
    protected void Update()
    {
        UpdateShowingState();
    }

    protected virtual void UpdateShowingState()
    {
        if (!_showTip)
        {
            if (_spriteTipSR.sprite != _sprites[getSpriteIdx(0)])
            {
                _spriteTipSR.sprite = _sprites[getSpriteIdx(0)];
            }

            return;
        }

        var device = InControl.InputManager.ActiveDevice;
        var type = ControllerType.KEYBOARD;
        // Device names are compared case-insensitively in enum order. The first match wins,
        // otherwise KEYBOARD.
        foreach (var item in Enum.GetValues(typeof(ControllerType)))
        {
            if (device.Name.IndexOf(item.ToString(), StringComparison.OrdinalIgnoreCase) >= 0)
            {
                type = (ControllerType) item;
                break;
            }
        }

        // For this int-based enum, GetHashCode yields the value's integer, which is used as the
        // offset within the language half.
        if (_spriteTipSR.sprite != _sprites[getSpriteIdx(type.GetHashCode())])
        {
            _spriteTipSR.sprite = _sprites[getSpriteIdx(type.GetHashCode())];
        }
    }
}
