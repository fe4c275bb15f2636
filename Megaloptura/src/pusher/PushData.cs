/*
 * Keeps one pusher's sound cues and the helpers that start and stop them. Each Play method asks
 * the passed sound bank for a fresh cue by a fixed name, stores it in its field and starts it. The
 * matching Stop method halts that stored cue at once, but only if it exists and is still playing.
 * Only the retracting sound is guarded against being started again while already on, through
 * bRetractorPlaying.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;


using Megaloptura;

namespace pusher
{
    public class PushData
    {
        /// <summary>
        /// Each cue field holds the last cue its Play method fetched; a second Play call replaces
        /// the reference, so the Stop method can only reach the newest cue.
        /// </summary>
        public Cue PushingCue;
        public Cue RetractingCue;
        public Cue ParkingCue;
        public Cue PusherHitCue;
        /// <summary>
        /// Set by PlayRetractorSound and cleared only by StopRetractorSound, so repeated retract
        /// calls start a single cue rather than one per call.
        /// </summary>
        public bool bRetractorPlaying;
        public int nPusherLength;

        //Crippled Pusher Stuff
        public Cue CrippledCue;
        public Cue CrippledPusherPushingCue;
        public bool bBackAtStart;
        public int nCrippledTimer;

        public Cue Gun_FireCue;
        public void PlayPusherSound(ref SoundBank PusherSoundBank)
        {
            PushingCue = PusherSoundBank.GetCue("PusherPushing");
            PushingCue.Play();
        }
        public void StopPusherSound()
        {
            // Skips a field that is still null because Play never ran, and a cue that has already
            // ended on its own.
            if (PushingCue != null && PushingCue.IsPlaying)
            {
                PushingCue.Stop(AudioStopOptions.Immediate);
            }
        }
        public void PlayRetractorSound(ref SoundBank RetractorSoundBank)
        {
            // Ignores the call while a retract cue is marked as on, even if that cue has since
            // ended by itself, until StopRetractorSound clears the flag.
            if (bRetractorPlaying == false)
            {
                RetractingCue = RetractorSoundBank.GetCue("PusherRetracting");
                RetractingCue.Play();
                bRetractorPlaying = true;
            }
        }
        public void StopRetractorSound()
        {
            if (RetractingCue != null && RetractingCue.IsPlaying)
            {
                RetractingCue.Stop(AudioStopOptions.Immediate);
            }
            // Cleared outside the check, so a cue that ended or was never fetched still lets the
            // next PlayRetractorSound start.
            bRetractorPlaying = false;
        }

        public void PlayParkingSound(ref SoundBank ParkingSoundBank)
        {
            ParkingCue = ParkingSoundBank.GetCue("PusherParking");
            ParkingCue.Play();
        }
        public void StopParkingSound()
        {
            if (ParkingCue != null && ParkingCue.IsPlaying)
            {
                ParkingCue.Stop(AudioStopOptions.Immediate);
            }
        }

        //----Crippled Pusher------
        public void PlayCrippledPusherSound(ref SoundBank CrippledSoundBank)
        {
            CrippledCue = CrippledSoundBank.GetCue("CrippledPusher");
            CrippledCue.Play();
        }
        public void StopCrippledPusherSound()
        {
            if (CrippledCue != null && CrippledCue.IsPlaying)
            {
                CrippledCue.Stop(AudioStopOptions.Immediate);
            }
        }

        //------Crippled pusher pushing-----
        public void PlayCrippledPusherPushingSound(ref SoundBank CrippledPusherSoundBank)
        {
            CrippledPusherPushingCue = CrippledPusherSoundBank.GetCue("CrippledPusherPushing");
            CrippledPusherPushingCue.Play();
        }
        public void StopCrippledPusherPushingSound()
        {
            if (CrippledPusherPushingCue != null && CrippledPusherPushingCue.IsPlaying)
            {
                CrippledPusherPushingCue.Stop(AudioStopOptions.Immediate);
            }
        }


        //------Gun Gun_Fire-----
        public void PlayGun_FireSound(ref SoundBank Gun_FireSoundBank)
        {
            Gun_FireCue = Gun_FireSoundBank.GetCue("Gun_Fire");
            Gun_FireCue.Play();
        }
        public void StopGun_FireSound()
        {
            if (Gun_FireCue != null && Gun_FireCue.IsPlaying)
            {
                Gun_FireCue.Stop(AudioStopOptions.Immediate);
            }
        }

        //====Pusher Hit Sound=========
        public void PlayPusherHitSound(ref SoundBank PusherHitSoundBank)
        {
            PusherHitCue = PusherHitSoundBank.GetCue("PusherHit");
            PusherHitCue.Play();
        }
        public void StopPusherHitSound()
        {
            if (PusherHitCue != null && PusherHitCue.IsPlaying)
            {
                PusherHitCue.Stop(AudioStopOptions.Immediate);
            }
        }
    }
}
