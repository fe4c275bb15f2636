/*
 * Per-instance holder for the nuke sound cue. Playing fetches a new "Nuke" cue from the given
 * bank. Stopping halts the cue immediately if it is playing.
 */
using Microsoft.Xna.Framework.Audio;

namespace flashfade
{
    public class FlashFadeData
    {
        public Cue NukeCue;

        public void PlayNukeSound(ref SoundBank NukeSoundBank)
        {
            NukeCue = NukeSoundBank.GetCue("Nuke");
            NukeCue.Play();
        }

        public void StopNukeSound()
        {
            if (NukeCue != null && NukeCue.IsPlaying)
            {
                NukeCue.Stop(AudioStopOptions.Immediate);
            }
        }
    }
}
