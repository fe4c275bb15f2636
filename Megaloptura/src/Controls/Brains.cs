/*
 * Registers the game's named input functions, each tied to keys and Xbox buttons, and turns each
 * fired name into an action that depends on shared flags in CortexGlobals, Menu and GameGuts.
 * DefaultControls must run first so that the names ActivateFunc switches on exist in
 * CortexGlobals, and both methods use the same string literals, so a name changed in one must
 * change in the other. Most actions either flip menu or game flags directly or send mail through
 * CortexPostOffice to other sprites, such as the tinter for menu feedback or the pusher for
 * firing. Some cases re-enter ActivateFunc with another name, so the thumbstick, space bar and
 * Nuke inputs reuse other handlers.
 */
using System;
using MenuSystem;
using Megaloptura;
using System.Xml.Serialization;
using Cortex;
using Microsoft.Xna.Framework.Graphics;

namespace Controls
{
    /// <summary>
    /// Holds no fields, so every decision below reads static state owned by Menu, GameGuts and
    /// CortexGlobals.
    /// </summary>
    public class Brains : CortexControls
    {
		/// <summary>
		/// Builds each GameFunction, maps its inputs and adds it to CortexGlobals. Button_A is
		/// mapped to both Execute Input and Button A; their handlers need opposite values of
		/// bMenuActive, so at most one of them acts for a given menu state.
		/// </summary>
		public override void DefaultControls()
		{
            GameFunction menuToggle = new GameFunction("Menu Toggle", true, false, false);
            menuToggle.MapToKey(Microsoft.Xna.Framework.Input.Keys.Escape, true);
            menuToggle.MapXBoxButton(XBoxButtons.Button_Back, true);
            CortexGlobals.AddFunction(menuToggle);

            GameFunction moveUpDown = new GameFunction("Move Up Input", true, false, false);
            moveUpDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.Up, true);
            moveUpDown.MapXBoxButton(XBoxButtons.DPad_Up, true);
            CortexGlobals.AddFunction(moveUpDown);

            GameFunction moveDownDown = new GameFunction("Move Down Input", true, false, false);
            moveDownDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.Down, true);
            moveDownDown.MapXBoxButton(XBoxButtons.DPad_Down, true);
            CortexGlobals.AddFunction(moveDownDown);

