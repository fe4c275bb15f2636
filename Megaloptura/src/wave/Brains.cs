/*
 * Animates the wave banner between waves as a state machine held in the instance's currState
 * delegate, started by a "Show Wave" message. Setup copies the next wave's spawn settings from
 * GameGuts.WaveConfigArray into GameGuts. The banner then spins in from an angle of 672 at twenty
 * times size while shrinking and fading on, holds for 120 frames, and spins and grows while fading
 * off. When the fade-off ends, it clears GameGuts.bBetweenLevels, plays GetReady and hides itself.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Cortex;
using Megaloptura; 

namespace wave
{
    public class Brains : CortexBrain
    {
        private const float fScaleRate = 0.474f;
        /// <summary>
        /// Angle step per frame: 672 / 16 = 42 frames take the angle from its start to 0.
        /// </summary>
        private const float fRotateRate = -16;
        private float fAngle = 672;

        private SoundBank GetReady;
        private SoundBank WaveOn;
        private SoundBank WaveWhooshOff;

        public override void Initialize(ref SpriteData data)
        {
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
            data.instances[0].nTintStep = 6;

            // Picks sound banks by sID. A bank whose sID is absent stays null, yet the states play
            // cues from all three banks.
            for (int ss = 0; ss < data.sounds.Count; ss++)
            {
                if (data.sounds[ss].sID == "waveon")
                {
                    WaveOn = data.sounds[ss].CortexSoundBank;
                }
                else if (data.sounds[ss].sID == "wavewhooshoff")
                {
                    WaveWhooshOff = data.sounds[ss].CortexSoundBank;
                }
                else if (data.sounds[ss].sID == "getready")
                {
                    GetReady = data.sounds[ss].CortexSoundBank;
                }
            }
        }
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }

            if (currMessage.sParamA == "Show Wave")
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
            // Runs the state of whichever instance is passed, with no check for instance 0.
            instance.currState(ref data, ref instance);
        }

        private void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }
        private void State_SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            GameGuts.bCrippledPusher = false;

            // Only indices below 40 are read. Each Show Wave otherwise advances the index by one,
            // and once nConfigIndex reaches 40, the values copied last stay in GameGuts for every
            // later wave.
            if (GameGuts.nConfigIndex < 40)
            {
                GameGuts.nBugFrequency[0] = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nBugFrequency[0];
                GameGuts.nBugFrequency[1] = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nBugFrequency[1];
                GameGuts.nBugFrequency[2] = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nBugFrequency[2];
                GameGuts.nMaxBugWeight = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nMaxBugWeight;
                GameGuts.nBugsPerWave = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nBugsPerWave;
                GameGuts.nMaxSpawn = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nMaxSpawn;
                GameGuts.nYPowerUpLimit = GameGuts.WaveConfigArray[GameGuts.nConfigIndex].nYPowerUpLimit;
                GameGuts.nConfigIndex++;
            }

            fAngle = 672;
            instance.Scale(20, 20);
            instance.Rotate(fAngle);
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;
            // nHealth is the hold countdown that State_Waiting uses after the spin-in.
            instance.nHealth = 120;
            WaveOn.PlayCue("WaveOn");
            instance.currState = State_FadeWaveOn;
            instance.bNewState = true;
        }
        private void State_FadeWaveOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // The angle falls by 16 per frame and is clamped at 0, while the scale reaches 1 after
            // 41 frames. The exit test can therefore pass from frame 41 once the fade also reports
            // None, and the exit zeroes any angle left (16 at frame 41).
            fAngle += fRotateRate;
            if (fAngle < 0)
            {
                fAngle = 0;
            }
            instance.Rotate(fAngle);
            instance.scale.X -= fScaleRate;
            instance.scale.Y -= fScaleRate;
            if (instance.scale.X < 1)
            {
                instance.Scale(1, 1);
            }
            if (instance.fFadeState == (int)FadeState.None && instance.scale.X == 1)
            {
                fAngle = 0;
                instance.Rotate(fAngle);
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }
        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
                // The whoosh starts after 90 of the 120 hold frames, so it leads the fade-off by
                // 30 frames.
                if (instance.nHealth == 30)
                {
                    WaveWhooshOff.PlayCue("WaveWhooshOff");
                }
            }
            else
            {
                instance.nHealth = 120;
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeWaveOff;
                instance.bNewState = true;
            }
        }
        private void State_FadeWaveOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // fAngle is 0 on entry and keeps falling by 16, so negating it gives rotation values
            // of 16, 32, 48 and so on.
            fAngle += fRotateRate;
            instance.Rotate(-fAngle);
            instance.scale.X += fScaleRate;
            instance.scale.Y += fScaleRate;
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
                // The handoff happens only on the frame nHealth reaches 30, which is 90 frames
                // into the fade-off, and only if the fade has finished by then.
                if ((instance.nHealth == 30) && (instance.fFadeState == (int)FadeState.None))
                {
                    GameGuts.bBetweenLevels = false;
                    GetReady.PlayCue("GetReady");
                    instance.currState = Neutral;
                    instance.bNewState = true; 
                    instance.bVisible = false;
                }
            }
        }
    }
}
