// Stand-in for Unity's selectables (UnityEngine.UI): Selectable with explicit navigation and Select(), Navigation, Button, Slider, Toggle.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Automatic = 3, Explicit = 4 }

        public Mode mode;
        public Selectable selectOnUp;
        public Selectable selectOnDown;
        public Selectable selectOnLeft;
        public Selectable selectOnRight;
    }

    public class Selectable : MonoBehaviour
    {
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };

        // Makes this EventSystem.current's selected object (nothing happens without an EventSystem, as in Unity).
        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        // Only explicit navigation is followed: automatic (layout-based) navigation finds nothing here.
        public virtual Selectable FindSelectableOnUp() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnUp : null; }
        public virtual Selectable FindSelectableOnDown() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnDown : null; }
        public virtual Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnLeft : null; }
        public virtual Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnRight : null; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        float m_Value;

        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }
}
