/*
 * Runs the play-again menu button. It fades in and idles, throbs between 75% and 115% scale after
 * "Play Again is selected", and returns to normal size on "Stop Throbbing". A "play again" message
 * sets a flag that the throb states check on each update; when they see it, the shared score is
 * reset and the engine is told to load the play area. The scale direction and flag are brain
 * fields shared across instances, while only instance 0 runs its states.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using Megaloptura;
using Cortex;

namespace playagain
{
    /// <summary>
    /// Per-instance cue holder attached in Initialize; the brain itself plays its selection sound
    /// straight from the bank.
    /// </summary>
    public class PlayAgainData
    {
        public Cue PlayAgainCue;
        public void PlayPlayAgainBeepSound(ref SoundBank PlayAgainSoundBank)
        {
            PlayAgainCue = PlayAgainSoundBank.GetCue("playagainselection");
            PlayAgainCue.Play();
        }

        public void StopPlayAgainBeepSound()
        {
            if (PlayAgainCue != null)
                if (PlayAgainCue.IsPlaying)
                {
                    PlayAgainCue.Stop(AudioStopOptions.Immediate);
                }
        }
    }

    public class Brains : CortexBrain
    {
        public bool bTriggersPressed;
        public float fScaleAmt = .015f;
        public bool bItemGrowing = true;
        SoundBank PlayAgainSoundBank;

        public override void Initialize(ref SpriteData data)
        {
            for (int index = 0; index < data.sounds.Count; index++)
            {
                // The bank is found by its lower-case ID; if that ID is missing, the field stays
                // null.
                if (data.sounds[index].sID == "playagainselection")
                {
                    PlayAgainSoundBank = data.sounds[index].CortexSoundBank;
                }
            }

            for (int index = 0; index < data.instances.Count; index++)
            {
                PlayAgainData extra = new PlayAgainData();
                data.instances[index].extra = extra;
            }

            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            // Unlike the buy-online button, fading in ends in State_Neutral, so throbbing waits
            // for the selection message.
            data.instances[0].fFadeState = (int)FadeState.FadeOn;
            data.instances[0].currState = State_FadeOn;
            data.instances[0].bNewState = true;
        }
        public override void ProcessMessage(CortexMessage currMessage,
                                                ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
                                                
            //if we get this message          
            if (currMessage.sParamA == "Play Again is selected")
            {
                PlayAgainSoundBank.PlayCue("PlayAgainSelection");
                data.instances[0].nFrame = 1;
                // Resetting the direction before entering State_ThrobUp makes the button grow from
                // whatever scale it has.
                bItemGrowing = true;
                data.instances[0].currState = State_ThrobUp;
                data.instances[0].bNewState = true;
            }

            //if we get this message          
            if (currMessage.sParamA == "Stop Throbbing")
            {
                // Restores frame 0 and full size. State_Neutral no longer polls the trigger flag,
                // so a later "play again" waits until throbbing resumes.
                data.instances[0].nFrame = 0;
                data.instances[0].scale.X = 1;
                data.instances[0].scale.Y = 1;
                data.instances[0].currState = State_Neutral;
            }

            //if we get this message          
            if (currMessage.sParamA == "play again")
            {
                bTriggersPressed = true;
            }
        }
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            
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
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }                
        public void State_ThrobUp(ref SpriteData data, ref SpriteInstance instance)
        {
            if (bItemGrowing)
            {
                instance.scale.X += fScaleAmt;
                instance.scale.Y += fScaleAmt;
                // Example: from 1.0, adding 0.015 per update reaches the 1.15 cap after about 10
                // updates; from 0.75 it takes about 27.
                if (instance.scale.X >= 1.15f)
                {
                    instance.scale.X = 1.15f;
                    instance.scale.Y = 1.15f;
                    bItemGrowing = false;
                    instance.currState = State_ThrobDown;
                    instance.bNewState = true;
                }
            }
            // Checked after scaling, so the restart happens on the same update the flag is seen
            // and its Neutral state stands.
            CheckForEntry(ref data, ref instance);
        }
        public void State_ThrobDown(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X -= fScaleAmt;
            instance.scale.Y -= fScaleAmt;
            if (instance.scale.X <= .75f)
            {
                instance.scale.X = .75f;
                instance.scale.Y = .75f;
                bItemGrowing = true;
                instance.currState = State_ThrobUp;
                instance.bNewState = true;
            }
            CheckForEntry(ref data, ref instance);
        }
        /// <summary>
        /// All three score values are zeroed so that neither the live, saved nor displayed score
        /// carries into the new game.
        /// </summary>
        public void CheckForEntry(ref SpriteData data, ref SpriteInstance instance)
        {
            if (bTriggersPressed)
            {
                //reset the score to zero
                GameGuts.nScore = 0;
                GameGuts.nSavedScore = 0;
                GameGuts.nDisplayScore = 0;
                GameGuts.bInTheGame = true;
                // Posts a LoadPlayArea command naming EarthSplashScreen to the cortex, then
                // updates the shared demo and buy-now flags.
                CortexPostOffice.SendMail("Cortex","playagain",(int)MessageType.Command,(int)CommandFunc.LoadPlayArea,  "EarthSplashScreen",null,0,0,0,0);
                GameGuts.bDemoIsOver = false;
                GameGuts.bBuyNow = true;
                // Cleared so the trigger acts only once; State_Neutral then ends the throbbing.
                bTriggersPressed = false;
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
