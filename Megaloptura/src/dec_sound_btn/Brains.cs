using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace dec_sound_btn
{
    // Decrement sound button Brain implementation
    public class Brains : CortexBrain
    {
        private int nLitFrameCnt;

        public override void Initialize(ref SpriteData data)
        {
        }//public override void Initialize(ref SpriteData data)

        /// <summary>
        /// A press is accepted only when the button is unlit, frame 0, so repeat presses are
        /// ignored during the 6-tick flash.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (currMessage.sParamA == "decrement" && instance.nFrame == 0)
            {
                // This sends code 16 with 0.1 to audio. The increment button sends code 15 with
                // the same 0.1.
                CortexPostOffice.SendMail("audio", "dec_sound_btn", (int)MessageType.Command, (int)CommandFunc.DecreaseSound, null, null, 0, 0, 0.1f);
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
}//namespace dec_sound_btn
