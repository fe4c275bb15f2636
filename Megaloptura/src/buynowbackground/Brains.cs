/*
 * Controls the buy-now background sprite. It fades the first instance in on load, then stays idle
 * until a "Time to Fade Off" message moves it to a waiting state that counts frames. Only instance
 * 0 runs its states, and fade progress is read from fFadeState, which is changed outside this
 * brain.
 */
using Microsoft.Xna.Framework;

using Megaloptura;
using Cortex;

namespace buynowbackground
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            // The instance starts with its alpha tint zeroed and its fade state set to fade on.
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[0].fFadeState = (int)FadeState.FadeOn;
            data.instances[0].currState = State_FadeOn;
            data.instances[0].bNewState = true;
        }
        public override void ProcessMessage(CortexMessage currMessage,
                                                ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
                                                
            //if we get the message that we have beaten a level         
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
            
            // Only the first instance's state runs, so other instances sharing this brain stay
            // static.
            if (data.instances[0] == instance)
                instance.currState(ref data, ref instance);
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }
        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_FadingOn;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Reached after the fade has already finished, so it passes to State_Neutral on its first
        /// update.
        /// </summary>
        private void State_FadingOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
        /// <summary>
        /// Counter shared by the brain, not kept per instance; State_Waiting raises it to
        /// nFramesTillFade, 120, and then holds it there.
        /// </summary>
        private int nFrameCount;
        private int nFramesTillFade = 120;

        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            if(nFrameCount < nFramesTillFade )
                nFrameCount++;
        }

    }
}
