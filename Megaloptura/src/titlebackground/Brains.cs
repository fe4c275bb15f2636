/*
 * Runs the title sequence for the background sprite and coordinates it by mail with the title name
 * sprite. The background fades in, waits, and mails "Show Title Name"; the name sprite replies
 * "Title Name Up", which hides the background and starts a second wait. After that wait both
 * sprites fade off and "load xbox help" is mailed to continue the help screens. A "Load Title"
 * message restarts the sequence from State_FadeOn, and Update skips everything while the menu is
 * open, pausing the timers.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Cortex;

namespace titlebackground
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Shared by both waits; zeroed when the first wait ends so the second starts from zero.
        /// </summary>
        private int nFrameCount;
        private int nFramesTillName = 120;
        private int nFramesBeforeFade = 180;

        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].SetAlphaTint(0, 0, 0, 0);

            //Make sure it is visible
            data.instances[0].bVisible = true;

            //Give it an updatestate delegate to handle behavior
            //each update cycle

            data.instances[0].currState = State_FadeOn;

            //Flag to indicate that we have a new state we would like
            //to run on the next update. This will make the old state
            //run its exitstate code and set the new state to run for
            //the next update
            data.instances[0].bNewState = true;
        }

        /// <summary>
        /// Both messages act on instance 0 directly, the only instance this brain drives.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (currMessage.sParamA == "Load Title")
            {
                data.instances[0].currState = State_FadeOn;
                data.instances[0].bNewState = true;
            }
            else if (currMessage.sParamA == "Title Name Up")
            {
                data.instances[0].bVisible = false;
                data.instances[0].currState = State_PauseForEffect;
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

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance) { }

        /// <summary>
        /// A one-update setup state: it resets the timers so that a restart through Load Title
        /// replays the same timing, then starts the fade.
        /// </summary>
        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            nFrameCount = 0;
            nFramesTillName = 120;
            nFramesBeforeFade = 180;

            instance.fFadeState = (int)FadeState.FadeOn;
            instance.currState = State_FadingOn;
            instance.bNewState = true;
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
            // With nFramesTillName at 120, the name is requested on the 121st update after the
            // fade finishes.
            if (nFrameCount < nFramesTillName)
            {
                nFrameCount++;
            }
            else
            {
                instance.currState = State_ShowName;
                instance.bNewState = true;

                nFrameCount = 0;
            }
        }

        /// <summary>
        /// Runs once, then idles in State_Neutral until the name sprite answers with Title Name Up.
        /// </summary>
        private void State_ShowName(ref SpriteData data, ref SpriteInstance instance)
        {
            CortexPostOffice.SendMail("titlename", "titlebackground", (int)MessageType.Command, 0, "Show Title Name");
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        private void State_PauseForEffect(ref SpriteData data, ref SpriteInstance instance)
        {
            // nFrameCount was zeroed when the first wait ended, so at the default of 180 this
            // holds for 181 updates.
            if (nFrameCount < nFramesBeforeFade)
            {
                nFrameCount++;
            }
            else
            {
                instance.currState = State_FadeOff;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Tells the name sprite to fade as well, so both fades run together.
        /// </summary>
        private void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            CortexPostOffice.SendMail("titlename", "titlebackground", (int)MessageType.Command, 0, "Fade Off");
            instance.fFadeState = (int)FadeState.FadeOff;
            instance.currState = State_FadingOff;
            instance.bNewState = true;
        }

        private void State_FadingOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // Hands over to the Xbox help sprite only after its own fade has finished.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("xbox_help_inst", "titlebackground", 0, 0, "load xbox help");
                instance.bVisible = false;

                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
