/*
 * Tracks the pause state and opens a pause menu, choosing the prefab by the saved language
 * setting. Pause creates the menu when none is held and then shows and initialises it. Resume only
 * clears the flag and the reference.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    private static GameManager instance;
    
    // Resources
    [SerializeField] private PauseMenu _pauseMenuPrefab = null;
    [SerializeField] private PauseMenu _pauseMenuPrefab_EN = null;


    private bool _isPause = false;
    private PauseMenu _pauseMenu;

    public static GameManager GetInstance()
    {
        if (!instance)
        {
            instance = FindObjectOfType<GameManager>();
        }

        return instance;
    }

    public bool IsPause
    {
        get => _isPause;
        private set { }
    }

    private void Awake()
    {
        // Any earlier instance is replaced without a duplicate check, and Resume makes every scene
        // start unpaused.
        instance = this;
        if (_pauseMenu != null)
        {
            _pauseMenu.CloseMenu(); 
        }
        Resume();
    }

    public void Pause()
    {
        _isPause = true;

        if (_pauseMenu == null)
        {
            // A value of 1 selects the English prefab, and any other value or a missing key
            // selects the default prefab.
            int language = PlayerPrefs.GetInt("Language", 0);
            if (language == 1)
            {
                _pauseMenu = Instantiate(_pauseMenuPrefab_EN);
            }
            else
            {
                _pauseMenu = Instantiate(_pauseMenuPrefab);
            }
            
        }

        _pauseMenu.gameObject.SetActive(true);
        _pauseMenu.Init();
    }

    public void Resume()
    {
        // The menu is not closed or destroyed here, so the next Pause instantiates a new one.
        _pauseMenu = null;
        _isPause = false;
    }
}
