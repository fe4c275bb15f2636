/*
 * Runs the title sprite as a message-driven state machine on instance 0, starting fully
 * transparent and idle. A "Show Title" message from the splash starts a fade-on, and once
 * fFadeState returns to None it mails "Title Name Is Up" back so the splash can continue. A "Fade
 * Off" message starts the fade-out, after which the sprite goes idle again. Both messages and
 * updates are ignored while a menu is active.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Cortex;
using Megaloptura;

namespace desertplanettitle
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[0].currState = State_Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Messages arriving while a menu is open are dropped here rather than deferred, so a
            // Show Title sent then never starts the fade.
            if (CortexGlobals.bMenuActive) return;
            if (currMessage.sParamA == "Show Title")
            {
                data.instances[0].currState = State_FadeOn;
                data.instances[0].bNewState = true;
            }

            if (currMessage.sParamA == "Fade Off")
            {
                // The fade state is set directly here, so State_FadingOff can wait on it from the
                // next Update.
                data.instances[0].fFadeState = (int)FadeState.FadeOff;
                data.instances[0].currState = State_FadingOff;
                data.instances[0].bNewState = true;
            }
        }
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;
            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        //STATES

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        { }

        void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // Runs for one call only: it starts the fade and hands over to State_FadingOn to wait
            // for it to finish.
            instance.fFadeState = (int)FadeState.FadeOn;
            instance.currState = State_FadingOn;
            instance.bNewState = true;
        }

        private void State_FadingOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("desertplanetsplash", "desertplanettitle", (int)MessageType.Command, 0, "Title Name Is Up");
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
