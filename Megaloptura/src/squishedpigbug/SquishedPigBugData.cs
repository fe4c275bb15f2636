/*
 * Per-instance data for a squished pig bug, attached through the instance's extra field: its spawn
 * column, two counters, and a death sound cue it can play and stop.
 */
using Microsoft.Xna.Framework.Audio;

namespace squishedpigbug
{
    //HOLDS DATA PECULIAR TO PigBugs
    //VIA INTANCE.EXTRA

    public class SquishedPigBugData
    {
        public Cue PigBugDeathCue;

        public int nSpawnColumn;
        public int nDeathClock;
        public int nPausing;

        public void PlayPigBugDeathSound(ref SoundBank PigBugDeathSoundBank)
        {
            // A new cue is fetched on each call and replaces the previous reference.
            PigBugDeathCue = PigBugDeathSoundBank.GetCue("PigBugDeath");
            PigBugDeathCue.Play();
        }

        public void StopPigBugDeathSound()
        {
            // The null check covers a stop before any play.
            if (PigBugDeathCue != null)
                if (PigBugDeathCue.IsPlaying)
                    PigBugDeathCue.Stop(AudioStopOptions.Immediate);
        }

    }
}
