using System;
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace soundbar
{
    // Sound bar Brain implementation
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
        }//public override void Initialize(ref SpriteData data)

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// The bar frame is the volume in tenths, for example 0.7 / 0.1 gives frame 7. Only
        /// instance 0 is updated.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            // Round(…, 1) keeps one decimal place, and the cast to int then truncates, so 6.96
            // becomes 7.0 and then 7, while 0.699 / 0.1 becomes 7.0 as well.
            data.instances[0].nFrame = (int)Math.Round((CortexGlobals.fSoundVolume / 0.1), 1);
        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)
    }//public class Brains : CortexBrain
}//namespace soundbar
