/*
 * Runs the bonus count shown with the bonus banner, and instance 0 alone drives all five digit
 * sprites. A "Show Digits" message starts a chain of states. The digits shrink in from 20 times
 * size, then count the bonus up with a beep per step and redraw on each step. When the count ends,
 * the bonus is added to the score and the bonus banner is mailed to hold. After a linger of
 * GameGuts.nBonusLingerFrames updates the digits grow and fade out, then reset nDisplayBonus,
 * nBonus and bWaveComplete and mail the wave banner and wave digits.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Megaloptura;
using Cortex;

namespace bonusdigits
{
    /// <summary>
    /// Counts the bonus up on up to five digit sprites with a beep per step, adds it to the score,
    /// then hands over to the wave banner.
    /// </summary>
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Per-update scale change. Going down from 20 by 0.474 first drops below 1 on about the
        /// 41st update (20 - 41 × 0.474 = 0.566), where it is clamped to 1.
        /// </summary>
        private const float fScaleRate = 0.474f;
        /// <summary>
        /// Set in Initialize from the sprite's "bonusbeep" sound and played on every counting step
        /// of State_SpinUp.
        /// </summary>
        private SoundBank BonusBeep; 
        
        /// <summary>
        /// nDisplayBonus is static, so it is shared by every Brains instance. It is zeroed only
        /// after the fade-out.
        /// </summary>
        private static int nDisplayBonus;
        /// <summary>
        /// Scratch remainder for the digit split. Each multi-digit branch of State_SpinUp sets it
        /// from nDisplayBonus before reading it.
        /// </summary>
        private int nTempBonusDigits = GameGuts.nBonus;
        /// <summary>
        /// Scratch value for the digit being placed, used directly as that sprite's frame index.
        /// </summary>
        private int nDigit;

        public override void Initialize(ref SpriteData data)
        {
            // If several sounds carry this id the last one wins. If none does, BonusBeep stays
            // null.
            for (int ss = 0; ss < data.sounds.Count; ss++)
            {
                if (data.sounds[ss].sID == "bonusbeep")
                {
                    BonusBeep = data.sounds[ss].CortexSoundBank;
                }
            }
           
            // All five digits start transparent, so nothing shows until Show Digits arrives.
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[1].SetAlphaTint(0, 0, 0, 0);
            data.instances[2].SetAlphaTint(0, 0, 0, 0);
            data.instances[3].SetAlphaTint(0, 0, 0, 0);
            data.instances[4].SetAlphaTint(0, 0, 0, 0);

            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
           
        }
        /// <summary>
        /// While a menu is up the method returns before looking at the message, so a Show Digits
        /// sent then is not acted on.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            if (currMessage.sParamA == "Show Digits")
            {
                // The sprites are reset in State_SetUp, which runs on the next Update.
                data.instances[0].currState = State_SetUp ;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            // Only instance 0 runs a state, and that state moves all five sprites through
            // data.instances, so they stay in step.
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
            // All five start at 20 times size and shrink together in State_FadeDigitsOn.
            data.instances[0].Scale(20, 20);
            data.instances[1].Scale(20, 20);
            data.instances[2].Scale(20, 20);
            data.instances[3].Scale(20, 20);
            data.instances[4].Scale(20, 20);
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            // Digits 1 to 4 get full tint but stay hidden. Each is shown only once the count needs
            // it.
            data.instances[1].SetAlphaTint(255, 255, 255, 255);
            data.instances[2].SetAlphaTint(255, 255, 255, 255);
            data.instances[3].SetAlphaTint(255, 255, 255, 255);
            data.instances[4].SetAlphaTint(255, 255, 255, 255);
            data.instances[0].bVisible = true;
            data.instances[1].bVisible = false;
            data.instances[2].bVisible = false;
            data.instances[3].bVisible = false;
            data.instances[4].bVisible = false;
            // Only instance 0 fades in. Its fade state and scale alone decide when counting
            // starts.
            data.instances[0].fFadeState = (int)FadeState.FadeOn;
            // This is the linger count that State_Waiting later counts down before the fade-out.
            data.instances[0].nHealth = GameGuts.nBonusLingerFrames;

            instance.currState = State_FadeDigitsOn;
            instance.bNewState = true;
        }
        
        private void State_FadeDigitsOn(ref SpriteData data, ref SpriteInstance instance)
        {
            data.instances[0].scale.X -= fScaleRate;
            data.instances[0].scale.Y -= fScaleRate;
            data.instances[1].scale.X -= fScaleRate;
            data.instances[1].scale.Y -= fScaleRate;
            data.instances[2].scale.X -= fScaleRate;
            data.instances[2].scale.Y -= fScaleRate;
            data.instances[3].scale.X -= fScaleRate;
            data.instances[3].scale.Y -= fScaleRate;
            data.instances[4].scale.X -= fScaleRate;
            data.instances[4].scale.Y -= fScaleRate;
           
            // Instance 0 stands for all five, since they start at the same scale and shrink by the
            // same step. The clamp then snaps every digit to exactly 1, which the equality test
            // below relies on.
            if (instance.scale.X < 1)
            {

               data.instances[0].Scale(1, 1);
               data.instances[1].Scale(1, 1);
               data.instances[2].Scale(1, 1);
               data.instances[3].Scale(1, 1);
               data.instances[4].Scale(1, 1);
                    
                }
                if (instance.fFadeState == (int)FadeState.None && instance.scale.X == 1)
                {
                    instance.currState = State_SpinUp;
                    instance.bNewState = true;
                }
        }
        private void State_SpinUp(ref SpriteData data, ref SpriteInstance instance)
        {
            // The count climbs by 1 a frame up to 100, then by 10, so long bonuses finish faster.
            // Once it passes 100 it moves in steps of 10 from 100, so it can pass nBonus: a bonus
            // of 105 counts 100 then 110, and the last frame shows 110.
            if (nDisplayBonus < GameGuts.nBonus)
            {
                // One beep per counting update. Example: a bonus of 250 takes 100 steps of 1 then
                // 15 of 10, so 115 beeps, and the next update takes the score branch. A bonus of 0
                // goes straight to that branch with no beep.
                BonusBeep.PlayCue("BonusBeep");
                if (nDisplayBonus < 100)
                {
                    nDisplayBonus += 1;
                }
                else
                {
                    nDisplayBonus += 10; 
                }
            }
            else
            {
                // The whole bonus is added once the count ends, not at each step, so the score
                // does not depend on the count steps.
                GameGuts.nScore += (uint)GameGuts.nBonus;
                // The banner starts its own linger countdown on this message, while this sprite
                // counts instance 0's nHealth in State_Waiting.
                CortexPostOffice.SendMail("bonus", "bonusdigits", (int)MessageType.Command, 0, "Go to Waiting State", null, 0, 0, 0, 0);
                instance.currState = State_Waiting;
                instance.bNewState = true;
                // Returning skips the digit redraw, so the digits keep showing the last counted
                // value through the linger.
                return; 
            }
            
            // nDisplayBonus is split into digits, from the left. Example: 1234 gives 1, 2, 3, 4 on
            // instances 0 to 3. Five sprites allow values up to 99999.
            if (nDisplayBonus > 9999)
            {
                // Five digits. Example: 12345 gives 1 on instance 0, leaving 2345, which splits
                // into 2, 3, 4, 5 on instances 1 to 4.
                nDigit = nDisplayBonus / 10000;
                data.instances[0].nFrame = nDigit;
                nTempBonusDigits = nDisplayBonus - (nDigit * 10000);

                // Each wider branch turns on one more sprite. The count only rises, so no sprite
                // needs hiding before the fade-out.
                data.instances[1].bVisible = true;
                nDigit = nTempBonusDigits / 1000;
                data.instances[1].nFrame = nDigit;
                nTempBonusDigits -= (nDigit * 1000);

                data.instances[2].bVisible = true;
                nDigit = nTempBonusDigits / 100;
                data.instances[2].nFrame = nDigit;
                nTempBonusDigits -= (nDigit * 100);

                data.instances[3].bVisible = true;
                nDigit = nTempBonusDigits / 10;
                data.instances[3].nFrame = nDigit;
                nTempBonusDigits -= (nDigit * 10);


                data.instances[4].bVisible = true;
                data.instances[4].nFrame = nTempBonusDigits;

            }
            else if (nDisplayBonus > 999)
            {
                // Four digits. Example: 1234 gives 1, and the remainder 234 gives 2, 3, 4.
                nDigit = nDisplayBonus / 1000;
                data.instances[0].nFrame = nDigit;
                nTempBonusDigits = nDisplayBonus - (nDigit * 1000);

                data.instances[1].bVisible = true;
                nDigit = nTempBonusDigits / 100;
                data.instances[1].nFrame = nDigit;
                nTempBonusDigits -= (nDigit * 100);

                data.instances[2].bVisible = true;
                nDigit = nTempBonusDigits / 10;
                data.instances[2].nFrame = nDigit;
                nTempBonusDigits -= (nDigit * 10);


                data.instances[3].bVisible = true;
                data.instances[3].nFrame = nTempBonusDigits;

            }
            else if (nDisplayBonus > 99)
            {
                // Three digits. Example: 250 gives 2, and the remainder 50 gives 5 then 0.
                nDigit = nDisplayBonus / 100;
                data.instances[0].nFrame = nDigit;
                nTempBonusDigits = nDisplayBonus - (nDigit * 100);

                data.instances[1].bVisible = true;
                nDigit = nTempBonusDigits / 10;
                data.instances[1].nFrame = nDigit;
                nTempBonusDigits -= (nDigit * 10);


                data.instances[2].bVisible = true;
                data.instances[2].nFrame = nTempBonusDigits;
            }
            else if (nDisplayBonus > 9)
            {
                // Two digits. Example: 47 gives 4 on instance 0 and the remainder 7 on instance 1.
                nDigit = nDisplayBonus / 10;
                data.instances[0].nFrame = nDigit;
                nTempBonusDigits = nDisplayBonus - (nDigit * 10);

                data.instances[1].bVisible = true;
                data.instances[1].nFrame = nTempBonusDigits;
            }
            else
            {
                // One digit: the value itself is the frame of instance 0.
                data.instances[0].nFrame = nDisplayBonus;
            }
        }
        

        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counts down from the value set in State_SetUp. With a linger of L, the fade-out
            // starts on the update after L decrements, so the hold lasts L + 1 updates.
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
            }
            else
            {
                // All five fade out, though State_FadeDigitsOff checks only instance 0's fade
                // state.
                data.instances[0].fFadeState = (int)FadeState.FadeOff;
                data.instances[1].fFadeState = (int)FadeState.FadeOff;
                data.instances[2].fFadeState = (int)FadeState.FadeOff;
                data.instances[3].fFadeState = (int)FadeState.FadeOff;
                data.instances[4].fFadeState = (int)FadeState.FadeOff;

                instance.currState = State_FadeDigitsOff;
                instance.bNewState = true;
            }
        }
        private void State_FadeDigitsOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // The digits grow by the same step they shrank by, so the zoom-out mirrors the
            // zoom-in.
            data.instances[0].scale.X += fScaleRate;
            data.instances[0].scale.Y += fScaleRate;
            data.instances[1].scale.X += fScaleRate;
            data.instances[1].scale.Y += fScaleRate;
            data.instances[2].scale.X += fScaleRate;
            data.instances[2].scale.Y += fScaleRate;
            data.instances[3].scale.X += fScaleRate;
            data.instances[3].scale.Y += fScaleRate;
            data.instances[4].scale.X += fScaleRate;
            data.instances[4].scale.Y += fScaleRate;

            // When the fade ends, the frames and counters are reset for the next bonus. Then the
            // wave banner and wave digits are started together.
            if (instance.fFadeState == (int)FadeState.None)
            {
                // Hiding every digit and zeroing its frame means the next count starts with no
                // stale digits showing.
                data.instances[0].bVisible = false;
                data.instances[0].nFrame = 0;
                data.instances[1].bVisible = false;
                data.instances[1].nFrame = 0;
                data.instances[2].bVisible = false;
                data.instances[2].nFrame = 0;
                data.instances[3].bVisible = false;
                data.instances[3].nFrame = 0;
                data.instances[4].bVisible = false;
                data.instances[4].nFrame = 0;
                data.instances[0].nHealth = GameGuts.nBonusLingerFrames;
                // nDisplayBonus is static, so zeroing it here makes the next count start from 0.
                // Clearing nBonus and bWaveComplete closes the finished wave's bonus.
                GameGuts.bWaveComplete = false;
                GameGuts.nBonus = 0;
                nDisplayBonus = 0;
                nDigit = 0;
                
                instance.currState = Neutral;
                instance.bNewState = true;
                
               
                // These mails hand control to the wave display. This brain then idles in Neutral
                // until the next Show Digits.
                CortexPostOffice.SendMail("wave", "bonusdigits", (int)MessageType.Command, 0, "Show Wave", null, 0, 0, 0, 0);
                CortexPostOffice.SendMail("wavedigits", "bonusdigits", (int)MessageType.Command, 0, "Show Wave Digits", null, 0, 0, 0, 0);
                instance.currState = Neutral;
                instance.bNewState = true;
               
            }
        }
    }
}
