using Cortex;
using Microsoft.Xna.Framework;

using Megaloptura;

namespace crippler
{
    /// <summary>
    /// Crippler power-up. Collecting or shooting it cripples the pusher and cancels a running or
    /// pending double pusher.
    /// </summary>
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            if ((GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher) || (GameGuts.bSpawnedDblPusher == true))
            {
                GameGuts.nPowerUpTimer = 0;
                GameGuts.bSpawnedDblPusher = false;// if another crippled is spawned before player picked up other powerup, set to false so it doesn't spawn, but still lets time reset on current one
            }
            CortexPostOffice.SendMail("crippledphrase", "crippler", (int)MessageType.Command, 0, "Show Crippled", null);
            CortexPostOffice.SendMail("pusher", "crippler", (int)MessageType.Command, 0, "Player has been crippled", null);// this only gets sent when actual power up is collected by user
            // Stops any running meter, since crippler IDs never start one.
            CortexPostOffice.SendMail("powerupmeter", "crippler", (int)MessageType.Command, 0, "Stop Meter", null);
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Crippler] = false;
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.Crippler;
            GameGuts.bSpawnedCrippler = false;
            GameGuts.bCrippledPusher = true;
        }
    }
}
