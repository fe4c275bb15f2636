/*
 * Drives the high-score backdrop on its first sprite instance. It fades the backdrop in, posts
 * "Show Digits" to highscoresdigits once the fade-in ends, and then idles until that object posts
 * "Time to Fade Off". The fade itself is not stepped here: states set fFadeState and then poll
 * until it reads None again. Update and ProcessMessage both do nothing while the menu is active.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Megaloptura;

namespace highscore_background
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Frames State_Waiting counts before fading off. With the counter at 0, the fade starts on
        /// the 121st update after the message.
        /// </summary>
        int nFramesTillFade = 120;
        int nFrameCount;
        public override void Initialize(ref SpriteData data)
        {
            // Starting with every alpha and tint value at zero makes the fade-in begin from
            // invisible.
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[0].currState = State_SetUp;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;

            // highscoresdigits sends this when its own hold ends. Switching instance 0 directly
            // lets the next Update run the countdown.
            if (currMessage.sParamA == "Time to Fade Off")
            {
                data.instances[0].currState = State_Waiting;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            // Only the first instance steps the state machine; no other instance's state is ever
            // called here.
            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {

        }

        void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.fFadeState = (int)FadeState.FadeOn;

            instance.currState = State_FadeOn;
            instance.bNewState = true;
        }

        void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // None means the fade-on has finished. Until then this state is re-run every frame.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("highscoresdigits", "highscore_background", (int)MessageType.Command, 0, "Show Digits", null, instance.nID);

                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }

        void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            if (nFrameCount < nFramesTillFade)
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

        void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    
    }

}
