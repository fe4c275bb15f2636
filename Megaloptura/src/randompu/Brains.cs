/*
 * Turns a random power-up into one of seven results when it is hit, at most once per object
 * through bRandomized. Each result posts mail to the object that announces it, usually also to the
 * pusher, and updates shared GameGuts state: the per-type spawned flag, the current power-up, and
 * for timed results a 1800 timer and the power-up meter. Some results are swapped for another when
 * the first can't apply, such as a capped nuke or life count. Whatever the draw, the RandomPU
 * spawned flag is cleared at the end.
 */
using System;
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Megaloptura;

namespace randompu
{
    public class Brains : PowerUpBrain
    {
        /// <summary>
        /// Result drawn on the hit, 1 to 7. It is reset to 0 once handled.
        /// </summary>
        int nRandPU;
        protected override void WeWereHit()
        {
            // A second hit on the same object does nothing.
            if (bRandomized) return;

            // Every hit replaces the shared GameGuts.nRandom with a fresh generator seeded from a
            // new Guid's hash.
            GameGuts.nRandom = new System.Random(Guid.NewGuid().GetHashCode());

            // Next's upper bound is exclusive, so 1 through 7 are equally likely and each has a
            // case below. Slowed down, for example, comes from 7 always and from 3 once the nuke
            // count is 3 or more.
            nRandPU = GameGuts.nRandom.Next(1, 8);

            switch (nRandPU)
            {
                case 1:
                    // A double pusher that is running or about to spawn is cut off by zeroing the
                    // timer before the pusher is crippled.
                    if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher || GameGuts.bSpawnedDblPusher)
                    {
                        GameGuts.nPowerUpTimer = 0;
                        GameGuts.bSpawnedDblPusher = false;
                    }
                    CortexPostOffice.SendMail("crippledphrase", "crippler", (int)MessageType.Command, 0, "Show Crippled");
                    CortexPostOffice.SendMail("pusher", "crippler", (int)MessageType.Command, 0, "Player has been crippled");
                    // Crippling sets no timer and stops the meter instead of showing it.
                    CortexPostOffice.SendMail("powerupmeter", "crippler", (int)MessageType.Command, 0, "Stop Meter");
                    GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Crippler] = false;
                    GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.Crippler;
                    GameGuts.bSpawnedCrippler = false;
                    GameGuts.bCrippledPusher = true;
                    bRandomized = true;
                    nRandPU = 0;
                    break;

                case 2:
                    CortexPostOffice.SendMail("speedupphrase", "randome_pu", (int)MessageType.Command, 0, "Show Speed Up Phrase");
                    CortexPostOffice.SendMail("pusher", "speedup", (int)MessageType.Command, 0, "We hit a power up");
                    // Each timed result sets the shared timer to 1800 and shows the meter.
                    GameGuts.nPowerUpTimer = 1800;
                    CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter");
                    GameGuts.bPowerUpMeter = true;
                    GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SpeedUp] = false;
                    GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SpeedUp;
                    bRandomized = true;
                    nRandPU = 0;
                    break;

