/*
 * Base class for the menu screens. Awake runs Init, which finds the MenuManager and a camera,
 * wires three sound events to AudioSystem.Play and then calls UI_Init so subclasses can set the
 * starting selection. Subclasses route UI callbacks to MoveToButton, Play_PressSfx and
 * Play_SliderSfx, each raising its own event with a fixed event type. A click with any of mouse
 * buttons 0 to 4 re-runs UI_Init, restoring keyboard selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    [SerializeField]
    protected GameObject _arrow;

    protected MenuManager _menuManager;

    protected Camera _camera;

    private event EventBase.EventDelegate _uiMoveEvent;

    private event EventBase.EventDelegate _uiPressEvent;

    private event EventBase.EventDelegate _uiSlideEvent;

    protected virtual void Awake()
    {
        Init();
    }

    protected virtual void Init()
    {
        _menuManager = FindObjectOfType<MenuManager>();

        // Takes whichever Camera FindObjectOfType returns first.
        _camera = FindObjectOfType<Camera>();

        InitEvent();

        UI_Init();
    }

    public virtual void UI_Init()
    {
    }

    protected virtual void InitEvent()
    {
        // The events are private and raised directly, so InitEvent must run before any of the
        // three sound methods is called; raising an event with no subscriber throws.
        _uiMoveEvent += AudioSystem.GetInstance().Play;
        _uiPressEvent += AudioSystem.GetInstance().Play;
        _uiSlideEvent += AudioSystem.GetInstance().Play;
    }

    protected virtual void Update()
    {
        // Clicking can drop the UI selection, so UI_Init is re-run to select a control again.
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1) || Input.GetMouseButtonDown(2) || Input.GetMouseButtonDown(3) || Input.GetMouseButtonDown(4))
        {
            UI_Init();
        }
    }

    public virtual void MoveToButton(GameObject button)
    {
        _uiMoveEvent(null, EventBase.EventType.UI_MOVE);
    }

    public virtual void Play_PressSfx(GameObject button)
    {
        _uiPressEvent(null, EventBase.EventType.UI_PRESS);
    }

    public virtual void Play_SliderSfx(GameObject button)
    {
        _uiSlideEvent(null, EventBase.EventType.UI_SLIDER);
    }
}
