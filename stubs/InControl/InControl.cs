// Stand-in for the InControl gamepad package: one active device whose controls the host can set.
// With nothing set the pad is idle. Not the package's code: written from how the game calls it.
namespace InControl
{
    public class InputControl
    {
        float value, lastValue;
        public float LowerDeadZone;
        /// <summary>Host-side: sets the control's value from the next frame on (1 pressed, 0 released).</summary>
        public void Set(float v) => pending = v;
        float pending;
        internal void Update() { lastValue = value; value = pending; }
        internal bool Changed => value != lastValue;
        public float Value => System.Math.Abs(value) > LowerDeadZone ? value : 0f;
        public bool IsPressed => Value != 0f;
        public bool WasPressed => IsPressed && System.Math.Abs(lastValue) <= LowerDeadZone;
        public bool WasReleased => !IsPressed && System.Math.Abs(lastValue) > LowerDeadZone;
        public static implicit operator bool(InputControl c) => c.IsPressed;
        public static implicit operator float(InputControl c) => c.Value;
    }

    public class TwoAxisInputControl
    {
        readonly InputControl x, y;
        internal TwoAxisInputControl(InputControl x, InputControl y) { this.x = x; this.y = y; }
        public float X => x.Value;
        public float Y => y.Value;
    }

    public class InputDevice
    {
        public readonly InputControl Action1 = new InputControl(), Action2 = new InputControl(),
            Action3 = new InputControl(), Action4 = new InputControl(), Command = new InputControl(),
            LeftBumper = new InputControl(), RightBumper = new InputControl(),
            LeftTrigger = new InputControl(), RightTrigger = new InputControl(),
            LeftStickX = new InputControl(), LeftStickY = new InputControl(),
            RightStickX = new InputControl(), RightStickY = new InputControl(),
            LeftStickUp = new InputControl(), LeftStickDown = new InputControl(),
            RightStickLeft = new InputControl(), RightStickRight = new InputControl(),
            LeftStickButton = new InputControl(), RightStickButton = new InputControl(),
            DPadUp = new InputControl(), DPadDown = new InputControl(), DPadLeft = new InputControl(), DPadRight = new InputControl();
        public TwoAxisInputControl LeftStick => new TwoAxisInputControl(LeftStickX, LeftStickY);
        public TwoAxisInputControl RightStick => new TwoAxisInputControl(RightStickX, RightStickY);
        /// <summary>True in a frame in which any control changed.</summary>
        public bool IsActive { get; private set; }
        public bool CommandWasPressed => Command.WasPressed;
        public float LeftMotor, RightMotor;
        /// <summary>
        /// Only stores the two levels for the host to read, unlike InControl, which sends them to
        /// the pad's motors.
        /// </summary>
        public void Vibrate(float left, float right) { LeftMotor = left; RightMotor = right; }

        InputControl[] All => new[] { Action1, Action2, Action3, Action4, Command, LeftBumper, RightBumper, LeftTrigger,
            RightTrigger, LeftStickX, LeftStickY, RightStickX, RightStickY, LeftStickUp, LeftStickDown, RightStickLeft,
            RightStickRight, LeftStickButton, RightStickButton, DPadUp, DPadDown, DPadLeft, DPadRight };
        internal void Update()
        {
            IsActive = false;
            foreach (var c in All) { c.Update(); IsActive |= c.Changed; }
        }
    }

    public static class InputManager
    {
        public static InputDevice ActiveDevice { get; private set; } = new InputDevice();
        /// <summary>Host-side: a new idle pad.</summary>
        public static void Reset() => ActiveDevice = new InputDevice();
        /// <summary>Host-side: moves every control on by a frame.</summary>
        public static void Update() => ActiveDevice.Update();
    }
}
