using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;
using Megaloptura;

namespace Megaloptura
{
    public class PowerUpBrain : CortexBrain
    {
        /// <summary>
        /// Scale step per update while throbbing, doubled while popping. Being static, it is shared
        /// by every power-up brain. At 0.03, a pulse from 0.75 to 1.15 takes 14 updates (0.40 /
        /// 0.03 = 13.3, finished by the clamp).
        /// </summary>
        public static float fScaleAmt = 0.03f;
        private const int nLengthOfPushPhase = 80;
        public bool bRandomized;
        /// <summary>
        /// One field serves all instances of this brain, so it holds the current instance's column
        /// only right after HaveIBeenHit recomputes it.
        /// </summary>
        public int nInstColumn = -1;   // Which column this Power Up is in for each update
        private SoundBank Powerup_PopSoundBank;
        private SoundBank PowerUpActivated;

        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.sounds.Count; ++i)
            {
                if (data.sounds[i].sID == "powerup_pop")
                {
                    Powerup_PopSoundBank = data.sounds[i].CortexSoundBank;
                    continue;
                }
                else if (data.sounds[i].sID == "powerupactivated")
                {
                    PowerUpActivated = data.sounds[i].CortexSoundBank;
                    continue;
                }
            }
        }

        /// <summary>
        /// Dispatches on sParamA. Every message, a spawn included, is dropped while a menu is
        /// active.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            if (currMessage.sParamA == "spawn")
            {
                // Create the instances
                string sInstID;

                // All instances of one sprite set share this ID, data.sID plus "_inst".
                // HaveIBeenHit relies on it: a set named "crippler" gives "crippler_inst", which
                // counts as a special power-up there.
                sInstID = data.sID + "_inst";

                // Create the instance
                SpriteInstance powerup = data.CreateInstance(sInstID, currMessage.fParamA, currMessage.fParamB, 0, 0);
                powerup.bVisible = true;
                powerup.fSortDepth = 0.4f;
                powerup.origin.X = 54;
                powerup.origin.Y = data.nFrameHeight - 30;
                // Give the intance some extra info
                PowerUpData pudata = new PowerUpData();
                powerup.extra = pudata;
                ((PowerUpData)powerup.extra).nPUTimer = 1200;
                ((PowerUpData)powerup.extra).nPUColumn = currMessage.nParamB;
                powerup.currState = State_ThrobUp;   
                powerup.bNewState = true;
            }
            else if (currMessage.sParamA == "I am dead")
            {
                data.RemoveInstance(currMessage.nParamA);
            }
            // Pop Yourself
            else if (currMessage.sParamA == "Pop Yourself")
            {
                // Matches on nID, so only the named instance switches to popping; an unknown ID
                // changes nothing.
                for (int ibNum = 0; ibNum < data.instances.Count; ++ibNum)
                {
                    if (currMessage.nParamA == data.instances[ibNum].nID)
                    {
                        data.instances[ibNum].currState = State_PopThePowerUp;
                    }
                }
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            instance.currState(ref data, ref instance);
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
            // Do nothing
        }

        private void State_ThrobUp(ref SpriteData data, ref SpriteInstance instance)
        {
            // While the Guns power-up is active, every instance, this one included, is mailed "Pop
            // Yourself", and this one is parked in State_Neutral. The rest of this call still
            // runs, so a later step can set another state.
            if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.Guns)
            {
                for (int i = 0; i < data.instances.Count; ++i)
                {
                    CortexPostOffice.SendMail(data.sID, data.instances[i].sInstID, (int)MessageType.Command, 0, "Pop Yourself", null, data.instances[i].nID);
                    instance.currState = State_Neutral;
                    instance.bNewState = true;
                }
            }
            // Posts this instance's ID as nParamA and its X and Y as fParamA and fParamB to the
            // global mailbox on every throb update.
            CortexPostOffice.SendMail("global", data.sID, (int)MessageType.Command, 0, null, null, instance.nID, 0, instance.position.X, instance.position.Y);
            // Decrement timer that kills powerup if player doesn't collect it
            ((PowerUpData)instance.extra).nPUTimer--;

            // Check for a Nuke Explosion
            CheckForNukeExplosion(ref data, ref instance);

            // Check for a collision with the level floor/pusher
            HaveIBeenHit(ref data, ref instance);

            // Grows by fScaleAmt until 1.15, then clamps and turns to State_ThrobDown. Only X is
            // tested because X and Y change together.
            instance.scale.X += fScaleAmt;
            instance.scale.Y += fScaleAmt;
            if (instance.scale.X >= 1.15f)
            {
                instance.scale.X = 1.15f;
                instance.scale.Y = 1.15f;
                instance.currState = State_ThrobDown;
                instance.bNewState = true;
            }
        }
        private void State_ThrobDown(ref SpriteData data, ref SpriteInstance instance)
        {
            CortexPostOffice.SendMail("global", data.sID, (int)MessageType.Command, 0, null, null, instance.nID, 0, instance.position.X, instance.position.Y);
            // Decrement timer that kills powerup if player doesn't collect it
            ((PowerUpData)instance.extra).nPUTimer--;

            // Check for a Nuke Explosion
            CheckForNukeExplosion(ref data, ref instance);

            // Check for a collision with the level floor/pusher
            HaveIBeenHit(ref data, ref instance);

            instance.scale.X -= fScaleAmt;
            instance.scale.Y -= fScaleAmt;
            if (instance.scale.X <= .75f)
            {
                instance.scale.X = .75f;
                instance.scale.Y = .75f;
                instance.currState = State_ThrobUp;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Any "kaboom" in the global mailbox pops every instance and parks this one. The outer
        /// loop repeats this for each "kaboom" message, so two of them send each instance two pop
        /// mails.
        /// </summary>
        private void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; ++i)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[i].sParamA == "kaboom")
                {
                    for (int ibNum = 0; ibNum < data.instances.Count; ++ibNum)
                    {
                        CortexPostOffice.SendMail(data.sID, data.instances[ibNum].sInstID, (int)MessageType.Command, 0, "Pop Yourself", null, data.instances[ibNum].nID);
                        instance.currState = State_Neutral;
                        instance.bNewState = true;
                    }
                }
            }
        }

        private void HaveIBeenHit(ref SpriteData data, ref SpriteInstance instance)
        {
            // Convert my x to column
            nInstColumn = ((int)instance.position.X - GameGuts.nStartColumn) / GameGuts.nColumnWidth;
            // When the wave is lost or complete, the global power-up flags and timer are reset and
            // this instance fades out. The return skips the collection and bullet checks for this
            // call.
            if ((GameGuts.bPlayerLost) || (GameGuts.bWaveComplete))
            {
                for (int resetnum = 0; resetnum < GameGuts.nTotalPUTypes; ++resetnum)
                {
                    GameGuts.bPowerUpSpawned[resetnum] = false;
                }
                GameGuts.nPowerUpTimer = 0;
                GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
                ((PowerUpData)instance.extra).nFadeTimer = 30;
                instance.currState = State_FadeAway;
                instance.bNewState = true;
                return;
            }
            else if (((PowerUpData)instance.extra).nPUTimer <= 0)
            {
                instance.currState = State_PopThePowerUp;
                instance.bNewState = true;
            }
            // Reaching the pusher line of its column counts as collected. bVisible is cleared
            // first, so the test cannot fire again for this instance.
            if (instance.position.Y >= GameGuts.fPusherY[nInstColumn] && instance.bVisible == true)
            {
                instance.bVisible = false;
                PowerUpActivated.PlayCue("PowerUpActivated");
                // IDs containing "extralife", "extranuke", "crippler" or "random" get WeWereHit
                // only. All others also start the 1800-update power-up timer and show the meter.
                // Unlike the bullet path, this path leaves GameGuts.bPowerUpMeter unchanged.
                if (((instance.sInstID.Contains("extralife") == false) && (instance.sInstID.Contains("extranuke") == false) && (instance.sInstID.Contains("crippler") == false) && (instance.sInstID.Contains("random") == false)))
                {
                    WeWereHit();
                    ((PowerUpData)instance.extra).nPUTimer = 0;
                    GameGuts.nPowerUpTimer = 30 * 60; // power up lasts for 30 seconds
                    CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter", null);
                }
                else
                {
                    WeWereHit();
                    ((PowerUpData)instance.extra).nPUTimer = 0;
                }
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
            else
            {
                // If bullets collide with the power up, show explosion, reset the column spawned bool, and set the power up to die
                for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; ++i)
                {
                    // A bullet message from the same column whose Y is at or below this power-up's
                    // Y counts as a hit. The first that matches is the only hit of this update.
                    if (((CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "bullets") && (nInstColumn == CortexPostOffice.GlobalMailBox.Messages[i].nParamB) && (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[i].fParamB)))
                    {
                        // Kill bullets just for sure
                        CortexPostOffice.SendMail("bullets", "Megaloptura", (int)MessageType.Command, 0, "Bullets are dead", null, CortexPostOffice.GlobalMailBox.Messages[i].nParamA);
                        // Spawn explosion for bullets
                        CortexPostOffice.SendMail("explodingbullets", "Megaloptura", (int)MessageType.Command, 0, "spawn exploding bullets", null, CortexPostOffice.GlobalMailBox.Messages[i].nParamA, 0, instance.position.X, instance.position.Y);
                        // Reset the column spawned bool
                        GameGuts.bPUSpawnedCol[nInstColumn] = false;
                        // Have the power up pop and show the phrase associated with the power up type
                        WeWereHit();
                        // If we need to kill this PU, we do it
                        ((PowerUpData)instance.extra).nPUTimer = 0;
                        // Don't start the power up meter if this was a special power up
                        if (((instance.sInstID.Contains("extralife") == false) && (instance.sInstID.Contains("extranuke") == false) && (instance.sInstID.Contains("crippler") == false) && (instance.sInstID.Contains("random") == false)))
                        {
                            GameGuts.nPowerUpTimer = 30 * 60; // power up lasts for 30 seconds
                            CortexPostOffice.SendMail("powerupmeter", "powerupbrain", (int)MessageType.Command, 0, "Show Meter", null);
                            GameGuts.bPowerUpMeter = true;
                        }
                        instance.currState = State_DeadNGone;
                        instance.bNewState = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called on collection or on a bullet hit, before the state changes. It is empty here, and
        /// each power-up type overrides it to apply its effect.
        /// </summary>
        protected virtual void WeWereHit()
        {
        }

        /// <summary>
        /// Counts nFadeTimer down from the 30 set in HaveIBeenHit, then starts the fade-off and
        /// hands over to State_DeadNGone. That state waits until fFadeState reads None before
        /// removing the instance.
        /// </summary>
        private void State_FadeAway(ref SpriteData data, ref SpriteInstance instance)
        {
            ((PowerUpData)instance.extra).nFadeTimer--;
            if (((PowerUpData)instance.extra).nFadeTimer <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Grows at 0.06 per update until scale 2. From the top of a throb, 1.15, that takes 15
        /// updates (0.85 / 0.06 = 14.2). It then plays the pop cue once, clears at most one
        /// pending-spawn flag and hides the instance.
        /// </summary>
        private void State_PopThePowerUp(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.scale.X += fScaleAmt*2f;
            instance.scale.Y += fScaleAmt*2f;
            if (instance.scale.X >= 2f)
            {
                Powerup_PopSoundBank.PlayCue("Powerup_Pop");
                if (GameGuts.bSpawnedCrippler == true)
                {
                    GameGuts.bSpawnedCrippler = false;    
                }
                else if (GameGuts.bSpawnedDblPusher == true)
                {
                    GameGuts.bSpawnedDblPusher = false;
                }
                instance.scale.X = 2f;
                instance.scale.Y = 2f;
                instance.bVisible = false;
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
        }

        private void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            if ((GameGuts.bPlayerLost) || (GameGuts.bWaveComplete) )// To reset all the pu's if player loses or wins
            {
                for(int i = 0; i < data.instances.Count; ++i)
                {
                    // Lowers each instance's Y by 1 until it is at or below fPusherStartPos; Y
                    // 103.5 with a start of 100 ends at 99.5. This covers all instances, not only
                    // this one, on every call while the wave is lost or complete.
                    while (data.instances[i].position.Y > GameGuts.fPusherStartPos)
                    {
                        data.instances[i].position.Y -= 1f;
                    }
                }
            }
            // None means the fade started in State_FadeAway has finished, or that none was
            // started.
            if (instance.fFadeState == (int)FadeState.None)
            {
                // Uses the column recorded at spawn, not nInstColumn, to clear its spawned flag
                // and weight.
                GameGuts.bPUSpawnedCol[((PowerUpData)instance.extra).nPUColumn] = false;
                GameGuts.Columns[((PowerUpData)instance.extra).nPUColumn].nPowerUpWeight = 0;
                // Addressed to this sprite set, so ProcessMessage removes the instance by nID.
                CortexPostOffice.SendMail(data.sID, instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID);
                bRandomized = false;
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
