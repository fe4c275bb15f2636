using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace soundfx
{
    // Sound FX menu item Brain implementation
    public class Brains : CortexBrain
    {
        /// <summary>
        /// This holds the last pulse scale, so the item shrinks back smoothly after the selection
        /// moves away.
        /// </summary>
        private float fPrevScale;

        public override void Initialize(ref SpriteData data)
        {
        }//public override void Initialize(ref SpriteData data)

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// Frame 1 marks the selected item, which follows the shared pulse. The others ease down to
        /// 1.0.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            //Update colors from last selection flips
            if (MenuSystem.Menu.eMenuSelected == MenuSystem.MenuSelection.SoundFX)
            {
                instance.nFrame = 1;
                instance.Scale(MenuSystem.Menu.fMenuItemScale, MenuSystem.Menu.fMenuItemScale);
                fPrevScale = MenuSystem.Menu.fMenuItemScale;
            }
            else
            {
                instance.nFrame = 0;
                // Easing down can step below 1.0, for example 1.005 - 0.015 = 0.99. The next tick
                // clamps that back to 1.0.
                if (fPrevScale > 1.0f)
                    fPrevScale -= MenuSystem.Menu.fScaleAmt;
                else if (fPrevScale < 1.0f)
                    fPrevScale = 1.0f;
                instance.Scale(fPrevScale, fPrevScale);
            }
        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)
    }//public class Brains : CortexBrain
}//namespace soundfx
