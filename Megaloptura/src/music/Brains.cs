using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace music
{
    // Music menu item Brain implementation
    public class Brains : CortexBrain
    {
        private float fPrevScale;

        public override void Initialize(ref SpriteData data)
        {

        }//public override void Initialize(ref SpriteData data)

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// This does the same as the SoundFX item, but keyed on MenuSelection.Music.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            //Update colors from last selection flips
            if (MenuSystem.Menu.eMenuSelected == MenuSystem.MenuSelection.Music)
            {
                instance.nFrame = 1;
                instance.Scale(MenuSystem.Menu.fMenuItemScale, MenuSystem.Menu.fMenuItemScale);
                fPrevScale = MenuSystem.Menu.fMenuItemScale;
            }
            else
            {
                instance.nFrame = 0;
                // When the item is not selected, it shrinks by fScaleAmt each tick and is clamped
                // back up to 1.0 if it overshoots.
                if (fPrevScale > 1.0f)
                    fPrevScale -= MenuSystem.Menu.fScaleAmt;
                else if (fPrevScale < 1.0f)
                    fPrevScale = 1.0f;
                instance.Scale(fPrevScale, fPrevScale);
            }
        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)
    }//public class Brains : CortexBrain
}//namespace music
