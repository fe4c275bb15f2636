using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace grubworm
{
    /// <summary>
    /// GrubWormData - Class to hold all of a specific instances data.
    /// </summary>
    public class GrubWormData
    {
        /// <summary>
        /// Per-instance data stored in SpriteInstance.extra and cast back by the brain.
        /// </summary>
        public Cue GrubWormWalkCue;
        public Cue GrubWormKnockbackCue;

        /// <summary>
        /// Column index used for GameGuts.Columns, fPusherY and bSpawnedCol.
        /// </summary>
        public int nSpawnColumn;
        public int nDeathClock;
        /// <summary>
        /// Count of completed knockbacks; once it reaches the brain's limit the next hit kills.
        /// </summary>
        public int nKnockedBack;
        public int nPausing;

        #region Sound Stuff

        /// <summary>
        /// PlayGrubWormWalkSound - Method call to play sound once.
        /// </summary>
        /// <param name="GrubWormWalkSoundBank"></param>
        public void PlayGrubWormWalkSound(ref SoundBank GrubWormWalkSoundBank)
        {
            // Keeps the latest cue so the Stop method can cut it; an earlier cue from a repeat
            // call is no longer held.
            this.GrubWormWalkCue = GrubWormWalkSoundBank.GetCue("GrubWormWalk");
            this.GrubWormWalkCue.Play();
        }

        /// <summary>
        /// StopGrubWormWalkSound - Method call to stop the sound.
        /// </summary>
        public void StopGrubWormWalkSound()
        {
            // Null check covers a stop that comes before any play.
            if ((GrubWormWalkCue != null) && (GrubWormWalkCue.IsPlaying))
            {
                GrubWormWalkCue.Stop(AudioStopOptions.Immediate);
            }
        }

        /// <summary>
        /// PlayGrubWormKnockbackSound - Method call to play sound once.
        /// </summary>
        /// <param name="GrubWormKnockbackSoundBank"></param>
        public void PlayGrubWormKnockbackSound(ref SoundBank GrubWormKnockbackSoundBank)
        {
            // As with the walk cue, only the latest knockback cue is kept.
            this.GrubWormKnockbackCue = GrubWormKnockbackSoundBank.GetCue("GrubWormKnockback");
            this.GrubWormKnockbackCue.Play();
        }

        /// <summary>
        /// StopGrubWormKnockbackSound - Method call to stop the sound.
        /// </summary>
        public void StopGrubWormKnockbackSound()
        {
            if ((GrubWormKnockbackCue != null) && (GrubWormKnockbackCue.IsPlaying))
            {
                GrubWormKnockbackCue.Stop(AudioStopOptions.Immediate);
            }
        }

        #endregion


    }
}
