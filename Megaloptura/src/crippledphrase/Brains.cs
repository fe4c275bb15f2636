/*
 * Plays the "crippled" phrase on instance 0. A "Show Crippled" message moves it to SetUp, which
 * plays the sound, starts a fade-in and sets scale 20. FadeCrippledOn then shrinks it to 1,
 * Waiting holds it, and FadeCrippledOff grows it while fading out, then hides it. Update runs the
 * current state delegate unless a menu is open, and both fade states move on only when fFadeState
 * reads None again.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Megaloptura;

namespace crippledphrase
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Scale step per update. Shrinking from 20 reaches 1.04 after 40 steps and drops below 1
        /// on the 41st, where it is clamped to exactly 1.
        /// </summary>
        private const float fScaleRate = 0.474f;

        private SoundBank Crippled;

        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.sounds.Count; ++i)
            {
                if (data.sounds[i].sID == "crippled")
                {
                    Crippled = data.sounds[i].CortexSoundBank;
                    continue;
                }
            }
            // Instance 0 must exist when Initialize runs; it stays idle until shown.
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;

            // Restarts instance 0 from SetUp even if a showing is already under way.
            if (currMessage.sParamA == "Show Crippled")
            {
                data.instances[0].currState = SetUp;
                data.instances[0].bNewState = true;
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            instance.currState(ref data, ref instance);
        }
        private void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.Scale(20f, 20f);
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;
            // nHealth serves as the hold counter: Waiting counts 30 down to 0 and starts the
            // fade-off on the 31st update.
            instance.nHealth = 30;
            Crippled.PlayCue("Crippled");
            instance.currState = FadeCrippledOn;
            instance.bNewState = true;
        }

        private void FadeCrippledOn(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X -= fScaleRate;
            instance.scale.Y -= fScaleRate;
            if (instance.scale.X < 1f)
            {
                instance.Scale(1f, 1f);
            }
            // The exact comparison with 1 holds because of the clamp above. Both the fade-in and
            // the shrink must be finished before waiting starts.
            if ((instance.fFadeState == (int)FadeState.None) && (instance.scale.X == 1f))
            {
                instance.currState = Waiting;
                instance.bNewState = true;
            }
        }

        private void Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = FadeCrippledOff;
                instance.bNewState = true;
            }
        }

        private void FadeCrippledOff(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X += fScaleRate;
            instance.scale.Y += fScaleRate;
            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = Neutral;
                instance.bNewState = true;
                instance.bVisible = false;
            }
        }
    }
}
