/*
 * Binds named game actions to keyboard keys, mouse buttons and wheel, and gamepad buttons,
 * triggers and thumbsticks, then decides on each poll whether an action fires. The Map methods
 * record in a per-function HardwareMap which inputs are used and whether each fires once per press
 * or while held. CheckForActivation then polls each source whose flag is set and ORs the three
 * results. Keys are ORed with each other, mouse buttons fire on release, and gamepad inputs must
 * all be satisfied together. Mouse position, wheel and stick positions are also written to shared
 * CortexGlobals fields.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Cortex
{
    /// <summary>
    /// One game action with its input bindings; the owner configures it with the Map methods and
    /// then calls CheckForActivation on each poll, because the edge detection compares each input
    /// with its state from the previous call.
    /// </summary>
    public class GameFunction
    {
        /// <summary>
        /// Holds every binding and the per-input previous/current flags for this function alone;
        /// its bUsesKeyboard, bUsesMouse and bUsesGamePad flags decide which sources
        /// CheckForActivation polls.
        /// </summary>
        public HardwareMap Mapping=new HardwareMap();
        public bool bRemappable;
        /// <summary>
        /// When false, CheckForActivation returns false without polling anything, so no
        /// pressed/previous flags advance. On re-enabling, the first poll compares against whatever
        /// state was stored before.
        /// </summary>
        public bool bAvailable;
        public bool bMenuCommand;
        public string sFunction;

        /// <summary>
        /// Parameter order is name, available, remappable, menu-only, which differs from the field
        /// order above. Bindings are added afterwards through the Map methods.
        /// </summary>
        public GameFunction(string sFunctionName, bool bAvailableNow, bool bCanBeRemapped, bool bMenuOnly)
        {
            sFunction = sFunctionName;
            bRemappable=bCanBeRemapped;
            bAvailable=bAvailableNow;
            bMenuCommand=bMenuOnly;
        }
        /// <summary>
        /// Appends a key to the keyboard bindings; any one of the mapped keys can fire the
        /// function. bSinglePress true means it fires only on the poll where the key goes down,
        /// false means on every poll while held.
        /// </summary>
        public void MapToKey(Keys nKeyCode, bool bSinglePress)
        {
            Mapping.bUsesKeyboard=true;
            
            // The new entry starts released, so a key already held when it is mapped is seen as a
            // fresh press on the first poll: bPrevPressed becomes false, bPressed true, and a
            // single-press key fires.
            ControlKey newKey=new ControlKey();
            newKey.nKey=nKeyCode;
            newKey.bPressed=false;
            newKey.bPrevPressed=false;
            newKey.bSinglePress=bSinglePress;
            // No duplicate check: mapping the same key twice adds two entries, each tracking its
            // own state and both polled.
            Mapping.Keys.Add(newKey);
        }
        public void UnMapFromKey(Keys nKeyCode)
        {
        }
        /// <summary>
        /// Removes every key and clears the keyboard flag so CheckForActivation skips the keyboard;
        /// mouse and gamepad bindings are left as they are.
        /// </summary>
        public void UnMapKeyboard()
        {
            Mapping.Keys.Clear();
            Mapping.bUsesKeyboard=false;
        }
        /// <summary>
        /// Returns true if any mapped key qualifies this poll: a held key always qualifies, a
        /// single-press key only on the poll where it changes from up to down.
        /// </summary>
        private bool CheckKeyboard()
        {

            // One snapshot serves all keys, so every binding is judged at the same moment.
            KeyboardState Fingers = Keyboard.GetState();
            bool bResult = false;
            // The loop never breaks early, so every key's flags are advanced even after one has
            // already set the result; stopping early would leave later keys with stale previous
            // states.
            for (int i = 0; i < Mapping.Keys.Count; i++)
            {
                if (Fingers.IsKeyDown(Mapping.Keys[i].nKey))
                {
                    // bPrevPressed must take the old bPressed before bPressed is overwritten;
                    // swapping these two lines would make bPrevPressed always equal the current
                    // state and single-press keys would never fire.
                    Mapping.Keys[i].bPrevPressed = Mapping.Keys[i].bPressed;
                    Mapping.Keys[i].bPressed = true;
                    // Example: a single-press key held for three polls gives prev/current
                    // false/true, true/true, true/true, so it fires only on the first of them.
                    if (Mapping.Keys[i].bSinglePress && !Mapping.Keys[i].bPrevPressed)
                    {
                        bResult=true;
                    }
                    else if(!Mapping.Keys[i].bSinglePress)
                    {
                        bResult = true;
                    }
                }
                else
                {
                    // Releases are recorded too, so the next time the key goes down it again
                    // counts as a new press.
                    Mapping.Keys[i].bPrevPressed = Mapping.Keys[i].bPressed;
                    Mapping.Keys[i].bPressed = false;
                }
            }
            return bResult;
        }
        /// <summary>
        /// Marks one mouse button as used and stores its single-press setting. bUsesMouse is set
        /// before the switch, so a value matching no case still turns on mouse polling without
        /// enabling any button.
        /// </summary>
        public void MapMouseButton(MouseButtons button, bool bSinglePess)
        {
            Mapping.bUsesMouse=true;
            switch(button)
            {
                case MouseButtons.Button_Left:
                    Mapping.Mousey.LMouseButton.bUsed=true;
                    Mapping.Mousey.LMouseButton.bSinglePress=bSinglePess;
                    break;
                case MouseButtons.Button_Middle:
                    Mapping.Mousey.MMouseButton.bUsed = true;
                    Mapping.Mousey.MMouseButton.bSinglePress = bSinglePess;
                    break;
                case MouseButtons.Button_Right:
                     Mapping.Mousey.RMouseButton.bUsed = true;
                     Mapping.Mousey.RMouseButton.bSinglePress = bSinglePess;
                    break;
                case MouseButtons.Button_X1:
                   Mapping.Mousey.X1MouseButton.bUsed = true;
                   Mapping.Mousey.X1MouseButton.bSinglePress = bSinglePess;
                    break;
                case MouseButtons.Button_X2:
                    Mapping.Mousey.X2MouseButton.bUsed = true;
                    Mapping.Mousey.X2MouseButton.bSinglePress = bSinglePess;
                    break;
            }           
        }
        /// <summary>
        /// Turns on wheel polling and stores a fresh mouse snapshot in the shared
        /// CortexGlobals.Mickey. The wheel baseline that CheckMouse compares against is
        /// gameMickey.nWheel, which this method does not set.
        /// </summary>
        public void MapMouseWheel()
        {
            Mapping.bUsesMouse = true;
            Mapping.Mousey.bMouseWheel = true;
            CortexGlobals.Mickey = Microsoft.Xna.Framework.Input.Mouse.GetState();          
        }
        /// <summary>
        /// Polls the mouse once. It updates the shared game-space cursor position on every call,
        /// even when no button is mapped. It then returns true if any used button was released
        /// since the last call or if the wheel value changed.
        /// </summary>
        public bool CheckMouse()
        {
            bool bResult = false;
             // The raw snapshot goes into a shared global, so other code reading
             // CortexGlobals.Mickey sees the state from the most recent check of any function.
             CortexGlobals.Mickey = Microsoft.Xna.Framework.Input.Mouse.GetState();
             // Converts screen pixels to game coordinates: only X has the horizontal offset
             // removed, then both axes are divided by the scale. Example: raw (500, 300), nXOffset
             // 100, fScale 2 gives game (200, 150).
             CortexGlobals.gameMickey.X = (int)(((CortexGlobals.Mickey.X - CortexGlobals.gameMickey.nXOffset) / CortexGlobals.gameMickey.fScale));
             CortexGlobals.gameMickey.Y = (int)(CortexGlobals.Mickey.Y / CortexGlobals.gameMickey.fScale);
          if (Mapping.Mousey.LMouseButton.bUsed == true)
          {
             // Previous state is captured before the new reading, the same order the keyboard
             // check depends on.
             Mapping.Mousey.LMouseButton.bPrevPressed = Mapping.Mousey.LMouseButton.bPressed;
             if (CortexGlobals.Mickey.LeftButton == ButtonState.Pressed)
             {
                 Mapping.Mousey.LMouseButton.bPressed = true;
             }
             else
             {
                 Mapping.Mousey.LMouseButton.bPressed = false;
             }
             // Buttons fire on the release edge: pressed on poll N and up on poll N+1 gives true
             // only at N+1, so holding a button never fires until it is let go.
             if (Mapping.Mousey.LMouseButton.bPrevPressed && !Mapping.Mousey.LMouseButton.bPressed)
             {
                 bResult = true;
             }
          }
          // Middle, right and both extra buttons repeat the left-button logic against their own
          // ButtonState fields; their results are ORed into bResult.
          if (Mapping.Mousey.MMouseButton.bUsed == true)
          {
             Mapping.Mousey.MMouseButton.bPrevPressed = Mapping.Mousey.MMouseButton.bPressed;
             if (CortexGlobals.Mickey.MiddleButton == ButtonState.Pressed)
             {
                 Mapping.Mousey.MMouseButton.bPressed = true;
             }
             else
             {
                 Mapping.Mousey.MMouseButton.bPressed = false;
             }

             if (Mapping.Mousey.MMouseButton.bPrevPressed && !Mapping.Mousey.MMouseButton.bPressed)
             {
                 bResult = true;
             }
          }
          if (Mapping.Mousey.RMouseButton.bUsed == true)
          {
             Mapping.Mousey.RMouseButton.bPrevPressed = Mapping.Mousey.RMouseButton.bPressed;
             if (CortexGlobals.Mickey.RightButton == ButtonState.Pressed)
             {
                 Mapping.Mousey.RMouseButton.bPressed = true;
             }
             else
             {
                 Mapping.Mousey.RMouseButton.bPressed = false;
             }
             if (Mapping.Mousey.RMouseButton.bPrevPressed && !Mapping.Mousey.RMouseButton.bPressed)
             {
                 bResult = true;
             }
          }
          if (Mapping.Mousey.X1MouseButton.bUsed == true)
          {
             Mapping.Mousey.X1MouseButton.bPrevPressed = Mapping.Mousey.X1MouseButton.bPressed;
             if (CortexGlobals.Mickey.XButton1 == ButtonState.Pressed)
             {
                 Mapping.Mousey.X1MouseButton.bPressed = true;
             }
             else
             {
                 Mapping.Mousey.X1MouseButton.bPressed = false;
             }
             if (Mapping.Mousey.X1MouseButton.bPrevPressed && !Mapping.Mousey.X1MouseButton.bPressed)
             {
                 bResult = true;
             }
          }
          if (Mapping.Mousey.X2MouseButton.bUsed == true)
          {
             Mapping.Mousey.X2MouseButton.bPrevPressed = Mapping.Mousey.X2MouseButton.bPressed;
             if (CortexGlobals.Mickey.XButton2 == ButtonState.Pressed)
             {
                 Mapping.Mousey.X2MouseButton.bPressed = true;
             }
             else
             {
                 Mapping.Mousey.X2MouseButton.bPressed = false;
             }
             if (Mapping.Mousey.X2MouseButton.bPrevPressed && !Mapping.Mousey.X2MouseButton.bPressed)
             {
                 bResult = true;
             }
          }
          // ScrollWheelValue is cumulative, so any change in either direction since the stored
          // value counts as activation. Example: nWheel 240, new reading 120 gives a difference
          // and returns true.
          if (Mapping.Mousey.bMouseWheel == true)
          {
             // nPreWheel and nWheel live in the shared gameMickey. When several functions map the
             // wheel, the first one checked after a scroll moves the baseline, and later ones in
             // the same poll see no difference.
             CortexGlobals.gameMickey.nPreWheel = CortexGlobals.gameMickey.nWheel;
             CortexGlobals.gameMickey.nWheel = CortexGlobals.Mickey.ScrollWheelValue;
             if (CortexGlobals.gameMickey.nWheel != CortexGlobals.gameMickey.nPreWheel)
             {
                 bResult = true;
             }
          }
          return bResult;
        }
        /// <summary>
        /// Marks one gamepad input as used and records whether it fires once per press. Every input
        /// mapped this way must be satisfied at the same time for CheckGamePad to return true, so
        /// mapping two buttons forms a chord.
        /// </summary>
        public void MapXBoxButton(XBoxButtons button, bool bSinglePress)
        {
            Mapping.bUsesGamePad=true;
            switch(button)
            {
                case XBoxButtons.Button_A:
                    Mapping.Controller.GPButtons.A.bUsed=true;
                    Mapping.Controller.GPButtons.A.bSinglePress=bSinglePress;
                    break;
                case XBoxButtons.Button_B:
                    Mapping.Controller.GPButtons.B.bUsed = true;
                    Mapping.Controller.GPButtons.B.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_X:
                    Mapping.Controller.GPButtons.X.bUsed = true;
                    Mapping.Controller.GPButtons.X.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_Y:
                    Mapping.Controller.GPButtons.Y.bUsed = true;
                    Mapping.Controller.GPButtons.Y.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_Back:
                    Mapping.Controller.GPButtons.Back.bUsed = true;
                    Mapping.Controller.GPButtons.Back.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_BigButton:
                    Mapping.Controller.GPButtons.BigButton.bUsed = true;
                    Mapping.Controller.GPButtons.BigButton.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_Start:
                    Mapping.Controller.GPButtons.Start.bUsed = true;
                    Mapping.Controller.GPButtons.Start.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_LShoulder:
                    Mapping.Controller.GPButtons.LShoulder.bUsed = true;
                    Mapping.Controller.GPButtons.LShoulder.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_RShoulder:
                    Mapping.Controller.GPButtons.RShoulder.bUsed = true;
                    Mapping.Controller.GPButtons.RShoulder.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_LStick:
                    Mapping.Controller.GPButtons.LStick.bUsed = true;
                    Mapping.Controller.GPButtons.LStick.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Button_RStick:
                    Mapping.Controller.GPButtons.RStick.bUsed = true;
                    Mapping.Controller.GPButtons.RStick.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.DPad_Up:
                    Mapping.Controller.GPDirPad.UpButton.bUsed = true;
                    Mapping.Controller.GPDirPad.UpButton.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.DPad_Down:
                    Mapping.Controller.GPDirPad.DownButton.bUsed = true;
                    Mapping.Controller.GPDirPad.DownButton.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.DPad_Left:
                    Mapping.Controller.GPDirPad.LeftButton.bUsed = true;
                    Mapping.Controller.GPDirPad.LeftButton.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.DPad_Right:
                    Mapping.Controller.GPDirPad.RightButton.bUsed = true;
                    Mapping.Controller.GPDirPad.RightButton.bSinglePress = bSinglePress;
                    break;
                // Triggers and thumbsticks are switched on by Controller-level flags instead of a
                // bUsed field. CheckGamePad tests them after all buttons and D-pad directions.
                case XBoxButtons.Trigger_Left:
                    Mapping.Controller.bUsesXBoxLTrigger=true;
                    Mapping.Controller.GPLTrigger.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Trigger_Right:
                    Mapping.Controller.bUsesXBoxRTrigger = true;
                    Mapping.Controller.GPRTrigger.bSinglePress = bSinglePress;
                    break;
                case XBoxButtons.Stick_Left:
                     Mapping.Controller.bUsesXBoxLStick = true;
                     Mapping.Controller.GPLStick.bSinglePress = bSinglePress;
                     break;
                case XBoxButtons.Stick_Right:
                     Mapping.Controller.bUsesXBoxRStick = true;
                     Mapping.Controller.GPRStick.bSinglePress = bSinglePress;
                     break;
            }
        }
        /// <summary>
        /// Sets how far the right stick must move on either axis to count as deflected.
        /// LeftJoyStickTriggered and RightJoyStickTriggered compare each axis against plus and
        /// minus this value.
        /// </summary>
        public void ChangeXBoxRStickThreshold(float fThreshold)
        {
            Mapping.Controller.GPRStick.fThreshold=fThreshold;
        }
        public void ChangeXBoxLStickThreshold(float fThreshold)
        {
            Mapping.Controller.GPLStick.fThreshold=fThreshold;
        }
        /// <summary>
        /// Triggers count as pulled when their Value is at or above this threshold; the
        /// left-trigger setter below works the same way.
        /// </summary>
        public void ChangeXBoxRTriggerThreshold(float fThreshold)
        {
            Mapping.Controller.GPRTrigger.fThreshold=fThreshold;
        }
        public void ChangeXBoxLTriggerThreshold(float fThreshold)
        {
            Mapping.Controller.GPLTrigger.fThreshold=fThreshold;
        }
        /// <summary>
        /// Unlike the keyboard and mouse checks, this needs every used gamepad input to qualify and
        /// returns false at the first one that does not. Inputs after that one are not read on that
        /// poll, so their previous/current flags stay as they were. Their edge detection then
        /// compares against the last poll that reached them.
        /// </summary>
        private bool CheckGamePad()
        {
          if (Mapping.Controller.GPButtons.A.bUsed == true)
          {
             Mapping.Controller.GPButtons.A.bPrevPressed = Mapping.Controller.GPButtons.A.bPressed;
             // Each input fetches its own GamePad state for the controller selected by
             // CortexGlobals.nPlayerIndex.
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.A == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.A.bPressed = true;
                 // A single-press button that was already down on the previous poll makes the
                 // whole check fail. The function therefore fires only on the poll where the
                 // button goes down.
                 if (Mapping.Controller.GPButtons.A.bSinglePress && Mapping.Controller.GPButtons.A.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 // A released required button fails the chord at once, and the remaining inputs
                 // are skipped for this poll.
                 Mapping.Controller.GPButtons.A.bPressed = false;
                 return false;
             }
          }

          if (Mapping.Controller.GPButtons.B.bUsed == true)
          {
             Mapping.Controller.GPButtons.B.bPrevPressed = Mapping.Controller.GPButtons.B.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.B == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.B.bPressed = true;
                  if (Mapping.Controller.GPButtons.B.bSinglePress && Mapping.Controller.GPButtons.B.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.B.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.X.bUsed == true)
          {
             Mapping.Controller.GPButtons.X.bPrevPressed = Mapping.Controller.GPButtons.X.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.X == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.X.bPressed = true;
                  if (Mapping.Controller.GPButtons.X.bSinglePress && Mapping.Controller.GPButtons.X.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.X.bPressed = false;
                 return false;
             }
          }

          if (Mapping.Controller.GPButtons.Y.bUsed == true)
          {
             Mapping.Controller.GPButtons.Y.bPrevPressed = Mapping.Controller.GPButtons.Y.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.Y == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.Y.bPressed = true;
                  if (Mapping.Controller.GPButtons.Y.bSinglePress && Mapping.Controller.GPButtons.Y.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.Y.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.Back.bUsed == true)
          {
             Mapping.Controller.GPButtons.Back.bPrevPressed = Mapping.Controller.GPButtons.Back.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.Back == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.Back.bPressed = true;
                  if (Mapping.Controller.GPButtons.Back.bSinglePress && Mapping.Controller.GPButtons.Back.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.Back.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.BigButton.bUsed == true)
          {
             Mapping.Controller.GPButtons.BigButton.bPrevPressed = Mapping.Controller.GPButtons.BigButton.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.BigButton == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.BigButton.bPressed = true;
                  if (Mapping.Controller.GPButtons.BigButton.bSinglePress && Mapping.Controller.GPButtons.BigButton.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.BigButton.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.Start.bUsed == true)
          {
             Mapping.Controller.GPButtons.Start.bPrevPressed = Mapping.Controller.GPButtons.Start.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.Start == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.Start.bPressed = true;
                  if (Mapping.Controller.GPButtons.Start.bSinglePress && Mapping.Controller.GPButtons.Start.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.Start.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.LShoulder.bUsed == true)
          {
             Mapping.Controller.GPButtons.LShoulder.bPrevPressed = Mapping.Controller.GPButtons.LShoulder.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.LeftShoulder == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.LShoulder.bPressed = true;
                  if (Mapping.Controller.GPButtons.LShoulder.bSinglePress && Mapping.Controller.GPButtons.LShoulder.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.LShoulder.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.RShoulder.bUsed == true)
          {
             Mapping.Controller.GPButtons.RShoulder.bPrevPressed = Mapping.Controller.GPButtons.RShoulder.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.RightShoulder == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.RShoulder.bPressed = true;
                  if (Mapping.Controller.GPButtons.RShoulder.bSinglePress && Mapping.Controller.GPButtons.RShoulder.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.RShoulder.bPressed = false;
                 return false;
             }
          }
          if (Mapping.Controller.GPButtons.LStick.bUsed == true)
          {
             Mapping.Controller.GPButtons.LStick.bPrevPressed = Mapping.Controller.GPButtons.LStick.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.LeftStick == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.LStick.bPressed = true;
                  if (Mapping.Controller.GPButtons.LStick.bSinglePress && Mapping.Controller.GPButtons.LStick.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.LStick.bPressed = false;
                 return false;
             }
          }

          if (Mapping.Controller.GPButtons.RStick.bUsed == true)
          {
             Mapping.Controller.GPButtons.RStick.bPrevPressed = Mapping.Controller.GPButtons.RStick.bPressed;
             if (GamePad.GetState(CortexGlobals.nPlayerIndex).Buttons.RightStick == ButtonState.Pressed)
             {
                 Mapping.Controller.GPButtons.RStick.bPressed = true;
                  if (Mapping.Controller.GPButtons.RStick.bSinglePress && Mapping.Controller.GPButtons.RStick.bPrevPressed)
                 {
                     return false;
                 }
             }
             else
             {
                 Mapping.Controller.GPButtons.RStick.bPressed = false;
                 return false;
             }
          }
          // D-pad directions follow the same rule as the face buttons, checked in the order up,
          // left, right, down.
          if (Mapping.Controller.GPDirPad.UpButton.bUsed == true)
          {
                 Mapping.Controller.GPDirPad.UpButton.bPrevPressed = Mapping.Controller.GPDirPad.UpButton.bPressed;
                 if (GamePad.GetState(CortexGlobals.nPlayerIndex).DPad.Up == ButtonState.Pressed)
                 {
                     Mapping.Controller.GPDirPad.UpButton.bPressed=true;
                      if(Mapping.Controller.GPDirPad.UpButton.bSinglePress &&Mapping.Controller.GPDirPad.UpButton.bPrevPressed)
                     {
                         return false;
                     }
                }
                 else
                 {
                     Mapping.Controller.GPDirPad.UpButton.bPressed = false;
                     return false;
                 }
          }
          if (Mapping.Controller.GPDirPad.LeftButton.bUsed == true)
          {
                Mapping.Controller.GPDirPad.LeftButton.bPrevPressed = Mapping.Controller.GPDirPad.LeftButton.bPressed;
                if (GamePad.GetState(CortexGlobals.nPlayerIndex).DPad.Left == ButtonState.Pressed)
                {
                    Mapping.Controller.GPDirPad.LeftButton.bPressed = true;
                     if (Mapping.Controller.GPDirPad.LeftButton.bSinglePress && Mapping.Controller.GPDirPad.LeftButton.bPrevPressed)
                     {
                         return false;
                     }
                }
                else
                {
                    Mapping.Controller.GPDirPad.LeftButton.bPressed = false;
                    return false;
                }
          }
          if (Mapping.Controller.GPDirPad.RightButton.bUsed == true)
          {
                 Mapping.Controller.GPDirPad.RightButton.bPrevPressed = Mapping.Controller.GPDirPad.RightButton.bPressed;
                 if (GamePad.GetState(CortexGlobals.nPlayerIndex).DPad.Right == ButtonState.Pressed)
                 {
                     Mapping.Controller.GPDirPad.RightButton.bPressed = true;
                      if (Mapping.Controller.GPDirPad.RightButton.bSinglePress && Mapping.Controller.GPDirPad.RightButton.bPrevPressed)
                     {
                         return false;
                     }
                 }
                 else
                 {
                     Mapping.Controller.GPDirPad.RightButton.bPressed = false;
                     return false;
                 }
          }
 
          if (Mapping.Controller.GPDirPad.DownButton.bUsed == true)
          {
                  Mapping.Controller.GPDirPad.DownButton.bPrevPressed = Mapping.Controller.GPDirPad.DownButton.bPressed;
                  if (GamePad.GetState(CortexGlobals.nPlayerIndex).DPad.Down == ButtonState.Pressed)
                  {
                      Mapping.Controller.GPDirPad.DownButton.bPressed=true;
                      if(Mapping.Controller.GPDirPad.DownButton.bSinglePress && Mapping.Controller.GPDirPad.DownButton.bPrevPressed)
                      {
                          return false;
                      }
                  }
                  else
                  {
                      Mapping.Controller.GPDirPad.DownButton.bPressed = false;
                      return false;
                  }
         }
          // The value is shifted into PrevValue before the new reading for the single-press test.
          if (Mapping.Controller.bUsesXBoxLTrigger == true)
          {
                  Mapping.Controller.GPLTrigger.PrevValue = Mapping.Controller.GPLTrigger.Value;
                  Mapping.Controller.GPLTrigger.Value = GamePad.GetState(CortexGlobals.nPlayerIndex).Triggers.Left;
                  // Fails when the trigger is below the threshold, or when it is single-press and
                  // was already at or above it. Example: threshold 0.5 with readings 0.2, 0.7, 0.8
                  // passes only on the 0.7 poll; without single-press it passes on both 0.7 and
                  // 0.8.
                  if (Mapping.Controller.GPLTrigger.Value < Mapping.Controller.GPLTrigger.fThreshold || (Mapping.Controller.GPLTrigger.Value >= Mapping.Controller.GPLTrigger.fThreshold && Mapping.Controller.GPLTrigger.bSinglePress && Mapping.Controller.GPLTrigger.PrevValue >= Mapping.Controller.GPLTrigger.fThreshold))
                  {
                      return false;
                  }
          }
          if (Mapping.Controller.bUsesXBoxRTrigger == true)
          {
                  Mapping.Controller.GPRTrigger.PrevValue = Mapping.Controller.GPRTrigger.Value;
                  Mapping.Controller.GPRTrigger.Value = GamePad.GetState(CortexGlobals.nPlayerIndex).Triggers.Right;
                  if (Mapping.Controller.GPRTrigger.Value < Mapping.Controller.GPRTrigger.fThreshold || (Mapping.Controller.GPRTrigger.Value >= Mapping.Controller.GPRTrigger.fThreshold && Mapping.Controller.GPRTrigger.bSinglePress && Mapping.Controller.GPRTrigger.PrevValue >= Mapping.Controller.GPRTrigger.fThreshold))
                  {
                      return false;
                  }
          }
          if (Mapping.Controller.bUsesXBoxLStick == true)
          {
                  // Per-function copies are shifted first, then mirrored into the shared
                  // CortexGlobals.LeftJoystick that LeftJoyStickTriggered actually reads.
                  Mapping.Controller.GPLStick.PrevX = Mapping.Controller.GPLStick.X;
                  Mapping.Controller.GPLStick.PrevY = Mapping.Controller.GPLStick.Y;
                  Mapping.Controller.GPLStick.X = GamePad.GetState(CortexGlobals.nPlayerIndex).ThumbSticks.Left.X;
                  Mapping.Controller.GPLStick.Y = GamePad.GetState(CortexGlobals.nPlayerIndex).ThumbSticks.Left.Y;
                  // The global is shifted once for each function that maps this stick. When
                  // several do, a later function's PrevX and PrevY in the same poll equal the
                  // position just written by an earlier one, not the previous poll's position.
                  CortexGlobals.LeftJoystick.PrevX = CortexGlobals.LeftJoystick.X;
                  CortexGlobals.LeftJoystick.PrevY = CortexGlobals.LeftJoystick.Y;
                  CortexGlobals.LeftJoystick.X = Mapping.Controller.GPLStick.X;
                  CortexGlobals.LeftJoystick.Y = Mapping.Controller.GPLStick.Y;
                  if (LeftJoyStickTriggered() == false)
                  {
                      return false;
                  }
          }
          if (Mapping.Controller.bUsesXBoxRStick == true)
          {
                  Mapping.Controller.GPRStick.PrevX = Mapping.Controller.GPRStick.X;
                  Mapping.Controller.GPRStick.PrevY = Mapping.Controller.GPRStick.Y;
                  Mapping.Controller.GPRStick.X = GamePad.GetState(CortexGlobals.nPlayerIndex).ThumbSticks.Right.X;
                  Mapping.Controller.GPRStick.Y = GamePad.GetState(CortexGlobals.nPlayerIndex).ThumbSticks.Right.Y;
                  CortexGlobals.RightJoystick.PrevX = CortexGlobals.RightJoystick.X;
                  CortexGlobals.RightJoystick.PrevY = CortexGlobals.RightJoystick.Y;
                  CortexGlobals.RightJoystick.X = Mapping.Controller.GPRStick.X;
                  CortexGlobals.RightJoystick.Y = Mapping.Controller.GPRStick.Y;
                 if (RightJoyStickTriggered() == false)
                 {
                     return false;
                 }
          }

            // Reached only when every used gamepad input passed its test this poll.
            return true;
        }

        /// <summary>
        /// Main entry point, returning whether the action fires this poll. It polls each mapped
        /// source and returns true if any source reports activation. Returns false without polling
        /// when bAvailable is false.
        /// </summary>
        public bool CheckForActivation()
        {

            bool bResult = false;
            bool bGamepad = false;
            bool bMouse = false;
            bool bKeyboard = false;
            if (bAvailable == true)
            {

                // All three sources are polled separately, with no short-circuit between them, so
                // each one's stored flags advance on every call even when another source has
                // already fired.
                if (Mapping.bUsesKeyboard == true)
                {
                    bKeyboard = CheckKeyboard();
                }
                if (Mapping.bUsesMouse == true)
                {
                    bMouse = CheckMouse();
                }
                if (Mapping.bUsesGamePad == true)
                {
                    bGamepad = CheckGamePad();
                }
                if (bKeyboard == true || bMouse == true || bGamepad == true)
                {
                    bResult = true;
                }
       
            }
            return bResult;
        }

        /// <summary>
        /// Returns true when the shared left stick sits outside the dead zone on at least one axis.
        /// In single-press mode the stick must also have been inside the dead zone on the previous
        /// reading. Example: threshold 0.3, position (0.5, 0.0) gives true; with single-press and
        /// PrevX 0.4 it gives false.
        /// </summary>
        private bool LeftJoyStickTriggered()
        {
            if (Mapping.Controller.GPLStick.bSinglePress == true)
            {
                // A previous axis value exactly at the threshold counts as deflected here, while a
                // current value exactly at it counts as resting below. So 0.3 with threshold 0.3
                // blocks a single-press yet does not trigger on its own.
                if (CortexGlobals.LeftJoystick.PrevX >= Mapping.Controller.GPLStick.fThreshold || CortexGlobals.LeftJoystick.PrevX <= -Mapping.Controller.GPLStick.fThreshold || CortexGlobals.LeftJoystick.PrevY >= Mapping.Controller.GPLStick.fThreshold || CortexGlobals.LeftJoystick.PrevY <= -Mapping.Controller.GPLStick.fThreshold)
                {
                    return false;
                }
            }
            // Both axes must lie within the closed range from minus to plus threshold for the
            // stick to count as centred; a deflection on either axis alone is enough to trigger.
            if (CortexGlobals.LeftJoystick.X >= -Mapping.Controller.GPLStick.fThreshold && CortexGlobals.LeftJoystick.X <= Mapping.Controller.GPLStick.fThreshold)
            {
                if (CortexGlobals.LeftJoystick.Y >= -Mapping.Controller.GPLStick.fThreshold && CortexGlobals.LeftJoystick.Y <= Mapping.Controller.GPLStick.fThreshold)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Same test as LeftJoyStickTriggered, using CortexGlobals.RightJoystick and the
        /// right-stick threshold and single-press setting.
        /// </summary>
        private bool RightJoyStickTriggered()
        {
            if (Mapping.Controller.GPRStick.bSinglePress == true)
            {
                if (CortexGlobals.RightJoystick.PrevX >= Mapping.Controller.GPRStick.fThreshold || CortexGlobals.RightJoystick.PrevX <= -Mapping.Controller.GPRStick.fThreshold || CortexGlobals.RightJoystick.PrevY >= Mapping.Controller.GPRStick.fThreshold || CortexGlobals.RightJoystick.PrevY <= -Mapping.Controller.GPRStick.fThreshold)
                {
                    return false;
                }
            }
            if (CortexGlobals.RightJoystick.X >= -Mapping.Controller.GPRStick.fThreshold && CortexGlobals.RightJoystick.X <= Mapping.Controller.GPRStick.fThreshold)
            {
                if (CortexGlobals.RightJoystick.Y >= -Mapping.Controller.GPRStick.fThreshold && CortexGlobals.RightJoystick.Y <= Mapping.Controller.GPRStick.fThreshold)
                {
                    return false;
                }
            }
            return true;
        }

    }

    /// <summary>
    /// Container for a set of GameFunction objects together with a player index.
    /// </summary>
    public class FunctionList
    {
        public List<GameFunction> Functions =  new List<GameFunction>();
        /// <summary>
        /// Gamepad polling in GameFunction reads CortexGlobals.nPlayerIndex, so setting this field
        /// alone does not change which controller those checks read.
        /// </summary>
        public PlayerIndex nPlayerIndex;

        public FunctionList()
        {
        }
    }

}
