using Cortex;

namespace credits_background1
{
    /// <summary>
    /// First credits screen: fades in on load, holds 400 frames, fades out, then hands over to the
    /// second screen.
    /// </summary>
    public class Brains : CortexBrain
    {
        /// <summary>
        /// The counter lives on the brain, not the instance, so it is shared by every sprite using
        /// this brain and must be back at 0 before the next wait.
        /// </summary>
        private int nFrameCount = 0;//Used to time the amount of frames that have occurred with this background displayed
        private int nFramesTilFade = 400;//Determines how many frames this screen is displayed

        public override void Initialize(ref SpriteData data)
        {//Initialize all sprite instances to the same motion as the first instance
            // Starts fully transparent so the first frame drawn is not a flash of the whole screen
            // before the fade-in.
            data.instances[0].SetAlphaTint(0, 0, 0, 0);

            // Unlike the later screens this one starts in SetUp, so it begins as soon as it is
            // initialized, without a message.
            data.instances[0].currState = State_SetUp;//Set instance 0 to startup state
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {//Process any messages received since the last update
            if (CortexGlobals.bMenuActive) { return; }

            switch (currMessage.sParamA)
            {
                default:
                    break;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) { return; }

            // Only instance 0 runs states, so fields on instance refer to instance 0.
            if ((data.instances[0] == instance))
            {//Only allow instance 0 to drive the sprite data
                instance.currState(ref data, ref instance);
            }
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {//Spool state waiting to be used
        }

        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            // Tint is reset again here so the fade always begins from transparent.
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;

            instance.currState = State_FadeOn;
            instance.bNewState = true;
        }

        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {//Wait for fade in to complete
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // 400 updates of hold; at a fixed 60 updates per second that is about 6.7 seconds.
            if (nFrameCount < nFramesTilFade)
            {//Wait until the desired number of frames have occurred, then dismiss message
                nFrameCount++;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeOff;
                instance.bNewState = true;
                // Zeroing before leaving lets this screen be shown again with the full 400-frame
                // hold.
                nFrameCount = 0;//Reset frame count for next sprite
            }
        }

        private void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.bVisible = false;
                // Handing off in the fade-out step, not on entry, means the next screen starts
                // only after this one is fully invisible.
                CortexPostOffice.SendMail("credits2_inst", "credits_background1", 0, 0, "load 2nd screen of credits", null, 0, 0, 0, 0);
                instance.currState = State_Neutral;//Turn off since we don't want the mailbox to pickup the same message again
                instance.bNewState = true;
            }
        }
    }
}
