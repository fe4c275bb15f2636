using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;
using Megaloptura;

namespace grubworm
{
    /// <summary>
    /// Brains - All logic that governs a GrubWorm's actions and behaviors.
    /// </summary>
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Amount subtracted from the spawn column's nBugWeight when a dead worm is removed in
        /// ProcessMessage.
        /// </summary>
        private const int nMyWeight = 3;
        /// <summary>
        /// With nMyHeight, sets each new instance's origin: X = 120 and Y = frame height minus 55.
        /// </summary>
        private const int nMyWidth = 120;
        private const int nMyHeight = 55;
        /// <summary>
        /// Width in pixels of each bonus band in State_Dieing; the bands end at 2, 3, 4, 5 and 6
        /// times this value, that is 160 to 480.
        /// </summary>
        private const int nLengthOfPushPhase = 80;
        /// <summary>
        /// Recoils a worm survives: a hit while nKnockedBack is below 3 starts a knockback, and any
        /// later hit kills it.
        /// </summary>
        private int nTimesKnockedBack = 3;

        /// <summary>
        /// Both banks are set by Initialize from the sprite's sound list and stay null when no
        /// entry carries the matching ID.
        /// </summary>
        private SoundBank GrubWormWalkSoundBank;
        private SoundBank GrubWormKnockbackSoundBank;

        /// <summary>
        /// Every sound entry is scanned, so if two entries share an ID the later one wins.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            // Find my Sounds
            for (int i = 0; i < data.sounds.Count; i++)
            {                
                if (data.sounds[i].sID == "grubwormwalk")
                {
                    this.GrubWormWalkSoundBank = data.sounds[i].CortexSoundBank;
                }
                else if (data.sounds[i].sID == "grubwormknockback")
                {
                    this.GrubWormKnockbackSoundBank = data.sounds[i].CortexSoundBank;
                }
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // While the menu is up, no message is acted on, spawn and removal requests included.
            if (CortexGlobals.bMenuActive)
            {
                return;
            }

            // Spawn requests carry the column in nParamA and the start position in fParamA and
            // fParamB.
            if (currMessage.sParamA == "spawn")
            {
                // This instance was sent to spawn a GrubWorm.

                Random rRandom = new Random(Guid.NewGuid().GetHashCode());
                int n = rRandom.Next(1, 100);

                // Create a new instance. 
                SpriteInstance ActiveBugWorm = data.CreateInstance("grubworm_inst",
                    currMessage.fParamA, currMessage.fParamB, 0, 0);

                ActiveBugWorm.bVisible = true;
                // The new worm walks at once; bNewState marks the state as freshly entered.
                ActiveBugWorm.currState = State_Attacking;
                ActiveBugWorm.bNewState = true;

                // Draw depth rises by 0.001 per column, so column 0 gets 0.850 and column 7 gets
                // 0.857; any other column keeps the instance's default depth.
                switch (currMessage.nParamA)
                {
                    case 7:
                        ActiveBugWorm.fSortDepth = 0.857f;
                        break;
                    case 6:
                        ActiveBugWorm.fSortDepth = 0.856f;
                        break;
                    case 5:
                        ActiveBugWorm.fSortDepth = 0.855f;
                        break;
                    case 4:
                        ActiveBugWorm.fSortDepth = 0.854f;
                        break;
                    case 3:
                        ActiveBugWorm.fSortDepth = 0.853f;
                        break;
                    case 2:
                        ActiveBugWorm.fSortDepth = 0.852f;
                        break;
                    case 1:
                        ActiveBugWorm.fSortDepth = 0.851f;
                        break;
                    case 0:
                        ActiveBugWorm.fSortDepth = 0.850f;
                        break;
                }

                // The per-worm counters start at zero; the column stored here indexes fPusherY,
                // Columns and bSpawnedCol for the rest of the worm's life.
                ActiveBugWorm.extra = new GrubWormData();
                ((GrubWormData)ActiveBugWorm.extra).nSpawnColumn = currMessage.nParamA;

                ActiveBugWorm.origin.X = nMyWidth;
                ActiveBugWorm.origin.Y = data.nFrameHeight - nMyHeight;

                // Each Random is seeded from a fresh Guid hash, so instances created in quick
                // succession do not share a time-based seed; the start frame is drawn from 0 to
                // 14.
                rRandom = new Random(Guid.NewGuid().GetHashCode());
                ActiveBugWorm.nFrame = rRandom.Next(15);

                rRandom = new Random(Guid.NewGuid().GetHashCode());
                ActiveBugWorm.nAnimDirection = rRandom.Next(1, 3);

                ActiveBugWorm.nID = currMessage.nParamA;             
                ActiveBugWorm.nAnimDirection = (int)AnimaDirection.reverse;
            }
            

            // Sent by State_DeadNGone once the worm's fade-out has ended.
            if (currMessage.sParamA == "I am dead")
            {
                // Removes the first instance whose ID matches and lowers its column weight. The ID
                // is the column, so a worm spawned after it in the same column stays.
                for (int i = 0; i < data.instances.Count; i++)
                {
                    if (currMessage.nParamA == data.instances[i].nID)
                    {
                        GameGuts.Columns[((GrubWormData)data.instances[i].extra).nSpawnColumn].
                            nBugWeight -= nMyWeight;

                        // Stopping at the first match keeps the loop index valid after the
                        // removal.
                        data.RemoveInstanceAt(i);
                        break;
                    }
                }
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }

            // Each call runs exactly one tick of the current state; a state assigned during it
            // runs on the next call.
            instance.currState(ref data, ref instance);
        }

