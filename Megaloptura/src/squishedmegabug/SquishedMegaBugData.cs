/*
 * Per-instance data for a squished megabug: its column, a pause counter, and a cue that
 * PlayMegaBugDiesSound fetches fresh by name and plays, and StopMegaBugDiesSound halts
 * immediately, only while it is playing.
 */
namespace squishedmegabug
{
    public class SquishedMegaBugData
    {
        public Microsoft.Xna.Framework.Audio.Cue MegaBugDiesCue;
        public int nSpawnColumn;
        public int nPausing;

        public void PlayMegaBugDiesSound(ref Microsoft.Xna.Framework.Audio.SoundBank MegaBugDiesSoundBank)
        {
            MegaBugDiesCue = MegaBugDiesSoundBank.GetCue("MegaBugDies");
            MegaBugDiesCue.Play();
        }

        public void StopMegaBugDiesSound()
        {
            if (MegaBugDiesCue != null && MegaBugDiesCue.IsPlaying)
            {
                MegaBugDiesCue.Stop(Microsoft.Xna.Framework.Audio.AudioStopOptions.Immediate);
            }
        }

    }
}
