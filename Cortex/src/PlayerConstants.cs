/*
 * Input enumerations and structs: pad buttons numbered 0 to 18, five mouse buttons, and virtual
 * joystick and mouse states holding current and earlier readings.
 */
namespace Cortex
{
    public enum XBoxButtons
    {
        Button_A,//0
        Button_B,//1
        Button_X,
        Button_Y,
        Button_Back,
        Button_BigButton,
        Button_Start,
        Button_LShoulder,
        Button_RShoulder,
        Button_LStick,//9
        Button_RStick,//10
        DPad_Up,
        DPad_Down,
        DPad_Left,
        DPad_Right,
        /// <summary>
        /// Triggers and sticks share this enum with the buttons, taking values 15 to 18.
        /// </summary>
        Trigger_Left,
        Trigger_Right,
        Stick_Left,
        Stick_Right//18
    }

    public enum MouseButtons
    {
        Button_Left,
        Button_Right,
        Button_Middle,
        Button_X1,
        Button_X2
    }

    public struct VirtualJoystick
    {
        public float X;
        public float Y;
        /// <summary>
        /// Keeping the earlier X and Y beside the current ones allows the movement between two
        /// readings to be taken as their difference.
        /// </summary>
        public float PrevX;
        public float PrevY;
    }

    public struct VirtualMickey
    {
        public bool bUsesMouseCursor;
        /// <summary>
        /// nPreWheel holds the earlier wheel reading, so nWheel minus nPreWheel gives the scroll
        /// since then.
        /// </summary>
        public int nPreWheel;
        public int nWheel;
        public int X;
        public int Y;
        public int nXOffset;
        public float fScale;
    }
}
