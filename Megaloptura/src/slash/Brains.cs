/*
 * Brain for the slash sprite with empty initialization, message handling and update, so this brain
 * never changes the sprite's frame, scale or visibility.
 */
using Cortex;
using Microsoft.Xna.Framework;
using MenuSystem;


namespace slash
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {

        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
        }
    }
}
