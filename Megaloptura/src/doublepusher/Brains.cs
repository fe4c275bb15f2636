/*
 * Reacts to the player hitting this power-up with a speed-up when GameGuts reports a crippled
 * pusher or a spawned crippler, and with a second active pusher otherwise. Each branch mails a
 * display sprite, the pusher and the power-up meter. It then resets the shared power-up timer to
 * 1800, marks the meter as shown, clears that type's spawned flag and records the type as the
 * current power-up.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;
using Megaloptura;

namespace doublepusher
{
    public class Brains : PowerUpBrain
    {
        protected override void WeWereHit()
        {
            if (GameGuts.bCrippledPusher || GameGuts.bSpawnedCrippler)
            {
                CortexPostOffice.SendMail("speedupphrase", "randome_pu", (int)MessageType.Command, 0, "Show Speed Up Phrase", null, 0, 0, 0, 0);
                CortexPostOffice.SendMail("pusher", "speedup", (int)MessageType.Command, 0, "We hit a power up", null, 0, 0, 0, 0);
                // Assigning rather than adding means a second hit refreshes the timer to 1800
                // instead of extending it.
                GameGuts.nPowerUpTimer = 1800;
                CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter", null, 0, 0, 0, 0);
                GameGuts.bPowerUpMeter = true;
                GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SpeedUp] = false;
                GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SpeedUp;
            }
            else
            {
                CortexPostOffice.SendMail("doublewall", "doublepusher", (int)MessageType.Command, 0, "Show DoubleWall", null, 0, 0, 0, 0);
                // A partner pusher is chosen only when double pusher is not already current, so a
                // repeat hit keeps the existing pair and only refreshes the timer.
                if (GameGuts.nCurrentPowerUp != GameGuts.PowerUpType.DoublePusher)
                {
                    // Pairs with the next pusher unless the active one is last, and then with the
                    // previous one; with 3 pushers, active 0 pairs with 1 and active 2 pairs with
                    // 1.
                    if (GameGuts.nActivePusher < GameGuts.nNumberOfPushers - 1)
                    {
                        GameGuts.nSecondActivePusher = GameGuts.nActivePusher + 1;
                    }
                    else
                    {
                        GameGuts.nSecondActivePusher = GameGuts.nActivePusher - 1;
                    }
                }
                CortexPostOffice.SendMail("pusher", "doublepusher", (int)MessageType.Command, 0, "We hit a power up", null, 0, 0, 0, 0);
                GameGuts.nPowerUpTimer = 1800;
                CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter", null, 0, 0, 0, 0);
                GameGuts.bPowerUpMeter = true;
                GameGuts.bSpawnedDblPusher = false;
                GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.DoublePusher] = false;
                GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.DoublePusher;
            }
        } // WEWEREHIT
    } // Brains
} // nameSpace
