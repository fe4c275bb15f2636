/*
 * Drives a one-shot banner sprite that, when mailed "Show DoubleWall", plays a sound and shrinks
 * in from 20 times size while fading on. It then holds, and grows while fading off before it
 * hides. The behaviour is a state machine kept in instance.currState, which Update calls once per
 * update. ProcessMessage only switches it to SetUp, and each state hands off to the next by
 * reassigning currState.
 */
using System;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Cortex;

namespace doublewall
{
    public class Brains : CortexBrain
    {
        //Engine objects
        SoundBank Double;

        //gameplay
        private const float fScaleRate = 0.474f;
        
        /// <summary>
        /// Takes the sound bank whose sID is "double", and the last match wins if several share it;
        /// SetUp plays from this field, so it has to be found here.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "double")
                {
                    Double = data.sounds[i].CortexSoundBank;
                }
            }
            
            //Set up my very basic state machine
            data.instances[0].currState = Neutral;
            data.instances[0].bNewState = true;
            data.instances[0].nTintStep = 6;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            if (currMessage.sParamA == "Show DoubleWall")
            {
                data.instances[0].currState = SetUp;
                data.instances[0].bNewState = true;
            }

        } //PROCESS MESSAGE

        /// <summary>
        /// Nothing runs while the menu is active, so the current state and the Waiting countdown
        /// pause and resume from the same step; ProcessMessage ignores show messages that arrive
        /// during that time.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }
            instance.currState(ref data, ref instance);
        } //UPDATE

        private void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {

        } //NEUTRAL

        private void SetUp(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.Scale(20, 20);
            instance.SetAlphaTint(0, 0, 0, 0);
            instance.fFadeState = (int)FadeState.FadeOn;
            instance.nHealth = 30;
            Double.PlayCue("Double");
            instance.currState = FadeDoubleWallOn;
            instance.bNewState = true;
            
        } //SETUP

        /// <summary>
        /// Scale falls by 0.474 per update from 20, reaching 1.04 after 40 updates and 0.566 after
        /// 41, where it is clamped to exactly 1 so the equality test below can hold. The fade is
        /// not advanced here; this state only waits for fFadeState to reach None.
        /// </summary>
        private void FadeDoubleWallOn(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X -= fScaleRate;
            instance.scale.Y -= fScaleRate;

            if (instance.scale.X < 1)
            {
                instance.Scale(1, 1);
            }
            if (instance.fFadeState == (int)FadeState.None && instance.scale.X == 1)
            {
                instance.currState = Waiting;
                instance.bNewState = true;
            }
        } //FADEDOUBLEWALLON

        /// <summary>
        /// nHealth serves as a hold counter: the 30 set in SetUp gives 30 decrementing updates, and
        /// the update after those starts the fade-off.
        /// </summary>
        private void Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.nHealth > 0)
            {
                instance.nHealth--;
            }
            else
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = FadeDoubleWallOff;
                instance.bNewState = true;
            }
        } // WAITING

        /// <summary>
        /// Keeps growing by 0.474 per update until the fade reports None, then hides the sprite and
        /// parks it in Neutral until the next show message.
        /// </summary>
        private void FadeDoubleWallOff(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X += fScaleRate;
            instance.scale.Y += fScaleRate;

            if (instance.fFadeState == (int)FadeState.None)
            {
                instance.currState = Neutral;
                instance.bNewState = true;
                instance.bVisible = false;
            }
        } //FADEDOUBLEWALLOFF

    }
} //namespace
