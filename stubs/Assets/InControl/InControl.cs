// Stand-in for InControl (asset store): one active device (a host may put another in its place), named "None" (no gamepad
// connected) and every control 0 unless a host sets them.
namespace InControl
{
    public class InputControl
    {
        /// <summary>
        /// In this stub Value has a public setter so a host can drive it. In InControl the value is
        /// read-only and comes from the device's update.
        /// </summary>
        public float Value { get; set; }

        public static implicit operator bool(InputControl control) { return control.Value != 0f; }
        public static implicit operator float(InputControl control) { return control.Value; }

        public override string ToString() { return Value.ToString(); }
    }

    public class TwoAxisInputControl
    {
        private readonly InputControl[] _parts;

        public TwoAxisInputControl(params InputControl[] parts) { _parts = parts; }

        public static implicit operator bool(TwoAxisInputControl control)
        {
            foreach (InputControl part in control._parts)
                if (part)
                    return true;
            return false;
        }
    }

    public class InputDevice
    {
        public string Name { get; set; } = "None";

        public InputControl Action1 { get; } = new InputControl();
        public InputControl Action2 { get; } = new InputControl();
        public InputControl Action3 { get; } = new InputControl();
        public InputControl Action4 { get; } = new InputControl();
        public InputControl LeftBumper { get; } = new InputControl();
        public InputControl RightBumper { get; } = new InputControl();
        public InputControl LeftTrigger { get; } = new InputControl();
        public InputControl RightTrigger { get; } = new InputControl();
        public InputControl DPadUp { get; } = new InputControl();
        public InputControl DPadDown { get; } = new InputControl();
        public InputControl DPadLeft { get; } = new InputControl();
        public InputControl DPadRight { get; } = new InputControl();
        public InputControl LeftStickX { get; } = new InputControl();
        public InputControl LeftStickY { get; } = new InputControl();
        public TwoAxisInputControl LeftStick { get; }
        public TwoAxisInputControl DPad { get; }

        public InputDevice()
        {
            LeftStick = new TwoAxisInputControl(LeftStickX, LeftStickY);
            DPad = new TwoAxisInputControl(DPadUp, DPadDown, DPadLeft, DPadRight);
        }
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; set; } = new InputDevice();
    }
}
