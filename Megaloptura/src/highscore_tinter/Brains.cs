using Cortex;

namespace highscore_tinter
{
    /// <summary>
    /// Drives the high-score tint: idles until "fade tinter on", fades all instances in, holds for
    /// 60 updates, fades them out, then mails "credits" to the cortex.
    /// </summary>
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Every instance starts at alpha/tint 200 and with its mailbox cleared, so no message
        /// queued before a reset can restart the sequence.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {//Initialize all sprite instances to the same motion as the first instance
            for (int i = 0; i < data.instances.Count; i++)
            {
                data.instances[i].SetAlphaTint(200, 200, 200, 200);
            }

            for (int i = 0; i < data.instances.Count; i++)
            {//Delete any messages that were received since Initialize will reset state
                // The mailbox index is set to -1 after removal so it does not point at a removed
                // mailbox.
                CortexPostOffice.RemoveMailbox(data.instances[i].sInstID);
                data.instances[i].nMailbox = -1;
            }

            // Only instance 0 gets a state because Update runs states for instance 0 alone.
            data.instances[0].currState = State_Neutral;//Set instance 0 to startup state
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {//Process any messages received since the last update
            // While the menu is up, messages are dropped, not deferred, so a "fade tinter on" sent
            // then is lost.
            if (CortexGlobals.bMenuActive) { return; }

            switch (currMessage.sParamA)
            {
                case "fade tinter on":
                    data.instances[0].currState = State_SetUp;
                    data.instances[0].bNewState = true;
                    break;
                default:
                    break;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) { return; }

            // States act on data.instances directly, so running them per instance would repeat the
            // countdown and the mail.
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
            // nHealth is reused as a frame counter: 60 updates of hold once the fade-in ends.
            data.instances[0].nHealth = 60;

            for (int i = 0; i < data.instances.Count; i++)
            {
                // Fade state 1 starts a fade-in and 2 a fade-out; the state machine waits for 0 as
                // the sign the fade finished.
                data.instances[i].fFadeState = (int)FadeState.FadeOn;
            }

            instance.currState = State_FadeOn;
            instance.bNewState = true;
        }

        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // Only instance 0's fade is checked; the others are assumed to finish on the same
            // frame since they all started together.
            if (data.instances[0].fFadeState == (int)FadeState.None)
            {//Wait for fade in to complete
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // With nHealth at 60 this counts 60 frames, then moves every instance to the fade-out
            // on the next one.
            if (data.instances[0].nHealth > 0)
            {//Wait until the desired number of frames have occurred, then dismiss message
                data.instances[0].nHealth--;
            }
            else
            {
                for (int i = 0; i < data.instances.Count; i++)
                {//Set anything that needs changing 
                    data.instances[i].fFadeState = (int)FadeState.FadeOff;
                    data.instances[i].currState = State_FadeTinterOff;
                    data.instances[i].bNewState = true;
                }
            }
        }

        private void State_FadeTinterOff(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int i = 0; i < data.instances.Count; i++)
            {
                // Each instance that has faded out is hidden and sent to Neutral on its own, so
                // the credits mail goes once per finished instance.
                if (data.instances[i].fFadeState == (int)FadeState.None)
                {
                    data.instances[i].bVisible = false;
                    // The counter is restored to 60 so a later "fade tinter on" holds for the same
                    // time.
                    data.instances[i].nHealth = 60;
		            CortexPostOffice.SendMail("cortex", "highscore_tinter", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, "credits", null, 0, 0, 0, 0);
                    data.instances[i].currState = State_Neutral;
                    data.instances[i].bNewState = true;
                }
            }
        }
    }
}
