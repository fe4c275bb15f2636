using Cortex;

namespace credits_background3
{
    /// <summary>
    /// Last credits screen: waits for "load 3rd screen of credits", fades in, holds 400 frames,
    /// fades out and sends "intro" to the cortex.
    /// </summary>
    public class Brains : CortexBrain
    {
        private int nFrameCount = 0;//Used to time the amount of frames that have occurred with this background displayed
        private int nFramesTilFade = 400;//Determines how many frames this screen is displayed

        /// <summary>
        /// Begins invisible and in Neutral; only the second screen's message starts it.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {//Initialize all sprite instances to the same motion as the first instance
            data.instances[0].SetAlphaTint(0, 0, 0, 0);

            data.instances[0].currState = State_Neutral;//Set instance 0 to startup state
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {//Process any messages received since the last update
            if (CortexGlobals.bMenuActive) { return; }

            switch (currMessage.sParamA)
            {
                // The message's instance is given SetUp; only instance 0's state is ever run by
                // Update.
                case "load 3rd screen of credits":
                    instance.currState = State_SetUp;
                    instance.bNewState = true;
                    break;
                default:
                    break;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) { return; }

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
            // Forcing alpha to 0 again means every run fades in from nothing.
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
            // Same 400-update hold as the other credits screens, counted on the brain.
            if (nFrameCount < nFramesTilFade)
            {//Wait until the desired number of frames have occurred, then dismiss message
                nFrameCount++;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeOff;
                instance.bNewState = true;
                // Reset so a repeat run of the credits holds for the full 400 frames again.
                nFrameCount = 0;//Reset frame count for next sprite
            }
        }

        private void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // After the fade-out "intro" is mailed once, and the state goes to Neutral.
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.bVisible = false;
                CortexPostOffice.SendMail("cortex", "credits_background2", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, "intro", null, 0, 0, 0, 0);
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
