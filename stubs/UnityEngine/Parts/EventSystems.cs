// Stand-in for Unity's event system (UnityEngine.EventSystems): the selected object and the select/deselect events sent to EventTriggers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnUpdateSelected(BaseEventData eventData) { }
        public virtual void OnSubmit(BaseEventData eventData) { }
        public virtual void OnMove(AxisEventData eventData) { }
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public float inputActionsPerSecond = 10f;
        public float repeatDelay = 0.5f;
    }

    public class EventSystem : MonoBehaviour
    {
        GameObject m_CurrentSelected;

        public static EventSystem current { get; set; }

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }

        // The old selection's EventTriggers get OnDeselect, the new one's OnSelect.
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == m_CurrentSelected) return;
            BaseEventData data = new BaseEventData(this);
            foreach (EventTrigger t in Triggers(m_CurrentSelected)) t.OnDeselect(data);
            m_CurrentSelected = selected;
            foreach (EventTrigger t in Triggers(selected)) t.OnSelect(data);
        }

        static EventTrigger[] Triggers(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return new EventTrigger[0];
            // Only EventTrigger components get OnSelect and OnDeselect here, while in Unity any
            // enabled component with ISelectHandler or IDeselectHandler gets them, Selectable
            // among them.
            return System.Array.FindAll(go.GetComponents<EventTrigger>(), t => t.enabled);
        }
    }
}
