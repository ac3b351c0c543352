// Stand-in for the InControl input library: plain pads whose buttons and left stick the example
// sets from typed lines. A press is seen on the next frame only; the stick keeps its value.
using UnityEngine;

namespace InControl
{
    public class InputDevice
    {
        public InputControl Action1 { get; }
        public InputControl Action2 { get; }
        public InputControl Action3 { get; }
        public InputControl Action4 { get; }
        public TwoAxisInputControl LeftStick { get; }

        public InputDevice()
        {
            Action1 = new InputControl(this);
            Action2 = new InputControl(this);
            Action3 = new InputControl(this);
            Action4 = new InputControl(this);
            LeftStick = new TwoAxisInputControl(this);
        }
    }

    public class InputControl
    {
        readonly InputDevice device;
        int pressedFrame = -1;

        internal InputControl(InputDevice device) => this.device = device;

        public bool WasPressed => pressedFrame == Time.frameCount;

        /// <summary>Pressed on the frame that runs next.</summary>
        public void Press()
        {
            pressedFrame = Time.frameCount + 1;
            InputManager.ActiveDevice = device;
        }
    }

    public class TwoAxisInputControl
    {
        readonly InputDevice device;

        internal TwoAxisInputControl(InputDevice device) => this.device = device;

        public Vector2 Value { get; private set; }

        public void Set(float x, float y)
        {
            Value = new Vector2(x, y);
            InputManager.ActiveDevice = device;
        }
    }

    public static class InputManager
    {
        /// <summary>The device that had input last; before any, one whose controls never fire.</summary>
        public static InputDevice ActiveDevice { get; internal set; } = new InputDevice();
    }
}
