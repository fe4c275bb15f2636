/*
 * Plays the "Explosion" cue from a sound bank and keeps it in ExplosionCue so it can later be cut
 * off at once; stopping does nothing if no cue was started or it has already finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Cortex;
using Megaloptura;

namespace flashscreen
{
    public class FlashScreenData
    {
        public Cue ExplosionCue; 
        public void PlayExplosionSound(ref SoundBank ExplosionSoundBank)
        {

            ExplosionCue = ExplosionSoundBank.GetCue("Explosion");
            ExplosionCue.Play();
        }
        public void StopExplosionSound()
        {
            if (ExplosionCue != null)
            {
                if (ExplosionCue.IsPlaying)
                {
                    ExplosionCue.Stop(AudioStopOptions.Immediate);
                }
            }
        }
    }

   
}