        /// <summary>
        /// State_Attacking - State of attacking the player.
        /// </summary>
        /// <param name="data">The SpriteData that this brain belongs to.</param>
        /// <param name="instance">The instance that the brain is for.</param>
        public void State_Attacking(ref SpriteData data, ref SpriteInstance instance)
        {
            // Once any worm has set the loss flag, this one stops and lingers in State_WeWon
            // before fading.
            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;

                return;
            }
            // These checks can set a new state but do not return, so the pusher test below can
            // still overwrite it; when a bullet and a nuke hit in the same tick, the nuke's state
            // wins because it is checked later.
            CheckForPowerUpCollision(ref data, ref instance);

            CheckForBulletsCollision(ref data, ref instance);

            CheckForNukeExplosion(ref data, ref instance);

            // At or past this column's pusher line the worm does not move this tick.
            if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                // fPusherStartPos is the deepest point: reaching it sets the shared loss flag,
                // which the walking and recoil states check at their start.
                if (instance.position.Y >= GameGuts.fPusherStartPos)
                {
                    GameGuts.bPlayerLost = true;

                    instance.currState = State_WeWon;
                    instance.bNewState = true;

                    CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "Player has lost a life",
                        null, 0, 0, 0f, 0f);

                    CortexPostOffice.SendMail("flashscreen", "grubworm", (int)MessageType.Command, 0, "Flash the screen",
                        null, 0, 0, 0f, 0f);

