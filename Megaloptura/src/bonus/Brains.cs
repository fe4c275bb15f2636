/*
 * Runs the between-waves bonus display as a state machine stored in instance 0's currState
 * delegate. A "Show Bonus" message raises GameGuts.bWaitState and starts setup, which also sets
 * bBetweenLevels. The sprite then shrinks from twenty times size while fading on, and idles in
 * Neutral. A separate "Go to Waiting State" message starts a linger countdown, after which the
 * sprite grows while fading off. When the fade-off ends, the code saves the score, clears the
 * spawn flags and, after wave 4, ends the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Cortex;
using Megaloptura; 

namespace bonus
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Per-frame size step. From 20, the scale drops below 1 on frame 41 (20 - 41 × 0.474 =
        /// 0.566), and the clamp then pins it at 1.
        /// </summary>
        private const float fScaleRate = 0.474f;

        public override void Initialize(ref SpriteData data)
        {

            // Starts transparent and idle, so nothing shows until Show Bonus arrives.
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
            
        }
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // While the menu is open, this brain ignores messages and skips its updates.
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            if (currMessage.sParamA == "Show Bonus")
            {
                data.instances[0].currState = State_SetUp;
                data.instances[0].bNewState = true;
                GameGuts.bWaitState = true;
            }
            else if(currMessage.sParamA == "Go to Waiting State")
            {
                data.instances[0].currState = State_Waiting;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            // Only instance 0 runs the state machine.
            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        private void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }
        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            GameGuts.bBetweenLevels = true;
            instance.Scale(20, 20);
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;
            // nHealth is reused as the linger countdown that State_Waiting decrements.
            instance.nHealth = GameGuts.nBonusLingerFrames;
            instance.currState = State_FadeBonusOn;
            instance.bNewState = true;
        }
        private void State_FadeBonusOn(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X -= fScaleRate;
            instance.scale.Y -= fScaleRate;
            if (instance.scale.X < 1)
            {
                instance.Scale(1, 1);
            }
            // Exits once the fade reports None and the clamp has set scale to exactly 1. The
            // sprite then idles until Go to Waiting State arrives.
            if (instance.fFadeState == (int)FadeState.None && instance.scale.X == 1)
            {
                instance.currState = Neutral;
                instance.bNewState = true;
            }
        }
        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // A linger count of N gives N frames of waiting and starts the fade-off on frame N +
            // 1.
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.nHealth = GameGuts.nBonusLingerFrames;
                instance.currState = State_FadeBonusOff;
                instance.bNewState = true;
            }
        }
        private void State_FadeBonusOff(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X += fScaleRate;
            instance.scale.Y += fScaleRate;
            // The sprite keeps growing every frame until the fade reports None. The bookkeeping
            // below then runs once before the state returns to Neutral.
            if (instance.fFadeState == (int)FadeState.None)
            {
                
                GameGuts.bSpawnedDblPusher = false;
                GameGuts.bSpawnedCrippler = false;
                GameGuts.nSavedScore = GameGuts.nScore;

                if (GameGuts.nWave == 4)
                {
                    CortexPostOffice.SendMail("Cortex", "bonus", 1, 1, "BuyNow", null, 0, 0, 0, 0);
                    GameGuts.ResetGame();
                    GameGuts.bInTheGame = false;
                    // Over from here, as at game over, so a held Space cannot skip BuyNow.
                    GameGuts.bDemoIsOver = true;
                
                }
                instance.currState = Neutral;
                instance.bNewState = true;
            }
        }
 
    }
}
