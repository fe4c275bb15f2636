using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace inc_sound_btn
{
    // Increment sound button Brain implementation
    public class Brains : CortexBrain
    {
        private int nLitFrameCnt;

        public override void Initialize(ref SpriteData data)
        {
        }//public override void Initialize(ref SpriteData data)

        /// <summary>
        /// A press is accepted only when the button is unlit, which throttles presses to one per
        /// flash.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (currMessage.sParamA == "increment" && instance.nFrame == 0)
            {
                // This sends code 15 with a step of 0.1 to audio, the mirror of the decrement
                // button's code 16.
                CortexPostOffice.SendMail("audio", "inc_sound_btn", (int)MessageType.Command, (int)CommandFunc.IncreaseSound, null, null, 0, 0, 0.1f);
                nLitFrameCnt = 6;
            }
        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// The button stays lit and scaled to 1.1 for 6 ticks after a press.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (nLitFrameCnt > 0)
            {
                nLitFrameCnt--;
                instance.nFrame = 1;
                instance.Scale(1.1f, 1.1f);
            }
            else
            {
                instance.nFrame = 0;
                instance.Scale(1.0f, 1.0f);
            }
        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)
    }//public class Brains : CortexBrain
}//namespace inc_sound_btn
