/*
 * Drives pad navigation of the pause menu one widget at a time. Only the instance whose isSelected
 * is true handles input. On a Slider, it steps the value by 0.1, first after a delay and then at
 * the repeat rate taken from the StandaloneInputModule. On a Button or Toggle, Action2 clicks or
 * flips it. D-pad or left-stick directions move selection to the Selectable neighbour and hand
 * isSelected to that neighbour's PauseMenuNavigation. The static buttonReset flag, shared by every
 * instance, makes each press act once: a move, a slider press or a submit consumes it, and Update
 * restores it only when no d-pad, stick or Action2 input is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using InControl;

public class PauseMenuNavigation : MonoBehaviour
{
    InputDevice input = InputManager.ActiveDevice;
    Selectable current;
    public bool isSelected;
    static public bool buttonReset = false;
    Toggle toggle;

    float repeatDelay;
    float inputActionDeltaTime;
    StandaloneInputModule standaloneInputModule;
    float timer;
    int times;
    EventTrigger eventTrigger;
    private void Awake()
    {
        current = gameObject.GetComponent<Selectable>();
        toggle = gameObject.GetComponent<Toggle>();
        standaloneInputModule = FindObjectOfType<StandaloneInputModule>();
        // These are read once; a StandaloneInputModule must exist in the scene. For example,
        // inputActionsPerSecond of 10 gives 0.1 s between repeats.
        repeatDelay = standaloneInputModule.repeatDelay;
        inputActionDeltaTime = 1f / standaloneInputModule.inputActionsPerSecond;
        eventTrigger = gameObject.GetComponent<EventTrigger>();
    }

    void Start()
    {

    }

    void Update()
    {
        input = InputManager.ActiveDevice;
        if (!(isSelected))
            return;

        // If the Selectable was not found in Awake, it is fetched again and this frame is skipped.
        if (!current)
        {
            current = gameObject.GetComponent<Selectable>();
            return;
        }

        StartChangeVolume();
        CheckSubmit();
        CheckPad();

        if (!input.DPad && !input.LeftStick && !input.Action2)
            buttonReset = true;
    }

    private void FixedUpdate()
    {

    }

    private void StartChangeVolume()
    {
        // This is an exact type check, so a subclass of Slider is not handled here.
        if (current.GetType() != typeof(Slider))
            return;

        // ChangeVolume runs before the fresh-press check below. On the first frame of a press,
        // buttonReset is still true and ChangeVolume returns at once. The check then consumes the
        // flag and zeroes the counters, and the first step happens on the next frame.
        ChangeVolume((Slider)current);


        if (input.DPadLeft || input.LeftStickX < -0.5)
        {
            // Consuming buttonReset here also makes CheckPad's left and right branches return
            // later this frame and while the direction is held, so left and right adjust a slider
            // instead of moving the selection.
            if (!buttonReset)
                return;
            buttonReset = false;

            timer = 0f;
            times = 0;
        }
        if (input.DPadRight || input.LeftStickX > 0.5)
        {
            if (!buttonReset)
                return;
            buttonReset = false;
            timer = 0f;
            times = 0;
        }
    }

    private void ChangeVolume(Slider volume)
    {
        if (buttonReset)
            return;

        if (times == 0)
        {
            if (input.DPadLeft || input.LeftStickX < -0.5)
            {
                volume.value -= 0.1f;

            }
            if (input.DPadRight || input.LeftStickX > 0.5)
            {
                volume.value += 0.1f;
            }

            eventTrigger.OnMove(null);

            times++;
        }
        else if (timer >= repeatDelay && (timer - repeatDelay) / inputActionDeltaTime >= times - 1)
        {

            if (input.DPadLeft || input.LeftStickX < -0.5)
            {
                volume.value -= 0.1f;
            }
            if (input.DPadRight || input.LeftStickX > 0.5)
            {
                volume.value += 0.1f;
            }

            eventTrigger.OnMove(null);

            times++;
        }

        // Unscaled time is used because the pause menu sets timeScale to 0.
        timer += Time.unscaledDeltaTime;
    }

    private void CheckSubmit()
    {
        if (input.Action2)
        {
            if (!buttonReset)
                return;
            buttonReset = false;

            // Exact type matches are used here as well. A Toggle is flipped through the reference
            // cached in Awake.
            if (current.GetType() == typeof(Button))
            {
                ((Button)current).onClick.Invoke();
            }
            else if (current.GetType() == typeof(Toggle))
            {
                bool ison = toggle.isOn;
                if (!ison)
                {
                    toggle.isOn = true;
                }
                else if (ison)
                {
                    toggle.isOn = false;
                }
            }
        }
    }

    private void CheckPad()
    {
        // Directions are checked left, right, up, then down. Once one of them consumes
        // buttonReset, the rest return, so a diagonal moves the selection only one way per press.
        if (input.DPadLeft || input.LeftStickX < -0.5)
        {
            if (!buttonReset)
                return;
            buttonReset = false;

            Selectable temp = current.FindSelectableOnLeft();

            // With no neighbour, the press is still consumed and the selection stays put.
            if (!temp)
                return;

            temp.Select();
            // Selection is handed over so that the neighbour handles input from now on, and this
            // instance stops.
            temp.gameObject.GetComponent<PauseMenuNavigation>().isSelected = true;
            this.isSelected = false;
        }

        if (input.DPadRight || input.LeftStickX > 0.5)
        {
            if (!buttonReset)
                return;
            buttonReset = false;

            Selectable temp = current.FindSelectableOnRight();

            if (!temp)
                return;

            temp.Select();
            temp.gameObject.GetComponent<PauseMenuNavigation>().isSelected = true;
            this.isSelected = false;
        }

        if (input.DPadUp || input.LeftStickY > 0.5)
        {
            if (!buttonReset)
                return;
            buttonReset = false;

            Selectable temp = current.FindSelectableOnUp();

            if (!temp)
                return;

            temp.Select();
            temp.gameObject.GetComponent<PauseMenuNavigation>().isSelected = true;
            this.isSelected = false;
        }

        if (input.DPadDown || input.LeftStickY < -0.5)
        {
            if (!buttonReset)
                return;
            buttonReset = false;

            Selectable temp = current.FindSelectableOnDown();

            if (!temp)
                return;

            temp.Select();
            temp.gameObject.GetComponent<PauseMenuNavigation>().isSelected = true;
            this.isSelected = false;
        }
    }

}
