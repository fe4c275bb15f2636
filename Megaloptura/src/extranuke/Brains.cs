/*
 * Handles the player hitting the extra-nuke power-up by mailing the banner sprite and the pusher,
 * clearing that type's spawned flag, and granting either a nuke or points.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;
using Megaloptura;

namespace extranuke
{
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            CortexPostOffice.SendMail("ugottanuke", "extranuke", (int)MessageType.Command, 0, "Show UGottaNuke", null, 0, 0, 0, 0);
            CortexPostOffice.SendMail("pusher", "extranuke", (int)MessageType.Command, 0, "We hit a power up", null, 0, 0, 0, 0);
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.ExtraNuke] = false;
            // Nukes are capped, so with 0 to 2 the nukes sprite is mailed to add one, while at 3
            // or more the hit scores 50 instead.
            if (GameGuts.nNukes < 3)
            {
                CortexPostOffice.SendMail("nukes", "extranuke", (int)MessageType.Command, 0, "Player gets another nuke", null, 0, 0, 0, 0);
            }
            else
            {
                GameGuts.nScore += 50;
            }
        } // WEWEREHIT
    } // Brains
} // nameSpace
