/*
 * Per-instance data for an exploding bullet: a count of linger frames and its strike sound cue.
 * Each play fetches a fresh "BulletStrike" cue from the given bank. Stopping cuts the cue off
 * immediately, but only if one exists and is playing.
 */
using Microsoft.Xna.Framework.Audio;

namespace explodingbullets
{
    public class ExplosionBulletsData
    {
        public int nExplosionLingerFrames;
        public Cue BulletStrikeCue;

        public void PlayExplodingBulletsSound(ref SoundBank BulletStrikeSoundBank)
        {
            BulletStrikeCue = BulletStrikeSoundBank.GetCue("BulletStrike");
            BulletStrikeCue.Play();
        }

        public void StopExplodingBulletsSound()
        {
            if (BulletStrikeCue != null && BulletStrikeCue.IsPlaying)
            {
                BulletStrikeCue.Stop(AudioStopOptions.Immediate);
            }
        }
    }
}
