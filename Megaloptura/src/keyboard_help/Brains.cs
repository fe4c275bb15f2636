/*
 * Drives a single help sprite through a fade in, a timed hold and a fade out, then hands control
 * to the title background by mailing "Load Title". It idles in State_Neutral until a "load
 * keyboard help" message arrives, and each state delegate picks the next one. The fade states wait
 * for fFadeState to read None, which this class never sets, so the fade itself runs outside it.
 * Update does nothing while the menu is open, which freezes the hold count.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Cortex;

namespace keyboard_help
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Updates spent in the hold; reset in State_SetUp and State_FadeOff.
        /// </summary>
        int nFrameCount;
        int nMaxFrameCount = 400;

        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].SetAlphaTint(0, 0, 0, 0);

            data.instances[0].currState = State_Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (currMessage.sParamA == "load keyboard help")
            {
                instance.currState = State_SetUp;
                instance.bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;

            //Point at the only sprite instance
            if (data.instances[0] == instance)
            {
                //Run the current behavior delegate -
                //this is set by the behavior or a message sent by something else.
                instance.currState(ref data, ref instance);
            }
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance) { }

        /// <summary>
        /// Resets the counters here so that each showing gets a full hold, even after an earlier
        /// run.
        /// </summary>
        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            nMaxFrameCount = 400;
            nFrameCount = 0;
            instance.SetAlphaTint(0, 0, 0, 0);

            instance.fFadeState = (int)FadeState.FadeOn;
            instance.currState = State_FadeOn;
            instance.bNewState = true;
        }

        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_PauseForEffect;
                instance.bNewState = true;
            }
        }

        private void State_PauseForEffect(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counts from 0 up to 400, then switches on the next update, so the hold lasts 401
            // unpaused updates.
            if (nFrameCount < nMaxFrameCount)
            {
                nFrameCount++;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeOff;
                instance.bNewState = true;
            }
        }

        private void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.bVisible = false;
                nFrameCount = 0;
                nMaxFrameCount = 400;

                CortexPostOffice.SendMail("titlebackground", "keyboard_help", (int)MessageType.Command, 0, "Load Title");

                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
