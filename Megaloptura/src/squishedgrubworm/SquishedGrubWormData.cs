using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace squishedgrubworm
{
    /// <summary>
    /// SquishedGrubWormData - Class to hold all of the data belonging to a squished GrubWorm instance.
    /// </summary>
    public class SquishedGrubWormData
    {
        /// <summary>
        /// Per-instance data for squished grubworm remains.
        /// </summary>
        public Cue GrubWormDeathCue;

        public int nPausing;

        #region Sound Stuff

        public void PlayGrubWormDeathSound(ref SoundBank GrubWormDeathSoundBank)
        {
            // Keeps only the latest cue, so a stop affects the last one played.
            this.GrubWormDeathCue = GrubWormDeathSoundBank.GetCue("GrubWormDeath");
            this.GrubWormDeathCue.Play();
        }

        public void StopGrubWormDeathSound()
        {
            // Safe to call before any play, as the cue may still be null.
            if ((GrubWormDeathCue != null) && (GrubWormDeathCue.IsPlaying))
            {
                GrubWormDeathCue.Stop(AudioStopOptions.Immediate);
            }
        }

        #endregion
    }
}
