/*
 * Runs the splash screen as a chain of states stored in instance 0's currState delegate, each
 * waiting on fFadeState or a frame counter before handing over to the next. It fades the splash
 * in, waits, then mails the title sprite to appear, and continues only when that sprite mails back
 * that its fade-in has finished. After a pause it tells the title to fade off, fades itself out,
 * and asks Cortex to load the EarthColony play area. Every transition sets bNewState together with
 * currState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Cortex;
using Megaloptura;

namespace desertplanetsplash
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Number of Update calls spent in State_TimerTilNameState before the title is requested;
        /// nFrameCount climbs to 120 and the 121st call switches state.
        /// </summary>
        private int nFramesTillName = 120;
        private int nFramesBeforeFade = 180;
        /// <summary>
        /// Shared by both timed states; it is reset after the name timer, so State_PauseForEffect
        /// counts from zero, and again once fade-off completes.
        /// </summary>
        private int nFrameCount = 0;
        public override void Initialize(ref SpriteData data)
        {
            GameGuts.nCurrentZone = GameGuts.ZoneType.Earth;
            GameGuts.nSelectedZone = 0;
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            // The fade starts here, and State_FadeOn only moves on once fFadeState has returned to
            // None.
            data.instances[0].fFadeState = (int)FadeState.FadeOn;
            data.instances[0].currState = State_FadeOn;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Sent by the title sprite when its fade-in completes; this hides the splash and
            // starts the pause before fade-off.
            if (currMessage.sParamA == "Title Name Is Up")
            {
                data.instances[0].bVisible = false;
                data.instances[0].currState = State_PauseForEffect;
                data.instances[0].bNewState = true;
            }

        }
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;
            // Only instance 0 runs the state machine; other instances of this sprite are ignored.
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
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_FadingOn;
                instance.bNewState = true;
            }
        }

        private void State_FadingOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = State_TimerTilNameState;
                instance.bNewState = true;
            }
        }

        private void State_TimerTilNameState(ref SpriteData data, ref SpriteInstance instance)
        {
            if (nFrameCount < nFramesTillName)
            {
                nFrameCount++;
                return;
            }
            instance.currState = State_ShowName;
            instance.bNewState = true;
            nFrameCount = 0;
        }

        private void State_ShowName(ref SpriteData data, ref SpriteInstance instance)
        {
            CortexPostOffice.SendMail("desertplanettitle", "desertplanetsplash", (int)MessageType.Command, 0, "Show Title");
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        void State_PauseForEffect(ref SpriteData data, ref SpriteInstance instance)
        {
            if (nFrameCount < nFramesBeforeFade)
            {
                nFrameCount++;
                return;
            }
            instance.currState = State_FadeOff;
            instance.bNewState = true;
        }

        void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // The title is told to fade off in the same call that starts the splash's own
            // fade-off, so both fade together.
            CortexPostOffice.SendMail("desertplanettitle", "desertplanetsplash", (int)MessageType.Command, 0, "Fade Off");
            instance.fFadeState = (int)FadeState.FadeOff;
            instance.currState = State_FadingOff;
            instance.bNewState = true;
        }

        private void State_FadingOff(ref SpriteData data, ref SpriteInstance instance)
        {
           
            if (instance.fFadeState == (int)FadeState.None)
            {
                // The load request goes out only after fFadeState returns to None, and the counter
                // reset leaves the brain ready to run the timers again.
                CortexPostOffice.SendMail("Cortex", "desertplanetsplash", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, "EarthColony");
                instance.bVisible = false;
                nFrameCount = 0;
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }

    }
}
