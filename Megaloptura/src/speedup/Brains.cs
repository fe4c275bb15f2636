/*
 * Speed-up power-up. On collection or a bullet hit, it shows its phrase, tells the pusher, clears
 * its spawned flag and makes SpeedUp the current power-up.
 */
using Cortex;
using Microsoft.Xna.Framework;

using Megaloptura;

namespace speedup
{
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            CortexPostOffice.SendMail("speedupphrase", "speedup", (int)MessageType.Command, 0, "Show Speed Up Phrase", null);
            CortexPostOffice.SendMail("pusher", "speedup", (int)MessageType.Command, 0, "We hit a power up", null);
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SpeedUp] = false;
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SpeedUp;
        }
    }
}