                case 3:
                    // Below three nukes the player gets one more; at three or more the result
                    // becomes slowed down instead. The nuke result changes neither the timer nor
                    // the current power-up.
                    if (GameGuts.nNukes < 3)
                    {
                        CortexPostOffice.SendMail("ugottanuke", "random_pu", (int)MessageType.Command, 0, "Show UGottaNuke");
                        CortexPostOffice.SendMail("nukes", "random_pu", (int)MessageType.Command, 0, "Player gets another nuke");
                        GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.ExtraNuke] = false;

                    }
                    else
                    {
                        CortexPostOffice.SendMail("sloweddownphrase", "random_pu", (int)MessageType.Command, 0, "Show Slowed Down");
                        CortexPostOffice.SendMail("pusher", "sloweddown", (int)MessageType.Command, 0, "We hit a power up");
                        GameGuts.nPowerUpTimer = 1800;
                        CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter");
                        GameGuts.bPowerUpMeter = true;
                        GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SlowedDown] = false;
                        GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SlowedDown;
                    }

                    bRandomized = true;
                    nRandPU = 0;
                    break;

                case 4:
                    // Below four lives the player gets one; otherwise the result becomes the
                    // crippler. The life result leaves the current power-up as it was.
                    if (GameGuts.nLives < 4)
                    {
                        CortexPostOffice.SendMail("extralifephrase", "extralife", (int)MessageType.Command, 0, "Show Extra Life Phrase");
                        CortexPostOffice.SendMail("pusher", "extralife", (int)MessageType.Command, 0, "We hit a power up");
                        GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.ExtraLife] = false;
                        CortexPostOffice.SendMail("lives", "extralife", (int)MessageType.Command, 0, "Player gets another life");
                    }
                    else
                    {
                        // As in case 1, crippling ends a running or pending double pusher first.
                        if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher || GameGuts.bSpawnedDblPusher)
                        {
                            GameGuts.nPowerUpTimer = 0;
                            GameGuts.bSpawnedDblPusher = false;
                        }
                        CortexPostOffice.SendMail("crippledphrase", "crippler", (int)MessageType.Command, 0, "Show Crippled");
                        CortexPostOffice.SendMail("pusher", "crippler", (int)MessageType.Command, 0, "Player has been crippled");
                        CortexPostOffice.SendMail("powerupmeter", "crippler", (int)MessageType.Command, 0, "Stop Meter");
                        GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Crippler] = false;
                        GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.Crippler;
                        GameGuts.bSpawnedCrippler = false;
                        GameGuts.bCrippledPusher = true;
                    }
                    bRandomized = true;
                    nRandPU = 0;
                    break;

                case 5:
                    // Guns replaces a running double pusher, so the second pusher index is cleared
                    // to -1.
                    if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher)
                    {
                        GameGuts.nSecondActivePusher = -1;
                    }
                    CortexPostOffice.SendMail("locknloadphrase", "guns", (int)MessageType.Command, 0, "Show Lock N Load Phrase");
                    CortexPostOffice.SendMail("pusher", "guns", (int)MessageType.Command, 0, "We have guns");
                    GameGuts.nPowerUpTimer = 1800;
                    CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter");
                    GameGuts.bPowerUpMeter = true;
                    GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.Guns] = false;
                    GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.Guns;
                    bRandomized = true;
                    nRandPU = 0;
                    break;

                case 6:
                    // A crippled pusher, or a crippler about to spawn, turns the double wall into
                    // a speed up.
                    if (GameGuts.bCrippledPusher || GameGuts.bSpawnedCrippler)
                    {
                        CortexPostOffice.SendMail("speedupphrase", "randome_pu", (int)MessageType.Command, 0, "Show Speed Up Phrase");
                        CortexPostOffice.SendMail("pusher", "speedup", (int)MessageType.Command, 0, "We hit a power up");
                        GameGuts.nPowerUpTimer = 1800;
                        CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter");
                        GameGuts.bPowerUpMeter = true;
                        GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SpeedUp] = false;
                        GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SpeedUp;
                    }
                    else
                    {
                        CortexPostOffice.SendMail("doublewall", "random_pu", (int)MessageType.Command, 0, "Show DoubleWall");
                        // A second pusher is picked only when a double pusher isn't already
                        // running: the next pusher, or the previous one when the active pusher is
                        // the last. Example: with 3 pushers, active 0 gives 1 and active 2 gives
                        // 1.
                        if (GameGuts.nCurrentPowerUp != GameGuts.PowerUpType.DoublePusher)
                        {
                            if (GameGuts.nActivePusher < GameGuts.nNumberOfPushers - 1)
                            {
                                GameGuts.nSecondActivePusher = GameGuts.nActivePusher + 1;
                            }
                            else
                            {
                                GameGuts.nSecondActivePusher = GameGuts.nActivePusher - 1;
                            }
                        }
                        CortexPostOffice.SendMail("pusher", "doublepusher", (int)MessageType.Command, 0, "We hit a power up");
                        GameGuts.nPowerUpTimer = 1800;
                        CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter");
                        GameGuts.bPowerUpMeter = true;
                        GameGuts.bSpawnedDblPusher = false;
                        GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.DoublePusher] = false;
                        GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.DoublePusher;
                    }
                    bRandomized = true;
                    nRandPU = 0;
                    break;

                case 7:
                    CortexPostOffice.SendMail("sloweddownphrase", "random_pu", (int)MessageType.Command, 0, "Show Slowed Down");
                    CortexPostOffice.SendMail("pusher", "sloweddown", (int)MessageType.Command, 0, "We hit a power up");
                    GameGuts.nPowerUpTimer = 1800;
                    CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter");
                    GameGuts.bPowerUpMeter = true;
                    GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.SlowedDown] = false;
                    GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.SlowedDown;
                    bRandomized = true;
                    nRandPU = 0;
                    break;

            }

            // This runs for every result, so the random power-up is always marked as no longer
            // spawned.
            GameGuts.bPowerUpSpawned[(int)GameGuts.PowerUpType.RandomPU] = false;
        }
    }
}
