/*
 * Handles the player hitting the extra-life power-up by mailing the phrase sprite and the pusher,
 * clearing that type's spawned flag, and granting either a life or points.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;
using Megaloptura;

namespace extralife
{
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            CortexPostOffice.SendMail("extralifephrase", "extralife", (int)MessageType.Command, 0, "Show Extra Life Phrase", null, 0, 0, 0, 0);
            CortexPostOffice.SendMail("pusher", "extralife", (int)MessageType.Command, 0, "We hit a power up", null, 0, 0, 0, 0);
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.ExtraLife] = false;
            // Lives are capped, so below 4 the lives sprite is mailed to add one, while at 4 or
            // more the hit is worth 50 points instead.
            if (GameGuts.nLives < 4)
            {
                CortexPostOffice.SendMail("lives", "extralife", (int)MessageType.Command, 0, "Player gets another life", null, 0, 0, 0, 0);
            }
            else
            {
                GameGuts.nScore += 50;
            }
        } // WEWEREHIT
    } // Brains
} // nameSpace