                    CortexPostOffice.SendMail("lives", "grubworm", (int)MessageType.Command, 0, "Player lost a life",
                        null, 0, 0, 0f, 0f);
                }
                else
                {
                    // Touching the pusher short of its start position counts as a hit: a
                    // knockback, or a kill once three recoils have completed.
                    CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                        null, 0, 0, 0f, 0f);

                    if (((GrubWormData)instance.extra).nKnockedBack < nTimesKnockedBack)
                    {
                        instance.currState = State_KnockBack;
                        instance.bNewState = true;
                    }
                    else
                    {

                        instance.currState = State_Dieing;
                        instance.bNewState = true;
                    }
                }
                return;
            }

            // The worm walks 3 pixels per tick; at Y 600 or more it is put back at -20.
            if (instance.position.Y < 600)
            {
                instance.position.Y += 3;

                // With a whole-number start Y, Y + 3k is a multiple of 4 on one tick in four, so
                // the frame steps back once per 12 pixels walked, e.g. at Y 0, 12, 24.
                if (instance.position.Y % 4 == 0)
                {                    
                    instance.nFrame--;

                    // Frame 19 is reached only right after the wrap to 20 below, so the walk cue
                    // plays once per animation cycle.
                    if (instance.nFrame == 19)
                    {
                        GrubWormWalkSoundBank.PlayCue("GrubWormWalk");
                    }  
                }

                if (instance.nFrame < 0)
                {
                    instance.nFrame = 20;
                }
            }
            else
            {
                instance.position.Y = -20;
            }
        }

        public void CheckForPowerUpCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            // Power-up messages must have fParamA equal to the worm's X exactly, and they match
            // once the worm is within 60 above fParamB, e.g. fParamB 300 matches any Y of 240 or
            // more.
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                if ((CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "crippler") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "speedup") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "extranuke") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "extralife") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "guns") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "doublepusher") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "randompu") ||
                    (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "sloweddown"))
                {
                    if ((CortexPostOffice.GlobalMailBox.Messages[i].fParamA == instance.position.X) &&
                        (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[i].fParamB - 60))
                    {
                            // The reply goes to the power-up's own mailbox with the power-up's
                            // nParamA; the worm's state is not changed.
                            CortexPostOffice.SendMail(CortexPostOffice.GlobalMailBox.Messages[i].sFrom, 
                                "grubworm", (int)MessageType.Command, 0, "Pop Yourself", null, CortexPostOffice.GlobalMailBox.Messages[i].nParamA,
                                0, 0f, 0f);
                    }
                }
            }
        }

        public void CheckForBulletsCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                // A bullet hits when it travels in this worm's column (nParamB) and the worm has
                // reached or passed its Y (fParamB).
                if ((CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "bullets") &&
                    (((GrubWormData)instance.extra).nSpawnColumn == CortexPostOffice.GlobalMailBox.Messages[i].nParamB) &&
                    (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[i].fParamB))
                {
                    // The bullet is told to die by its nParamA, and an exploding-bullet effect is
                    // spawned at the worm's position.
                    CortexPostOffice.SendMail("bullets", "grubworm", (int)MessageType.Command, 0, "Bullets are dead", null,
                        CortexPostOffice.GlobalMailBox.Messages[i].nParamA, 0, 0f, 0f);

                    CortexPostOffice.SendMail("explodingbullets", "grubworm", (int)MessageType.Command, 0, "spawn exploding bullets", null,
                        CortexPostOffice.GlobalMailBox.Messages[i].nParamA, 0, instance.position.X, instance.position.Y);

                    // Uses the same rule as a pusher hit, and each matching bullet in the mailbox
                    // repeats it.
                    if (((GrubWormData)instance.extra).nKnockedBack < nTimesKnockedBack)
                    {
                        instance.currState = State_KnockBack;
                        instance.bNewState = true;
                    }
                    else
                    {
                        instance.currState = State_Dieing;
                        instance.bNewState = true;
                    }
                }
            }
        }

        public void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                // Any message whose sParamA is "kaboom" counts, whatever its sender.
                if (CortexPostOffice.GlobalMailBox.Messages[i].sParamA == "kaboom")
                {
                    // Requests a flash 34 pixels above the worm, tagged with its ID.
                    CortexPostOffice.SendMail("flashfade", "grubworm", (int)MessageType.Command, 0, "Here we are", null,
                        instance.nID, 0, instance.position.X, instance.position.Y - 34);

                    instance.currState = State_WaitingForExplosion;
                    instance.bNewState = true;
                }
            }
        }

        public void State_WaitingForExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            // Replaces the shared GameGuts.nRandom and draws a delay of 60 to 180 ticks inclusive,
            // since Next excludes its upper bound.
            GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());
            ((GrubWormData)instance.extra).nDeathClock = GameGuts.nRandom.Next(60, 181);
            instance.currState = State_DieingByNuke;
            instance.bNewState = true;
        }

        /// <summary>
        /// Counts down without checking bullets, nukes or the pusher, so nothing changes a nuked
        /// worm's fate; a delay of 60 reaches zero on the 60th call.
        /// </summary>
        public void State_DieingByNuke(ref SpriteData data, ref SpriteInstance instance)
        {
            ((GrubWormData)instance.extra).nDeathClock--;
            if (((GrubWormData)instance.extra).nDeathClock <= 0)
            {
                instance.currState = State_Dieing;
                instance.bNewState = true;
            }
        }

        public void State_KnockBack(ref SpriteData data, ref SpriteInstance instance)
        {
            // This state lasts one tick per knockback, so the cue plays once per entry, re-entry
            // from a further hit included.
            GrubWormKnockbackSoundBank.PlayCue("GrubWormKnockback");

            instance.bNewState = false;
            // Lowers the animation rate for the recoil; State_Reset sets it back to 60.
            instance.nFramesPerSec = 3;

            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;

                return;
            }

            // Frames from 0 to 19, and the recoil's last frames 28 to 30 of a worm hit again, jump
            // to 10, the start of the knockback run.
            if (instance.nFrame < 20 || instance.nFrame >= 28)
            {
                instance.nFrame = 10;
            }

            instance.currState = State_Next3Frames;
            instance.bNewState = true;

            // Checked last, so that a bullet or a nuke decides the next state.
            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        /// <summary>
        /// Lifts the worm 10 pixels and one frame per tick until the frame reaches 28; from frame
        /// 10 that takes 18 ticks and 180 pixels.
        /// </summary>
        public void State_Next3Frames(ref SpriteData data, ref SpriteInstance instance)
        {
            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;

                return;
            }

            // While the worm is still at or past the pusher line, each tick reports the hit to the
            // pusher again.
            if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                        null, 0, 0, 0f, 0f);
            }
            else if (instance.bNewState)
            {
                instance.bNewState = false;
            }

            instance.position.Y -= 10;
            instance.nFrame++;
            // Frame 28 hands over to the three single-tick states that finish the recoil.
            if (instance.nFrame == 28)
            {
                instance.currState = State_Frame17;
                instance.bNewState = true;
            }

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        public void State_Frame17(ref SpriteData data, ref SpriteInstance instance)
        {
            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;

                return;
            }

            if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                        null, 0, 0, 0f, 0f);
            }

            instance.bNewState = false;

            // One more 10-pixel lift and frame step (28 to 29); State_Frame18 then lifts 4 pixels
            // and steps to 30.
            instance.position.Y -= 10;
            instance.nFrame++;
            instance.currState = State_Frame18;
            instance.bNewState = true;

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        public void State_Frame18(ref SpriteData data, ref SpriteInstance instance)
        {
            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;

                return;
            }

            if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                        null, 0, 0, 0f, 0f);
            }

            instance.bNewState = false;

            instance.position.Y -= 4;
            instance.nFrame++;
            instance.currState = State_Frame19;
            instance.bNewState = true;

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        public void State_Frame19(ref SpriteData data, ref SpriteInstance instance)
        {
            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;

                return;
            }

            if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                        null, 0, 0, 0f, 0f);
            }

            instance.bNewState = false;

            // A final 2-pixel lift with the frame left at 30; from frame 10 the whole recoil rises
            // 180 + 10 + 4 + 2 = 196 pixels.
            instance.position.Y -= 2;
            ((GrubWormData)instance.extra).nPausing = 0;

            // The pause is entered with bNewState false, so State_WaitingToReset already runs its
            // pusher test on its first tick.
            instance.currState = State_WaitingToReset;
            instance.bNewState = false;

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        /// <summary>
        /// Pauses before starting frame 17 reverseanim
        /// </summary>
        /// <param name="data"></param>
        /// <param name="instance"></param>
        public void State_WaitingToReset(ref SpriteData data, ref SpriteInstance instance)
        {
            // No pusher report is sent on a tick where this state was freshly entered.
            if (instance.bNewState)
            {
                instance.bNewState = false;
            }
            else if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                       null, 0, 0, 0f, 0f);
            }

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);

            ((GrubWormData)instance.extra).nPausing++;
            // After 60 ticks the recoil counts as completed; nKnockedBack rises here and nowhere
            // else, and on that tick this overwrites any state a bullet or nuke set just above.
            if (((GrubWormData)instance.extra).nPausing == 60)
            {
                instance.currState = State_Reset;
                instance.bNewState = true;

                ((GrubWormData)instance.extra).nKnockedBack++;
                ((GrubWormData)instance.extra).nPausing = 0;
            }
        }

        /// <summary>
        /// Slowly reverse animates the GrubWorm back before it resumes attacking.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="instance"></param>
        public void State_Reset(ref SpriteData data, ref SpriteInstance instance)
        {
            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);

            ((GrubWormData)instance.extra).nPausing++;
            // The frame steps back once every 5 ticks; from 30 it takes 16 steps (80 ticks) to
            // reach 14, and the return to attacking comes on a later tick that is not a step tick,
            // when the worm is above the pusher line.
            if (((GrubWormData)instance.extra).nPausing == 5)
            {
                ((GrubWormData)instance.extra).nPausing = 0;
                instance.nFrame--;
            }
            else if (instance.position.Y >= GameGuts.fPusherY[((GrubWormData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "grubworm", (int)MessageType.Command, 0, "We hit a bug",
                       null, 0, 0, 0f, 0f);
            }
            else if (instance.nFrame < 15)
            {
                ((GrubWormData)instance.extra).nPausing = 0;
                // Restores the walking animation rate and restarts the walk cycle at frame 0.
                instance.nFramesPerSec = 60;
                instance.currState = State_Attacking;
                instance.bNewState = true;
                instance.nFramesPerSec = 60;
                instance.nFrame = 0;
            }
        }

        public void State_Dieing(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.bNewState)
            {
                // Awarded only once, because bNewState is cleared at the end of this block.
                GameGuts.nScore += (uint)GameGuts.nBugPoints[(int)GameGuts.BugType.GrubWorm];
                GameGuts.nKilledBugs++;

                ((GrubWormData)instance.extra).nPausing = 30;

                // Bonus Points is based on how early you killed the worm in the attack.
                // We are doing this by checking it's position against the pusherstart position.
                int nDifference = (int)(GameGuts.fPusherStartPos - instance.position.Y);
                // Distances of 80 or less, and of 480 or more, earn no bonus; e.g. a start
                // position of 500 and Y 300 give 200, which falls under 240 and adds 20.
                if (nDifference > nLengthOfPushPhase)
                {
                    if (nDifference < (nLengthOfPushPhase * 2))
                    {
                        GameGuts.nBonus += 10;
                    }
                    else if (nDifference < (nLengthOfPushPhase * 3))
                    {
                        GameGuts.nBonus += 20;
                    }
                    else if (nDifference < (nLengthOfPushPhase * 4))
                    {
                        GameGuts.nBonus += 30;
                    }
                    else if (nDifference < (nLengthOfPushPhase * 5))
                    {
                        GameGuts.nBonus += 40;
                    }
                    else if (nDifference < (nLengthOfPushPhase * 6))
                    {
                        GameGuts.nBonus += 50;
                    }
                }


                // The squished worm is spawned at this worm's position with its ID, and this worm
                // is hidden while its timer runs.
                CortexPostOffice.SendMail("squishedgrubworm", "grubworm", (int)MessageType.Command, 0, "spawn a squished grubworm", 
                    null, instance.nID, 0, instance.position.X, instance.position.Y);

                // Clears the column's entry in the shared GameGuts.bSpawnedCol table.
                GameGuts.bSpawnedCol[((GrubWormData)instance.extra).nSpawnColumn] = false;

                instance.bNewState = false;
                instance.bVisible = false;
            }

            ((GrubWormData)instance.extra).nPausing--;

            // The countdown includes the entry tick, so 30 ends on the 30th call.
            if (((GrubWormData)instance.extra).nPausing <= 0)
            {
                // Starts a fade; State_DeadNGone waits for fFadeState to return to None.
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
            
        }

        public void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            // Once the fade is done the worm mails its own brain, and it repeats this each tick
            // until ProcessMessage removes it.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("grubworm", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, 
                    instance.nID, 0, 0f, 0f);
            }
        }

        public void State_WeWon(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.bNewState)
            {
                // nHealth serves as a linger countdown of GameGuts.nBugLingerFrames ticks.
                instance.nHealth = GameGuts.nBugLingerFrames;
                instance.bNewState = false;
            }
            instance.nHealth--;
            if (instance.nHealth <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
        }
    }
}
