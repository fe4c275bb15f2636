/*
 * Per-bug state stored on each megabug instance's extra field. It holds the spawn column that
 * indexes the GameGuts column arrays, plus the counters the state methods share: nDeathClock for
 * the nuke delay, nKnockedBack for completed recoils, and nPausing, reused as a tick counter by
 * several states.
 */
namespace megabug
{
    public class MegaBugData
    {
        public Microsoft.Xna.Framework.Audio.Cue MegaBugStep1Cue;
        public Microsoft.Xna.Framework.Audio.Cue MegaBugHissCue;
        public int nSpawnColumn;
        public int nDeathClock;
        public int nKnockedBack;
        public int nPausing;

        /// <summary>
        /// Fetches a new cue by name from the given bank on each call and plays it; the matching
        /// stop method halts the cue immediately, and only while it is playing.
        /// </summary>
        public void PlayMegaBugStep1Sound(ref Microsoft.Xna.Framework.Audio.SoundBank MegaBugStepSoundBank)
        {
            MegaBugStep1Cue = MegaBugStepSoundBank.GetCue("MegaBugStep");
            MegaBugStep1Cue.Play();
        }

        public void StopMegaBugStep1Sound()
        {
            if (MegaBugStep1Cue != null && MegaBugStep1Cue.IsPlaying)
            {
                MegaBugStep1Cue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            }
        }

        public void PlayMegaBugHissSound(ref Microsoft.Xna.Framework.Audio.SoundBank MegaBugHissSoundBank)
        {
            MegaBugHissCue = MegaBugHissSoundBank.GetCue("MegaBugHiss");
            MegaBugHissCue.Play();
        }

        public void StopMegaBugHissSound()
        {
            if (MegaBugHissCue != null && MegaBugHissCue.IsPlaying)
            {
                MegaBugHissCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            }
        }

    }
}
