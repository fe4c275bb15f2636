/*
 * When hit, posts mail telling sloweddownphrase to show its phrase and the pusher that a power-up
 * was hit. It then clears the SlowedDown spawned flag and records SlowedDown as current, without
 * setting any timer or meter.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Megaloptura;

namespace sloweddown
{
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            CortexPostOffice.SendMail("sloweddownphrase", "sloweddown", (int)MessageType.Command, 0, "Show Slowed Down");
            CortexPostOffice.SendMail("pusher", "sloweddown", (int)MessageType.Command, 0, "We hit a power up");
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SlowedDown] = false;
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SlowedDown;
        }
    }
}
