/*
 * Sets instance 0's frame each update to the music volume divided by 0.1. Rounding to one decimal
 * before the int cast keeps a volume of 0.7, which divides to 6.999..., on frame 7 instead of 6.
 */
using Cortex;
using Microsoft.Xna.Framework;
using System;


namespace musicbar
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
            // Update meter based on music vol
            data.instances[0].nFrame = (int)Math.Round(CortexGlobals.fMusicVolume / .1, 1);
        }
    }
}
