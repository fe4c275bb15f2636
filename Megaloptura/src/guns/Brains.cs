/*
 * Makes guns the current power-up when hit, mailing the phrase sprite and the pusher and clearing
 * the guns spawned flag.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;
using Megaloptura;

namespace guns
{
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            // Setting the second pusher to -1 ends an active double-pusher pair, because guns
            // replaces it as the current power-up.
            if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher)
            {
                GameGuts.nSecondActivePusher = -1;
            }
            CortexPostOffice.SendMail("locknloadphrase", "guns", (int)MessageType.Command, 0, "Show Lock N Load Phrase", null, 0, 0, 0, 0);
            CortexPostOffice.SendMail("pusher", "guns", (int)MessageType.Command, 0, "We have guns", null, 0, 0, 0, 0);
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Guns] = false;
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.Guns;
        } // WEWEREHIT
    } // Brains
} // nameSpace
