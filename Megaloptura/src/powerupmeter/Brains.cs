/*
 * Power-up meter driven by mail. "Show Meter" resets instance 0 to frame 0 and starts a fade-in.
 * After that, State_UpdateMeter runs GameGuts.UpdatePowerUps each update and steps the frame as
 * GameGuts.nPowerUpTimer falls. The meter fades out and clears GameGuts.bPowerUpMeter on "Stop
 * Meter", when the timer reaches 0, or when the wave is lost or complete. Nothing runs while a
 * menu is active.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

using Megaloptura;

namespace powerupmeter
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].currState = State_Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            if (currMessage.sParamA == "Show Meter")
            {
                data.instances[0].nFrame = 0;
                data.instances[0].currState = State_FadeMeterOn;
                data.instances[0].bNewState = true;
            }
            else if (currMessage.sParamA == "Stop Meter")
            {
                data.instances[0].currState = State_FadeMeterOff;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }
            // Only instance 0 runs the states, matching the message handlers, which act on
            // instance 0 only.
            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_FadeMeterOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // A wave that ends before the fade-in starts goes straight to fading off.
            if ((GameGuts.bPlayerLost) || (GameGuts.bWaveComplete))
            {
                instance.currState = State_FadeMeterOff;
                instance.bNewState = true;
                return;
            }
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;
            instance.currState = State_UpdateMeter;
            instance.bNewState = true;
        }

        private void State_UpdateMeter(ref SpriteData data, ref SpriteInstance instance)
        {
            GameGuts.UpdatePowerUps();
            if ((GameGuts.bPlayerLost) || (GameGuts.bWaveComplete))
            {
                instance.currState = State_FadeMeterOff;
                instance.bNewState = true;
                return;
            }
            // The frame steps once each time the positive timer lands on a multiple of 180, which
            // is three seconds at 60 updates per second. A timer of 1800 can pass ten such values,
            // 1800 down to 180, so the clamp holds the last frame at 9.
            if (((GameGuts.nPowerUpTimer % (60 * 3)) == 0) && (GameGuts.nPowerUpTimer > 0))
            {
                instance.nFrame++;
                if (instance.nFrame > 9)
                {
                    instance.nFrame = 9;
                }
            }
            else if (GameGuts.nPowerUpTimer == 0)
            {
                instance.currState = State_FadeMeterOff;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Lasts one update: it starts the fade-off, clears the meter flag and goes idle.
        /// </summary>
        private void State_FadeMeterOff(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.fFadeState = (int)FadeState.FadeOff;
            GameGuts.bPowerUpMeter = false;
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }
    }
}