            GameFunction menuLeftDown = new GameFunction("Move Left Input", true, false, false);
            menuLeftDown.MapXBoxButton(XBoxButtons.DPad_Left, true);
            menuLeftDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.Left, true);
            CortexGlobals.AddFunction(menuLeftDown);

            GameFunction menuRightDown = new GameFunction("Move Right Input", true, false, false);
            menuRightDown.MapXBoxButton(XBoxButtons.DPad_Right, true);
            menuRightDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.Right, true);
            CortexGlobals.AddFunction(menuRightDown);

            // Only Stick_Left is mapped, yet the handler reads both stick axes from
            // CortexGlobals.LeftJoystick once this function fires.
            GameFunction thumbStick = new GameFunction("ThumbStick Input", true, false, false);
            thumbStick.MapXBoxButton(XBoxButtons.Stick_Left, true);
            CortexGlobals.AddFunction(thumbStick);

            GameFunction enterKeyDown = new GameFunction("Execute Input", true, false, false);
            enterKeyDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.Enter, true);
            enterKeyDown.MapXBoxButton(XBoxButtons.Button_A, true);
            CortexGlobals.AddFunction(enterKeyDown);

            GameFunction xboxStartButtonDown = new GameFunction("Start Game", true, false, false);
            xboxStartButtonDown.MapXBoxButton(XBoxButtons.Button_Start, true);
            CortexGlobals.AddFunction(xboxStartButtonDown);

            // Space has no pad mapping; its handler forwards to Right Trigger or Start Game
            // depending on game state.
            GameFunction spacebarDown = new GameFunction("SpaceBar Input", true, false, false);
            spacebarDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.Space, false);
            CortexGlobals.AddFunction(spacebarDown);

            GameFunction rightTrigger = new GameFunction("Right Trigger", true, false, false);
            rightTrigger.MapXBoxButton(XBoxButtons.Trigger_Right, false);
            CortexGlobals.AddFunction(rightTrigger);

            GameFunction buttonA = new GameFunction("Button A", true, false, false);
            buttonA.MapXBoxButton(XBoxButtons.Button_A, false);
            CortexGlobals.AddFunction(buttonA);

            // Both Control keys and pad B share one function, which starts the game on play index
            // 1 and asks for a nuke otherwise.
            GameFunction nukeKeyDown = new GameFunction("Nuke Input", true, false, false);
            nukeKeyDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.LeftControl, true);
            nukeKeyDown.MapToKey(Microsoft.Xna.Framework.Input.Keys.RightControl, true);
            nukeKeyDown.MapXBoxButton(XBoxButtons.Button_B, true);
            CortexGlobals.AddFunction(nukeKeyDown);
		}

        /// <summary>
        /// Dispatches a fired function name; a name with no case matches nothing and does nothing.
        /// A re-entrant call with another name runs that case in full, including its own menu
        /// checks.
        /// </summary>
        public override void ActivateFunc(String sFuncName)
        {
            switch (sFuncName)
            {
               // Ignored entirely while nPlayIndex is 0. With the menu closed it opens it; with
               // the menu open it closes the quit submenu if that is showing, resetting its choice
               // to No so it reopens on No, and closes the main menu only when the quit submenu
               // isn't open.
               case "Menu Toggle":
                    if (CortexGlobals.nPlayIndex == 0)
                        return;
                    if (!CortexGlobals.bMenuActive)
                    {
                        Menu.ActivateMenu();
                        CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "activated menu", null, 0, 0, 0.1f, 0f);
                    }
                    else
                    {
                        if (Menu.bQuitSubMenu)
                        {
                            Menu.DeActivateQuitMenu();
                            Menu.eQuitMenuSelected = QuitMenuSelection.No;
                        }
                        else
                            Menu.DeActivateMenu();

                        CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "activated menu", null, 0, 0, 0.1f, 0f);
                    }
                    break;
                case "Move Up Input":
                    // The selection is decremented before the range check, so a selection at value
                    // 0 becomes -1 and wraps round to Quit.
                    if (CortexGlobals.bMenuActive)
                    {
                        Menu.ResetThrobber();
                        Menu.eMenuSelected = Menu.eMenuSelected - 1;
                        // The selection still moves while the quit submenu is open; only the
                        // tinter feedback is skipped there.
                        if (!Menu.bQuitSubMenu)
                            CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "changed selection", null, 0, 0, 0.1f, 0f);

                        if (Menu.eMenuSelected < 0)
                            Menu.eMenuSelected = MenuSelection.Quit;
                    }
                    else if (GameGuts.bDemoIsOver)
                    {
                        // The end-of-demo screen has just two choices, so up and down both flip
                        // bBuyNow. Each flip highlights the new choice and tells the other to stop
                        // throbbing, so exactly one stays highlighted.
                        if (GameGuts.bBuyNow)
                        {
                            CortexPostOffice.SendMail("playagain", "Controls", 0, 0, "Play Again is selected");
                            CortexPostOffice.SendMail("buyonline", "Controls", 0, 0, "Stop Throbbing");
                            GameGuts.bBuyNow = false;
                        }
                        else
                        {
                            CortexPostOffice.SendMail("buyonline", "Controls", 0, 0, "Buy Now is selected");
                            CortexPostOffice.SendMail("playagain", "Controls", 0, 0, "Stop Throbbing");
                            GameGuts.bBuyNow = true;
                        }

                    }
                    break;
                case "Move Down Input":
                    if (CortexGlobals.bMenuActive)
                    {
                        Menu.ResetThrobber();
                        // Mirror of Move Up: increments, then wraps anything past Quit back to
                        // SoundFX.
                        Menu.eMenuSelected = Menu.eMenuSelected + 1;
                        if (!Menu.bQuitSubMenu)
                            CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "changed selection", null, 0, 0, 0.1f, 0f);

                        if (Menu.eMenuSelected > MenuSelection.Quit)
                            Menu.eMenuSelected = MenuSelection.SoundFX;
                    }
                    else if (GameGuts.bDemoIsOver)
                    {
                        // Same two-way flip as in Move Up, so either direction toggles the choice.
                        if (GameGuts.bBuyNow)
                        {
                            CortexPostOffice.SendMail("playagain", "Controls", 0, 0, "Play Again is selected");
                            CortexPostOffice.SendMail("buyonline", "Controls", 0, 0, "Stop Throbbing");
                            GameGuts.bBuyNow = false;
                        }
                        else
                        {
                            CortexPostOffice.SendMail("buyonline", "Controls", 0, 0, "Buy Now is selected");
                            CortexPostOffice.SendMail("playagain", "Controls", 0, 0, "Stop Throbbing");
                            GameGuts.bBuyNow = true;
                        }
                    }
                    break;
                // Each axis is tested on its own, so a diagonal push fires one horizontal and one
                // vertical move in the same call, and an axis at exactly 0.0 fires nothing.
                // Example: X = -0.5, Y = 0.3 runs Move Left Input, then Move Up Input.
                case "ThumbStick Input":
                    if (CortexGlobals.LeftJoystick.X < 0.0)
                    {
                        ActivateFunc("Move Left Input");
                    }
                    else if (CortexGlobals.LeftJoystick.X > 0.0)
                    {
                        ActivateFunc("Move Right Input");
                    }

                    if (CortexGlobals.LeftJoystick.Y < 0.0)
                    {
                        ActivateFunc("Move Down Input");
                    }
                    else if (CortexGlobals.LeftJoystick.Y > 0.0)
                    {
                        ActivateFunc("Move Up Input");
                    }
                    break;
                // In the quit submenu left and right both just swap Yes and No, so the direction
                // pressed doesn't matter. On the main menu only the SoundFX and Music rows
                // respond, mailing a decrement to the matching button instance plus a beep.
                // Outside the menu the pusher moves left unless GameGuts.bFoundScore2Change is
                // set.
                case "Move Left Input":
                    if (CortexGlobals.bMenuActive)
                    {
                        if (Menu.bQuitSubMenu)
                        {
                            if (Menu.eQuitMenuSelected == QuitMenuSelection.Yes)
                            {
                                Menu.eQuitMenuSelected = QuitMenuSelection.No;
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "changed selection", null, 0, 0, 0.1f, 0f);
                            }
                            else
                            {
                                Menu.eQuitMenuSelected = QuitMenuSelection.Yes;
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "changed selection", null, 0, 0, 0.1f, 0f);
                            }
                        }
                        else
                        {
                            if (Menu.eMenuSelected == MenuSelection.SoundFX)
                            {
                                CortexPostOffice.SendMail("dec_sound_btn_inst", "Controls", 0, 0, "decrement", null, 0, 0, 0.1f, 0f);
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "play beep", null, 0, 0, 0.1f, 0f);
                            }
                            else if (Menu.eMenuSelected == MenuSelection.Music)
                            {
                                CortexPostOffice.SendMail("dec_music_btn_inst", "Controls", 0, 0, "decrement", null, 0, 0, 0.1f, 0f);
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "play beep", null, 0, 0, 0.1f, 0f);
                            }
                        }
                    }
                    else if (!GameGuts.bFoundScore2Change)
                        GameGuts.ActivatePusherLeft();
                    break;
                // Same as Move Left, except that the volume rows get increment messages and
                // gameplay moves the pusher right.
                case "Move Right Input":
                    if (CortexGlobals.bMenuActive)
                    {
                        if (Menu.bQuitSubMenu)
                        {
                            if (Menu.eQuitMenuSelected == QuitMenuSelection.Yes)
                            {
                                Menu.eQuitMenuSelected = QuitMenuSelection.No;
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "changed selection", null, 0, 0, 0.1f, 0f);
                            }
                            else
                            {
                                Menu.eQuitMenuSelected = QuitMenuSelection.Yes;
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "changed selection", null, 0, 0, 0.1f, 0f);
                            }
                        }
                        else
                        {
                            if (Menu.eMenuSelected == MenuSelection.SoundFX)
                            {
                                CortexPostOffice.SendMail("inc_sound_btn_inst", "Controls", 0, 0, "increment", null, 0, 0, 0.1f, 0f);
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "play beep", null, 0, 0, 0.1f, 0f);
                            }
                            else if (Menu.eMenuSelected == MenuSelection.Music)
                            {
                                CortexPostOffice.SendMail("inc_music_btn_inst", "Controls", 0, 0, "increment", null, 0, 0, 0.1f, 0f);
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "play beep", null, 0, 0, 0.1f, 0f);
                            }
                        }
                    }
                    else if (!GameGuts.bFoundScore2Change)
                        GameGuts.ActivatePusherRight();
                    break;
                case "Start Game":
                    // Starts only from outside the menu and outside a game. bInTheGame is set
                    // before the load request is mailed, so repeated Start presses send it once.
                    if (!CortexGlobals.bMenuActive && !GameGuts.bInTheGame)
                    {
                        GameGuts.bInTheGame = true;
                        CortexPostOffice.SendMail("Cortex", "Controls", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, "EarthSplashScreen");
                    }
                    break;
                // Acts only with the menu open. In the quit submenu Yes mails an exit command and
                // No closes the submenu; on the main menu FullScrn mails a fullscreen toggle and
                // Quit opens the submenu, while the SoundFX and Music rows do nothing here.
                case "Execute Input":
                    if (CortexGlobals.bMenuActive)
                    {
                        if (Menu.bQuitSubMenu)
                        {
                            if (Menu.eQuitMenuSelected == QuitMenuSelection.Yes)
                            {
                                CortexPostOffice.SendMail("cortex", "Controls", (int)MessageType.Command, (int)CommandFunc.ExitGame, "Exit");
                            }
                            else
                            {
                                Menu.DeActivateQuitMenu();

                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "activated menu", null, 0, 0, 0.1f, 0f);
                            }
                        }
                        else
                        {
                            if (Menu.eMenuSelected == MenuSelection.FullScrn)
                            {
                                CortexPostOffice.SendMail("cortex", "Controls", (int)MessageType.Command, (int)CommandFunc.FullscreenToggle, "Fullscreen");
                            }
                            else if (Menu.eMenuSelected == MenuSelection.Quit)
                            {
                                Menu.ActivateQuitMenu();
                                CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "activated menu", null, 0, 0, 0.1f, 0f);
                            }
                        }
                    }
                    break;
                // Both names share this body. With the menu closed it fires during a game;
                // otherwise it buys when the demo is over and Buy Now is chosen, and in every
                // other case, including before the demo ends, it mails play again.
                case "Button A":
                case "Right Trigger":
                    if (!CortexGlobals.bMenuActive)
                    {
                        if (GameGuts.bInTheGame)
                        {
                            CortexPostOffice.SendMail("pusher", "Controls", 0, 0, "firing");
                        }
                        else if (GameGuts.bDemoIsOver && GameGuts.bBuyNow)
                        {
                            CortexPostOffice.SendMail("buyonline", "Controls", 0, 0, "buy now");
                        }
                        else
                        {
                            CortexPostOffice.SendMail("playagain", "Controls", 0, 0, "play again");
                        }
                    }
                    break;
                // In a game or on the end-of-demo screen, Space forwards to Right Trigger, which
                // still ignores it while the menu is open. Anywhere else it starts the game,
                // except when nPlayIndex is 0.
                case "SpaceBar Input":
                    if (GameGuts.bInTheGame)
                    {
                        ActivateFunc("Right Trigger");
                    }
                    else if (GameGuts.bDemoIsOver)
                    {
                        ActivateFunc("Right Trigger");
                    }
                    else
                    {
                        if (CortexGlobals.nPlayIndex == 0)
                            return;

                        ActivateFunc("Start Game");
                    }
                    break;
                // On play index 1 this repeats the Start Game logic. On any other index it asks
                // the nukes sprite to check its count, but only during a game, with no nuke
                // exploding and not between levels.
                case "Nuke Input":
                    if (CortexGlobals.nPlayIndex == 1)
                    {
                        if (!CortexGlobals.bMenuActive && !GameGuts.bInTheGame)
                        {
                            GameGuts.bInTheGame = true;
                            CortexPostOffice.SendMail("Cortex", "Controls", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, "EarthSplashScreen");
                        }
                    }
                    else
                    {
                        if (GameGuts.bInTheGame && !GameGuts.bNukeExploding && !GameGuts.bBetweenLevels)
                        {
                            CortexPostOffice.SendMail("nukes", "Controls", 0, 0, "Check number of nukes");
                        }
                    }
                    break;
            }
        }
    }
}
