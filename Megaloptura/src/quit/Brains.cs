/*
 * Quit menu item. While Menu.eMenuSelected is Quit, it shows frame 1 at Menu.fMenuItemScale and
 * remembers that scale. Otherwise it shows frame 0 and shrinks the remembered scale by
 * Menu.fScaleAmt per update back to 1.
 */
using Cortex;
using Microsoft.Xna.Framework;
using MenuSystem;


namespace quit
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
            // Update scale  if button has focus
            if (Menu.eMenuSelected == MenuSelection.Quit)
            {
                instance.nFrame = 1;
                instance.Scale(Menu.fMenuItemScale, Menu.fMenuItemScale);
                fPrevScale = Menu.fMenuItemScale;
            }
            else
            {
                instance.nFrame = 0;
                // Slowly shrink back scale to 1.0
                if (fPrevScale > 1.0f)
                {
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
