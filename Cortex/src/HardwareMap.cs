/*
 * Plain data classes hold the bindings of one function to keyboard keys, mouse buttons, gamepad
 * buttons, D-pad directions, triggers and sticks. Each input carries its current and previous
 * value with a single-press flag. The bUses flags and each ButtonMap's bUsed mark which parts are
 * bound; none of these classes holds logic.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace Cortex
{
    public class ControlKey
    {
        /// <summary>
        /// A key from XNA's Keys enum.
        /// </summary>
        public Keys nKey;
        public bool bPressed = false;
        /// <summary>
        /// The state from the previous frame, kept next to bPressed so that a change between the
        /// two can be seen.
        /// </summary>
        public bool bPrevPressed = false;
        public bool bSinglePress = false;
    }

    /// <summary>
    /// One mouse button, pad button or D-pad direction.
    /// </summary>
    public class ButtonMap
    {
        /// <summary>
        /// Marks whether this button is bound at all; an unbound button's other flags carry no
        /// meaning.
        /// </summary>
        public bool bUsed = false;
        public bool bSinglePress = false;
        public bool bPressed = false;
        public bool bPrevPressed = false;
    }

    public class MouseMap
    {
        public ButtonMap LMouseButton = new ButtonMap();
        public ButtonMap MMouseButton = new ButtonMap();
        public ButtonMap RMouseButton = new ButtonMap();
        public ButtonMap X1MouseButton = new ButtonMap();
        public ButtonMap X2MouseButton = new ButtonMap();
        /// <summary>
        /// A flag only; no wheel value or previous wheel value is stored.
        /// </summary>
        public bool bMouseWheel = false;
    }

    public class GamePadButtonMap
    {
        public ButtonMap A = new ButtonMap();
        public ButtonMap B = new ButtonMap();
        public ButtonMap X = new ButtonMap();
        public ButtonMap Y = new ButtonMap();
        public ButtonMap Back = new ButtonMap();
        public ButtonMap BigButton = new ButtonMap();
        public ButtonMap Start = new ButtonMap();
        public ButtonMap LShoulder = new ButtonMap();
        public ButtonMap RShoulder = new ButtonMap();
        public ButtonMap LStick = new ButtonMap();
        public ButtonMap RStick = new ButtonMap();
    }

    public class DirPadMap
    {
        public ButtonMap UpButton = new ButtonMap();
        public ButtonMap DownButton = new ButtonMap();
        public ButtonMap LeftButton = new ButtonMap();
        public ButtonMap RightButton = new ButtonMap();
    }

    /// <summary>
    /// A trigger counts as pressed at or above fThreshold.
    /// </summary>
    public class TriggerMap
    {
        public bool bSinglePress = false;
        /// <summary>
        /// By default a trigger counts once it is pulled halfway or more.
        /// </summary>
        public float fThreshold = 0.5f;
        public float Value = 0.0f;
        public float PrevValue = 0.0f;
    }

    /// <summary>
    /// A stick counts as pushed outside [-fThreshold, fThreshold] on either axis.
    /// </summary>
    public class StickMap
    {
        public bool bSinglePress = false;
        /// <summary>
        /// By default either axis must pass half travel from the center.
        /// </summary>
        public float fThreshold = 0.5f;
        public float X = 0.0f;
        public float Y = 0.0f;
        public float PrevX = 0.0f;
        public float PrevY = 0.0f;
    }

    public class GamePadMap
    {
        public GamePadButtonMap GPButtons = new GamePadButtonMap();
        public DirPadMap GPDirPad = new DirPadMap();
        /// <summary>
        /// Each trigger or stick map counts only when its own flag here is set.
        /// </summary>
        public bool bUsesXBoxLTrigger = false;
        public bool bUsesXBoxRTrigger = false;
        public bool bUsesXBoxLStick = false;
        public bool bUsesXBoxRStick = false;
        public TriggerMap GPLTrigger = new TriggerMap();
        public TriggerMap GPRTrigger = new TriggerMap();
        public StickMap GPLStick = new StickMap();
        public StickMap GPRStick = new StickMap();
    }

    /// <summary>
    /// The keys, mouse and pad inputs bound to one GameFunction.
    /// </summary>
    public class HardwareMap
    {
        public bool bUsesKeyboard = false;
        public bool bUsesMouse = false;
        public bool bUsesGamePad = false;
        public List<ControlKey> Keys = new List<ControlKey>();
        public MouseMap Mousey = new MouseMap();
        public GamePadMap Controller = new GamePadMap();
    }
}
