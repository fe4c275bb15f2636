using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

/// <summary>
/// Per-instance state that PowerUpBrain hangs on SpriteInstance.extra.
/// </summary>
public class PowerUpData
{
    public int nPUTimer;        // How long this powerup will be around if player doesn't pop it
    public int nPUColumn;       // Column this POwerUp is in
    public int nFadeTimer;      // Timer for fade out after player loses

    public Cue Powerup_PopCue;
    public Cue PowerUpActivatedCue;

    /// <summary>
    /// The cue is kept so it can be stopped later. A second play replaces the reference without
    /// stopping the earlier cue.
    /// </summary>
    public void PlayPowerup_PopSound(ref SoundBank Powerup_PopSoundBank)
    {
        Powerup_PopCue = Powerup_PopSoundBank.GetCue("Powerup_Pop");
        Powerup_PopCue.Play();
    }

    /// <summary>
    /// Does nothing if no cue was played or the cue has already finished.
    /// </summary>
    public void StopPowerup_PopSound()
    {
        if (Powerup_PopCue != null)
        {
            if (Powerup_PopCue.IsPlaying)
            {
                Powerup_PopCue.Stop(AudioStopOptions.Immediate);
            }
        }
    }

    public void PlayPowerUpActivatedSound(ref SoundBank PowerUpActivated)
    {
        PowerUpActivatedCue = PowerUpActivated.GetCue("PowerUpActivated");
        PowerUpActivatedCue.Play();
    }

    public void StopPowerUpActivatedSound()
    {
        if (PowerUpActivatedCue != null)
        {
            if (PowerUpActivatedCue.IsPlaying)
            {
                PowerUpActivatedCue.Stop(AudioStopOptions.Immediate);
            }
        }
    }
}
