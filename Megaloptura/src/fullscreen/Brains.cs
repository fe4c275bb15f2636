/*
 * Draws the fullscreen menu item. Frames 0 and 1 are used when not fullscreen and 2 and 3 when
 * fullscreen, the higher frame of each pair while the item has focus. Focused, it takes
 * Menu.fMenuItemScale and remembers it; unfocused, it shrinks that remembered scale back to 1.
 */
using Cortex;
using Microsoft.Xna.Framework;
using MenuSystem;


namespace fullscreen
{
    public class Brains : CortexBrain
    {
        private float fPrevScale;

        public override void Initialize(ref SpriteData data)
        {

        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            // Update frame based on if full screen is on or not and if item has focus
            if (Menu.eMenuSelected == MenuSelection.FullScrn)
            {
                if (!CortexGlobals.bFullscreen)
                {
                    instance.nFrame = 1;
                }
                else
                {
                    instance.nFrame = 3;
                }
                instance.Scale(Menu.fMenuItemScale, Menu.fMenuItemScale);
                fPrevScale = Menu.fMenuItemScale;
            }
            else
            {
                if (!CortexGlobals.bFullscreen)
                {
                    instance.nFrame = 0;
                }
                else
                {
                    instance.nFrame = 2;
                }
                // Slowly shrink back scale to 1.0
                if (fPrevScale > 1.0f)
                {
                    // For example, with fMenuItemScale 1.2 and fScaleAmt 0.05, the scale steps
                    // through 1.15, 1.1, 1.05 and about 1. A step that lands below 1 is snapped to
                    // 1 on the next update.
                    fPrevScale -= Menu.fScaleAmt;
                }
                else if (fPrevScale < 1.0f)
                {
                    // Also catches the starting value 0, so an item that has never had focus is
                    // drawn at 1, not 0.
                    fPrevScale = 1.0f;
                }
                instance.Scale(fPrevScale, fPrevScale);
            }
        }
    }
}
