/*
 * Shows the current wave number as up to three digit sprites, instances 0 to 2, each drawing one
 * digit through its frame index. A "Show Wave Digits" message starts the sequence. Only instance 0
 * runs the state machine, and its scale, fade state and nHealth decide every transition, while the
 * same spin and scale steps are applied to all three. The digits spin in from an angle of 672 at
 * twenty times size, hold for 120 frames, then spin and grow while fading off. At the end, the
 * code hides the digits, clears GameGuts.bPlayerLost and bWaitState, and mails "Start Spawning" to
 * background.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Cortex;
using Megaloptura;

namespace wavedigits
{
    public class Brains : CortexBrain
    {
        private float fAngle = 672;
        private const float fScaleRate = 0.474f;
        private const float fRotateRate = -16;
        private int nDigit;
        /// <summary>
        /// Working copy of the wave number, which State_SetUp refills and then strips digit by
        /// digit.
        /// </summary>
        private int nTempWaveDigits = GameGuts.nWave;

        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
            data.instances[0].nTintStep = 6;
        }
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            if (currMessage.sParamA == "Show Wave Digits")
            {
                data.instances[0].currState = State_SetUp;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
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
        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            fAngle = 672;
            // All three digits are scaled and rotated even when the wave number has fewer digits;
            // only the instances that hold a digit get a transparent tint and FadeOn.
            data.instances[0].Scale(20f, 20f);
            data.instances[1].Scale(20f, 20f);
            data.instances[2].Scale(20f, 20f);
            data.instances[0].Rotate(fAngle);
            data.instances[1].Rotate(fAngle);
            data.instances[2].Rotate(fAngle);
            nTempWaveDigits = GameGuts.nWave;
            data.instances[0].nHealth = 120;
            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[0].fFadeState = (int)FadeState.FadeOn;

            // Splits the wave number into digits from the left, one per instance. For wave 123,
            // instance 0 shows 1 and 23 remains, instance 1 shows 2 and 3 remains, and instance 2
            // shows 3. For wave 47, instances 0 and 1 show 4 and 7; for wave 5, only instance 0 is
            // set.
            if (GameGuts.nWave > 99)
            {
                nDigit = GameGuts.nWave / 100;
                data.instances[0].nFrame = nDigit;
                nTempWaveDigits -= (nDigit * 100);

                data.instances[1].SetAlphaTint(0, 0, 0, 0);
                data.instances[1].fFadeState = (int)FadeState.FadeOn;
                nDigit = nTempWaveDigits / 10;
                data.instances[1].nFrame = nDigit;
                nTempWaveDigits -= (nDigit * 10);

                data.instances[2].SetAlphaTint(0, 0, 0, 0);
                data.instances[2].fFadeState = (int)FadeState.FadeOn;
                data.instances[2].nFrame = nTempWaveDigits;
            }
            else if (GameGuts.nWave > 9)
            {
                nDigit = nTempWaveDigits / 10;
                data.instances[0].nFrame = nDigit;
                nTempWaveDigits -= (nDigit * 10); 

                data.instances[1].SetAlphaTint(0, 0, 0, 0);
                data.instances[1].fFadeState = (int)FadeState.FadeOn;
                data.instances[1].nFrame = nTempWaveDigits;
            }
            else
            {
                data.instances[0].nFrame = nTempWaveDigits;
            }
           
            instance.currState = State_FadeDigitsOn;
            instance.bNewState = true;
        }
        private void State_FadeDigitsOn(ref SpriteData data, ref SpriteInstance instance)
        {
            fAngle += fRotateRate;
            if (fAngle < 0)
            {
                fAngle = 0;
            }
            data.instances[0].Rotate(fAngle);
            data.instances[1].Rotate(fAngle);
            data.instances[2].Rotate(fAngle);

            // All three digits shrink by the same step each frame. Instance 0's scale alone
            // decides when all are clamped to 1, which takes 41 frames from 20.
            data.instances[0].scale.X -= fScaleRate;
            data.instances[0].scale.Y -= fScaleRate;
            data.instances[1].scale.X -= fScaleRate;
            data.instances[1].scale.Y -= fScaleRate;
            data.instances[2].scale.X -= fScaleRate;
            data.instances[2].scale.Y -= fScaleRate;
            if (instance.scale.X < 1)
            {

                data.instances[0].Scale(1,1);
                data.instances[1].Scale(1,1);
                data.instances[2].Scale(1,1);
                
            }
            // Moves on once instance 0's fade reports None and its scale is exactly 1; the other
            // digits' fades are not checked.
            if (instance.fFadeState == (int)FadeState.None && instance.scale.X == 1)
            {
                fAngle = 0;
                data.instances[0].Rotate(fAngle);
                data.instances[1].Rotate(fAngle);
                data.instances[2].Rotate(fAngle); 
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }
        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counts down instance 0's nHealth of 120 as the hold. Nothing resets it here, so
            // State_SetUp refills it before each showing.
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
            }
            else
            {
                data.instances[0].fFadeState = (int)FadeState.FadeOff;
                data.instances[1].fFadeState = (int)FadeState.FadeOff;
                data.instances[2].fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeDigitsOff;
                instance.bNewState = true;
            }
        }
        private void State_FadeDigitsOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // The fAngle left at 0 by the spin-in keeps falling by 16, so the negated rotation
            // values run 16, 32, 48 and so on.
            fAngle += fRotateRate;
            data.instances[0].Rotate(-fAngle);
            data.instances[1].Rotate(-fAngle);
            data.instances[2].Rotate(-fAngle);

            data.instances[0].scale.X += fScaleRate;
            data.instances[0].scale.Y += fScaleRate;
            data.instances[1].scale.X += fScaleRate;
            data.instances[1].scale.Y += fScaleRate;
            data.instances[2].scale.X += fScaleRate;
            data.instances[2].scale.Y += fScaleRate;

            // Runs once, when instance 0's fade ends. The digits are hidden and spawning is
            // requested from background, and clearing bWaitState ends the wait that the bonus
            // brain raised on Show Bonus.
            if (instance.fFadeState == (int)FadeState.None)
            {
                data.instances[0].bVisible = false;
                data.instances[1].bVisible = false;
                data.instances[2].bVisible = false;

                GameGuts.bPlayerLost = false;
                CortexPostOffice.SendMail("background", "wavedigits", (int)MessageType.Command, 0, "Start Spawning", null, 0, 0, 0, 0);
                instance.currState = Neutral;
                instance.bNewState = true;
                GameGuts.bWaitState = false;
            }
        }
    }
}
