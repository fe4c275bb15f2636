/*
 * Plays the slowed-down announcement. On "Show Slowed Down", instance 0 plays a sound cue, shrinks
 * from scale 20 to 1 while fading on, holds for 30 frames, then grows while fading off and is
 * hidden. Fade progress is read through fFadeState, which these states set but never step
 * themselves.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Megaloptura;

namespace sloweddownphrase
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Scale change per frame. Starting from 20, the shrink takes 41 frames: 20 − 40 × 0.474 is
        /// 1.04, and the next step drops below 1.
        /// </summary>
        const float fScaleRate = 0.474f;

        SoundBank SlowedDown;
        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.sounds.Count; i++)
            {
                // If several sounds have the ID "sloweddown", the last one wins. SetUp calls
                // PlayCue on it, so the sprite data needs one.
                if (data.sounds[i].sID == "sloweddown") SlowedDown = data.sounds[i].CortexSoundBank;
            }
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
            data.instances[0].nTintStep = 6;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;

            if (currMessage.sParamA == "Show Slowed Down")
            {
                data.instances[0].currState = SetUp;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            // Every instance runs its own state here, not only the first. The message only
            // restarts instance 0.
            instance.currState(ref data, ref instance);
        }


        void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {

        }


        void SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.Scale(20.0f, 20.0f);
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;
            instance.nHealth = 30;

            SlowedDown.PlayCue("SlowedDown");

            instance.currState = FadeSlowedDownOn;
            instance.bNewState = true;
        }

        void FadeSlowedDownOn(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X -= fScaleRate;
            instance.scale.Y -= fScaleRate;
            // Clamping to exactly 1.0 is what lets the exact equality test below succeed despite
            // the float steps.
            if (instance.scale.X < 1.0f)
            {
                instance.Scale(1.0f, 1.0f);
            }

            // Both the fade and the shrink must be finished before the hold begins.
            if (instance.fFadeState == (int)FadeState.None && instance.scale.X == 1.0f)
            {
                instance.currState = Waiting;
                instance.bNewState = true;
            }
        }

        void Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // nHealth, set to 30 in SetUp, counts the hold. The fade-off starts on the 31st frame.
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
                if (instance.nHealth == 15)
                    return;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;

                instance.currState = FadeSlowedDownOff;
                instance.bNewState = true;
            }
        }

        void FadeSlowedDownOff(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X += fScaleRate;
            instance.scale.Y += fScaleRate;

            // The scale keeps growing each frame, with no upper clamp, until the fade reports
            // done.
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = Neutral;
                instance.bNewState = true;
                instance.bVisible = false;
            }
        }

    }
}
