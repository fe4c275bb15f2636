/*
 * Holds the two sound cues of one squished beetle, the scream and the squish; each is started from
 * a bank the caller supplies and kept so it can later be stopped at once.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using Cortex;
using Megaloptura;

namespace squishedbeetle
{
    public class SquishedBeetleData
    {
        public Cue BeetleScreamingCue;
        public Cue BeetleSquishCue;

        /// <summary>
        /// Each call gets a fresh cue and replaces the stored one, so the stop method only reaches
        /// the most recent cue.
        /// </summary>
        public void PlayBeetleScreamingSound(ref SoundBank BeetleScreamingSoundBank)
        {
            BeetleScreamingCue = BeetleScreamingSoundBank.GetCue("BeetleScreaming");
            BeetleScreamingCue.Play();
        }

        public void StopBeetleScreamingSound()
        {
            // Null when the scream was never played; a finished cue is skipped by the IsPlaying
            // test.
            if (BeetleScreamingCue != null)
                if (BeetleScreamingCue.IsPlaying)
                {
                    BeetleScreamingCue.Stop(AudioStopOptions.Immediate);
                }
        }

        public void PlayBeetleSquishSound(ref SoundBank BeetleSquishSoundBank)
        {
            BeetleSquishCue = BeetleSquishSoundBank.GetCue("BeetleSquish");
            BeetleSquishCue.Play();
        }

        public void StopBeetleSquishSound()
        {
            if (BeetleSquishCue != null)
                if (BeetleSquishCue.IsPlaying)
                {
                    BeetleSquishCue.Stop(AudioStopOptions.Immediate);
                }
        }

    }

}
