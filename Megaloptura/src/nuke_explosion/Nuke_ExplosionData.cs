/*
 * Per-instance data for a nuke explosion sprite: a wait time, a frame count and a boom cue. Each
 * play fetches a fresh "Boom" cue from the given bank, and stopping cuts it off immediately if it
 * is playing.
 */
using Microsoft.Xna.Framework.Audio;
using Cortex;

namespace nuke_explosion
{
    public class Nuke_ExplosionData
    {
        public int nExplosionWaitTime;
        public Cue BoomCue;
        public int nFramesCount;

        public void PlayNuke_ExplosionSound(ref SoundBank BoomSoundBank)
        {
            BoomCue = BoomSoundBank.GetCue("Boom");
            BoomCue.Play();
        }

        public void StopNuke_ExplosionSound()
        {
            if (BoomCue != null && BoomCue.IsPlaying)
            {
                BoomCue.Stop(AudioStopOptions.Immediate);
            }
        }
    }
}
