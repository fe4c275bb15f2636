using Cortex;

namespace credits_background2
{
    /// <summary>
    /// Second credits screen: idles until "load 2nd screen of credits", then fades in, holds 400
    /// frames, fades out and starts the third screen.
    /// </summary>
    public class Brains : CortexBrain
    {
        private int nFrameCount = 0;//Used to time the amount of frames that have occurred with this background displayed
        private int nFramesTilFade = 400;//Determines how many frames this screen is displayed

        /// <summary>
        /// Starts transparent and idle; nothing shows until the first screen's message arrives.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {//Initialize all sprite instances to the same motion as the first instance
            data.instances[0].SetAlphaTint(0, 0, 0, 0);

            data.instances[0].currState = State_Neutral;//Set instance 0 to startup state
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {//Process any messages received since the last update
            // A hand-off message that arrives while the menu is up is dropped, so this screen
            // stays in Neutral.
            if (CortexGlobals.bMenuActive) { return; }

            switch (currMessage.sParamA)
            {
                case "load 2nd screen of credits":
                    // This sets the state of the instance that got the message; Update only runs
                    // states for instance 0, so the message must reach instance 0.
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
            // Tint is cleared again so a second run does not start from whatever the last fade
            // left.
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
            // Counts 400 updates on the brain-level counter before starting the fade-out.
            if (nFrameCount < nFramesTilFade)
            {//Wait until the desired number of frames have occurred, then dismiss message
                nFrameCount++;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeOff;
                instance.bNewState = true;
                // Counter goes back to 0 so the next run holds for the full time again.
                nFrameCount = 0;//Reset frame count for next sprite
            }
        }

        private void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // The third screen is mailed only once this one has fully faded, so the two never
            // overlap on screen.
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.bVisible = false;
                CortexPostOffice.SendMail("credits3_inst", "credits_background2", 0, 0, "load 3rd screen of credits", null, 0, 0, 0, 0);
                // Going to Neutral stops this message from being sent again on every later frame.
                instance.currState = State_Neutral;//Turn off since we don't want the mailbox to pickup the same message again
                instance.bNewState = true;
            }
        }
    }
}
