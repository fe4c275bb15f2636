using System;
using System.Linq;
using Cortex;
using Megaloptura;
using Microsoft.Xna.Framework.Audio;

namespace gameover
{
    /// <summary>
    /// Runs the game-over sequence on instance 0: fade overlay in, grow and fade both texts, fade
    /// out, then offer the bonus and reset the game.
    /// </summary>
    public class Brains : CortexBrain
    {

        SoundBank GameOver;
        SoundBank YouLose;

        public override void Initialize(ref SpriteData data)
        {
            //Find the sounds
            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "gameover")
                {
                    GameOver = data.sounds[i].CortexSoundBank;
                }
                else if (data.sounds[i].sID == "youlose")
                {
                    YouLose = data.sounds[i].CortexSoundBank;
                }
            }
            // Only instance 0 gets a state; Update runs no other, and at least three instances
            // must exist.
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            if (currMessage.sParamA == "Game has ended")
            {
                // Tells the nukes sprite to stop before the sequence begins.
                CortexPostOffice.SendMail("nukes", "gameover", (int)MessageType.Command, 0,
                                            "Kill Nukes", null, 0, 0, 0, 0);

             
                // Update the instance
                data.instances[0].currState = State_SetUp;
                data.instances[0].bNewState = true;
            }

        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        private void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        //Set initial state for sprite on what it will do.
        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            //Set the wait state because we are forcing the player to look at the game over screen.
            GameGuts.bWaitState = true;

            // Overlay starts fully transparent; fade state 1 fades it in, and the code waits for 0
            // to mean done.
            data.instances[0].SetAlphaTint(0, 0, 0, 0); //Set full transparency
            data.instances[0].bVisible = true;
            data.instances[0].fFadeState = (int)FadeState.FadeOn;//Gonna fade it on.

            //"Game Over" and "You Lose" text
            data.instances[1].bVisible = false;
            data.instances[1].scale.X = 1.0f;
            data.instances[1].scale.Y = 1.0f;

            //Game is over descriptor
            data.instances[2].bVisible = false;
            data.instances[2].scale.X = 1.0f;
            data.instances[2].scale.Y = 1.0f;

            //Play Sounds
            GameGuts.nRandom = new System.Random(System.Guid.NewGuid().GetHashCode());
            // 0 or 1: an even chance of either voice line.
            if (GameGuts.nRandom.Next(0, 2) == 0)
            {
                GameOver.PlayCue("GameOver");
            }
            else
            {
                YouLose.PlayCue("YouLose");
            }


            instance.currState = State_FadeOn;
            instance.bNewState = true;
        }

        //Fade on the overlay.
        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            //Wait till we are done doing to move to the next state.
            if (data.instances[0].fFadeState == (int)FadeState.None)
            {
                //Change the state
                instance.currState = State_ShowOthers;
                instance.bNewState = true;
            }

        }

        //Show the other sprites.
        private void State_ShowOthers(ref SpriteData data, ref SpriteInstance instance)
        {
            data.instances[1].bVisible = true;
            data.instances[2].bVisible = true;
            // Fade state 2 fades the text in; it grows each frame until the fade ends.
            data.instances[2].fFadeState = (int)FadeState.FadeOff;//Make the "Game has ended" text fade on and go from 0-1
            instance.currState = State_FadeNScale2;
            instance.bNewState = true;
        }

        //Fade in and grow "Game has ended" text at the top.
        private void State_FadeNScale2(ref SpriteData data, ref SpriteInstance instance)
        {
            // Grows 0.474 a frame, so the final size depends on how long the fade takes.
            data.instances[2].scale.X += fScaleRate;
            data.instances[2].scale.Y += fScaleRate;

            if (data.instances[2].fFadeState == (int)FadeState.None)
            {
                instance.currState = State_Wait4Sound;
                instance.bNewState = true;
            }
        }


        //Start fading on the first text
        private void State_Wait4Sound(ref SpriteData data, ref SpriteInstance instance)
        {
            data.instances[1].fFadeState = (int)FadeState.FadeOff; //Turn on the fade effect for our first (and biggest) text.

            instance.currState = State_FadeNScale1;
            instance.bNewState = true;
        }

        //Fade in and grow either the "Game Over" or "You Lose" text
        private void State_FadeNScale1(ref SpriteData data, ref SpriteInstance instance)
        {
            data.instances[1].scale.X += fScaleRate;
            data.instances[1].scale.Y += fScaleRate;

            if (data.instances[1].fFadeState == (int)FadeState.None)
            {
                // Both texts are shown; fade state 2 on the overlay starts the fade-out that
                // State_FadeOff waits on.
                data.instances[0].fFadeState = (int)FadeState.FadeOff;
             
                instance.currState = State_FadeOff;
                instance.bNewState = true;
            }
        }

        private void State_FadeOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (data.instances[0].fFadeState == (int)FadeState.None)
            {
              
                // All the sprites are no longer showing.  
                instance.bVisible = false;
                data.instances[1].bVisible = false;
                data.instances[2].bVisible = false;

                //Call for the ads
                CortexPostOffice.SendMail("Cortex", "bonus", 1, 1, "BuyNow", null, 0, 0,0, 0);

                //Save current score until they either watch the ads or close the game.
                GameGuts.nSavedScore = GameGuts.nScore;
                //Finish reseting the game
                GameGuts.ResetGame();
                GameGuts.bInTheGame = false;
                // Over from here, not only once BuyNow loads: a Space held in between would start
                // a game and skip BuyNow.
                GameGuts.bDemoIsOver = true;
 
                instance.currState = Neutral;
                instance.bNewState = true;

            }
        }

        private const float fScaleRate = 0.474f;
    }
}
