/*
 * Fades the title name sprite in and out on request from the title background. "Show Title Name"
 * starts a fade in that ends by mailing "Title Name Up" back, which the background uses to start
 * its hold. "Fade Off" starts a fade out at once. Unlike the help and background brains,
 * ProcessMessage here ignores messages while the menu is open.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Cortex;

namespace titlename
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].SetAlphaTint(0, 0, 0, 0);

            //Give it an updatestate delegate to handle behavior
            //each update cycle

            data.instances[0].currState = State_Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;

            if (currMessage.sParamA == "Show Title Name")
            {
                data.instances[0].currState = State_FadeOn;
                data.instances[0].bNewState = true;
            }
            else if (currMessage.sParamA == "Fade Off")
            {
                // The fade state is set here rather than in a setup state, so State_FadingOff only
                // has to wait for it to return to None.
                data.instances[0].fFadeState = (int)FadeState.FadeOff;
                data.instances[0].currState = State_FadingOff;
                data.instances[0].bNewState = true;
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

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {

        }

        /// <summary>
        /// Starts the fade and moves on in the same update; fFadeState returns to None outside this
        /// class.
        /// </summary>
        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.fFadeState = (int)FadeState.FadeOn;
            instance.currState = State_FadingOn;
            instance.bNewState = true;
        }

        private void State_FadingOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // The reply goes out only after the fade in reports done, so the background's hold
            // begins once the name has faded in.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("titlebackground", "titlename", (int)MessageType.Command, 0, "Title Name Up");
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }

        private void State_FadingOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
