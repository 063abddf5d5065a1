/*
 * Forwards the UI event system's select, update-selected, deselect, submit and move events on a
 * GameObject to delegate fields on that object, so menus can hook buttons from code. Get finds or
 * adds the component, and each override runs the base EventTrigger handling before calling its
 * delegate with the GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : EventTrigger
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onSelect;
    public VoidDelegate onSubmit;
    public VoidDelegate onUpdateSelect;
    public VoidDelegate onDeselect;
    public VoidDelegate onMove;

    /// <summary>
    /// Reuses an existing component, so repeated calls on one object return the same listener.
    /// Assigning a delegate with = replaces any earlier handler rather than adding to it.
    /// </summary>
    static public EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (!listener)
        {
            listener = go.AddComponent<EventTriggerListener>();
        }
        return listener;
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (onSelect != null)
        {
            onSelect(gameObject);
        }
    }
    public override void OnUpdateSelected(BaseEventData eventData)
    {
        base.OnUpdateSelected(eventData);
        if (onUpdateSelect != null)
        {
            onUpdateSelect(gameObject);
        }
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null)
        {
            onDeselect(gameObject);
        }
    }
    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if (onSubmit != null)
        {
            onSubmit(gameObject);
        }
    }
    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        if(onMove != null)
        {
            onMove(gameObject);
        }
    }
}
