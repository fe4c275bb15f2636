/*
 * Music-up button. An "increment" message sends the audio sprite an IncreaseMusic command carrying
 * 0.1, then Update shows the lit frame 1 at scale 1.1 for 6 updates before returning to frame 0 at
 * scale 1.
 */
using Cortex;
using Microsoft.Xna.Framework;
using MenuSystem;


namespace inc_music_btn
{
    public class Brains : CortexBrain
    {
        private int nLitFrameCnt;

        public override void Initialize(ref SpriteData data)
        {

        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Requiring frame 0 ignores further presses while the button is still lit.
            if (currMessage.sParamA == "increment" && instance.nFrame == 0)
            {
                CortexPostOffice.SendMail("audio", "inc_music_btn", (int)MessageType.Command, (int)CommandFunc.IncreaseMusic, null, null, 0, 0, 0.100f, 0);
                nLitFrameCnt = 6;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (nLitFrameCnt > 0)
            {
                nLitFrameCnt--;
                instance.nFrame = 1;
                instance.Scale(1.1f, 1.1f);
                return;
            }
            instance.nFrame = 0;
            instance.Scale(1.0f, 1.0f);
        }
    }
}
