/*
 * Shows the Xbox help sprite with the same fade in, hold and fade out sequence as the keyboard
 * help. It starts on a "load xbox help" message and ends by mailing "load keyboard help", so the
 * two help sprites hand off in turn. The fade states wait for fFadeState to return to None, which
 * this class never sets. Update is skipped while the menu is open.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Cortex;

namespace xbox_help
{
    public class Brains : CortexBrain
    {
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
            if (currMessage.sParamA == "load xbox help")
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

        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.SetAlphaTint(0, 0, 0, 0);

            instance.fFadeState = (int)FadeState.FadeOn;
            instance.currState = State_FadeOn;
            instance.bNewState = true;
        }

        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // The counters are reset on every update while the fade runs, so the hold always
            // starts at zero, whatever the last showing left them at.
            nMaxFrameCount = 400;
            nFrameCount = 0;

            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_PauseForEffect;
                instance.bNewState = true;
            }
        }

        private void State_PauseForEffect(ref SpriteData data, ref SpriteInstance instance)
        {
            // Holds for 401 updates: the count climbs from 0 to 400, then the next update starts
            // the fade out.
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
            // The counters are not reset here; State_FadeOn does that on the next showing.
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.bVisible = false;
                CortexPostOffice.SendMail("keyboard_help_inst", "xbox_help", 0, 0, "load keyboard help");

                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
