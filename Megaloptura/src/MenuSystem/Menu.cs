/*
 * Holds the shared menu state and the helpers that open and close the menu and its quit sub-menu.
 * Opening or closing mails "cortex" and "tinter", then shows or hides each main-menu sprite by
 * mailing it a sprite command under its name. The quit sub-menu swaps the main-menu sprites for
 * the four confirmation sprites and records which one is up in bQuitSubMenu. Throbber swings the
 * shared fMenuItemScale between 1.0 and 1.15; the tinter brain with nID 0 calls it each Update,
 * and the soundfx and music brains read the result.
 */
using System;
using Cortex;

//**************
//GLOBALS THAT MENU SYSTEM USES THAT NO OTHER PORTION OF IT SHOULD TOUCH
//**************

namespace MenuSystem
{
    static class Menu
    {
        public static void DeActivateMenu()
        {
            // Only the main-menu sprites are hidden here; the quit confirmation sprites and
            // bQuitSubMenu are left as they are.
            CortexPostOffice.SendMail("cortex", "MenuSystem", (int)MessageType.Command, (int)CommandFunc.DeactivateMenu);
            CortexPostOffice.SendMail("tinter", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            HideMainMenuSprites();
            // The menu reopens with SoundFX highlighted; eQuitMenuSelected and the throbber are
            // not reset here.
            eMenuSelected = MenuSelection.SoundFX;
        }

        //UTILITY FUNCTIONS
        public static void ActivateMenu()
        {
            // Unlike DeActivateMenu, this leaves eMenuSelected unchanged, so the highlighted item
            // is whatever was last set.
            CortexPostOffice.SendMail("cortex", "MenuSystem", (int)MessageType.Command, (int)CommandFunc.ActivateMenu);
            CortexPostOffice.SendMail("tinter", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            ShowMainMenuSprites();

        }//public void ActivateMenu()

        //FOR ACTIVATING AND DEACTIVATING THE QUIT PROGRAM SUB-MENU
        public static void ActivateQuitMenu()
        {
            // The sprite mail only shows or hides sprites, so this flag is the one record of which
            // menu is on screen.
            bQuitSubMenu = true;
            HideMainMenuSprites();
            ShowQuitMenuSprites();
        }

        /// <summary>
        /// Reverses ActivateQuitMenu in the opposite order: clear the flag, hide the confirmation
        /// sprites, then bring the main menu back.
        /// </summary>
        public static void DeActivateQuitMenu()
        {
            bQuitSubMenu = false;
            HideQuitMenuSprites();
            ShowMainMenuSprites();
        }

        private static void HideQuitMenuSprites()
        {
            CortexPostOffice.SendMail("yousure", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

            CortexPostOffice.SendMail("yes_sprite", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("slash", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("no_sprite", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

        }

        private static void ShowQuitMenuSprites()
        {
            CortexPostOffice.SendMail("yousure", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);

            CortexPostOffice.SendMail("yes_sprite", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("slash", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("no_sprite", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);

        }


        //FOR ACTIVATING AND DEACTIVATING THE MAIN MENU
        private static void HideMainMenuSprites()
        {
            //Main Menu
            CortexPostOffice.SendMail("soundfx", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

            // The sound row is three sprites: a decrement button, the bar and an increment button;
            // the music row below has the same shape.
            CortexPostOffice.SendMail("dec_sound_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("soundbar", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("inc_sound_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

            CortexPostOffice.SendMail("music", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

            CortexPostOffice.SendMail("dec_music_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("musicbar", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("inc_music_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

            CortexPostOffice.SendMail("fullscreen", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);
            CortexPostOffice.SendMail("quit", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.HideSprite);

        }//private void HideMainMenuSprites()

        /// <summary>
        /// Must name the same ten sprites as HideMainMenuSprites, or a sprite would stay visible or
        /// hidden across toggles.
        /// </summary>
        private static void ShowMainMenuSprites()
        {
            //Main Menu
            CortexPostOffice.SendMail("soundfx", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);

            CortexPostOffice.SendMail("dec_sound_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("soundbar", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("inc_sound_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("music", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("dec_music_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("musicbar", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("inc_music_btn", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("fullscreen", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
            CortexPostOffice.SendMail("quit", "MenuSystem", (int)MessageType.Command, (int)SpriteCommand.ShowSprite);
        }//private void ShowMainMenuSprites()




        //SPRITE THROBBER FUNCTIONS
        //=====================================
        public static void Throbber()
        {
            // Each call moves the scale by one fScaleAmt step, rounded to two decimal places, then
            // reverses direction at a bound.
            if (bItemGrowing)
            {
                fMenuItemScale = (float)Math.Round(fMenuItemScale + fScaleAmt, 2);
                // Clamping to exactly 1.15 stops any overshoot from the step from carrying into
                // the shrink phase.
                if (fMenuItemScale >= 1.15f)
                {
                    bItemGrowing = false;
                    fMenuItemScale = 1.15f;
                }
            }
            else
            {
                fMenuItemScale = (float)Math.Round(fMenuItemScale - fScaleAmt, 2);
                // Same clamp at the lower bound, so the scale never goes below 1.0 before it
                // starts growing again.
                if (fMenuItemScale <= 1.0f)
                {
                    bItemGrowing = true;
                    fMenuItemScale = 1.0f;
                }
            }
        }

        /// <summary>
        /// Returns the throbber to its starting point: scale 1.0 and growing.
        /// </summary>
        public static void ResetThrobber()
        {
            fMenuItemScale = 1.0f;
            bItemGrowing = true;

        }



        /// <summary>
        /// Current pulse scale. In the shown code only Throbber and ResetThrobber write it, and the
        /// selected menu item applies it each Update.
        /// </summary>
        public static float fMenuItemScale = 1.0f;
        /// <summary>
        /// Step size per Throbber call. An unselected menu item also shrinks by this amount each
        /// frame until it is back to 1.0.
        /// </summary>
        public static float fScaleAmt = 0.015f;
        public static bool bItemGrowing = true;
        public static bool bQuitSubMenu = false;
        /// <summary>
        /// The soundfx and music brains compare against this to pick frame 1 and the pulsing scale.
        /// </summary>
        public static MenuSelection eMenuSelected = MenuSelection.SoundFX;
        public static QuitMenuSelection eQuitMenuSelected = QuitMenuSelection.No;
    }//public class Menu
}//namespace MenuSystem
