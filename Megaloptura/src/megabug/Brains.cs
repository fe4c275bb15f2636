/*
 * Runs each megabug sprite as a per-instance state machine: ProcessMessage spawns bugs into a
 * column and removes dead ones, and Update calls whatever state method is stored in
 * instance.currState. A bug walks down in State_Attacking until its column's pusher, a bullet or a
 * nuke mail stops it. A pusher or bullet hit sends it through a recoil run (KnockBack,
 * Next3Frames, Frame17 to Frame19, WaitingToReset, Reset) and back to walking, or to State_Dieing
 * once two recoils have completed. Per-bug counters live in a MegaBugData object on
 * instance.extra, while column, score and loss state are shared through GameGuts statics.
 * Collisions are found by scanning the global mailbox, and every outcome is sent on as mail.
 */
using System;
using Cortex;
using Megaloptura;

namespace megabug
{
    public class Brains : CortexBrain
    {
        const int nMyWeight = 2;

        /// <summary>
        /// Used with nMyHeight to set each new instance's origin: X = 123 and Y = frame height
        /// minus 79.
        /// </summary>
        const int nMyWidth = 123;
        const int nMyHeight = 79;

        /// <summary>
        /// In State_Dieing, a kill this close to fPusherStartPos or closer earns no bonus.
        /// </summary>
        const int nLengthOfPushPhase = 80;
        /// <summary>
        /// A hit recoils the bug only while MegaBugData.nKnockedBack is below this. The count rises
        /// when a recoil's 60-tick pause ends, so after two completed recoils the next hit kills.
        /// </summary>
        int nTimesKnockedBack = 2;

        /// <summary>
        /// Filled in Initialize by sID; stays null if no listed sound has that sID.
        /// </summary>
        Microsoft.Xna.Framework.Audio.SoundBank MegaBugStep1SoundBank;
        Microsoft.Xna.Framework.Audio.SoundBank MegaBugHissSoundBank;

        /// <summary>
        /// Scans the sprite's sound list and keeps the bank for each known sID; if an sID appears
        /// twice, the last match wins.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int n = 0; n < data.sounds.Count; n++)
            {
                if (data.sounds[n].sID == "megabugstep1")
                {
                    this.MegaBugStep1SoundBank = data.sounds[n].CortexSoundBank;
                }
                else if (data.sounds[n].sID == "megabughiss")
                {
                    this.MegaBugHissSoundBank = data.sounds[n].CortexSoundBank;
                }
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // While a menu is open, the message is not acted on here.
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            if (currMessage.sParamA == "spawn")
            {
                Random rndNumber;
                int nYOffset;

               
                // A Guid hash seeds each new Random, so the several generators made in one call do
                // not share a time-based seed.
                rndNumber = new Random(Guid.NewGuid().GetHashCode());
                nYOffset = rndNumber.Next(1, 100);
               
                // Odd offsets are bumped up, so nYOffset is always even, from 2 to 100. If fParamB
                // is an even whole number, the start Y stays even, and State_Attacking's 2-unit
                // steps can land on the Y % 8 == 0 frame ticks.
                if (nYOffset % 2 > 0)
                {
                    nYOffset++;
                }
               
                SpriteInstance newBug = data.CreateInstance("megabug_inst", currMessage.fParamA, currMessage.fParamB - nYOffset, 0, 0);
                newBug.bVisible = true;
                newBug.currState = this.State_Attacking;
                newBug.bNewState = true;

                // Columns 0 to 7 get sort depths 0.850 to 0.857, one thousandth per column; any
                // other value leaves fSortDepth unchanged.
                switch (currMessage.nParamA)
                {
                    case 7:
                        newBug.fSortDepth = 0.857f;
                        break;
                    case 6:
                        newBug.fSortDepth = 0.856f;
                        break;
                    case 5:
                        newBug.fSortDepth = 0.855f;
                        break;
                    case 4:
                        newBug.fSortDepth = 0.854f;
                        break;
                    case 3:
                        newBug.fSortDepth = 0.853f;
                        break;
                    case 2:
                        newBug.fSortDepth = 0.852f;
                        break;
                    case 1:
                        newBug.fSortDepth = 0.851f;
                        break;
                    case 0:
                        newBug.fSortDepth = 0.850f;
                        break;
                }

                // Every state method casts instance.extra to MegaBugData. The column stored here
                // picks the bug's pusher Y, bullet mails, weight entry and bSpawnedCol slot.
                newBug.extra = new MegaBugData();
                ((MegaBugData)newBug.extra).nSpawnColumn = currMessage.nParamA;


                newBug.origin.X = nMyWidth;
                newBug.origin.Y = data.nFrameHeight - nMyHeight;
  
                rndNumber = new Random(Guid.NewGuid().GetHashCode());
                // Start frame 0 to 14 and direction 1 or 2 are drawn at random; State_Attacking
                // compares the direction with AnimaDirection values.
                newBug.nFrame = rndNumber.Next(15);

                rndNumber = new Random(Guid.NewGuid().GetHashCode());
                newBug.nAnimDirection = rndNumber.Next(1, 3);
            }
            else if (currMessage.sParamA=="I am dead")
            {
                // nParamA carries the dying instance's nID, as mailed by State_DeadNGone; the
                // bug's weight is taken off its column before the instance is removed.
                for (int n = 0; n < data.instances.Count; n++)
                {
                    if (currMessage.nParamA == data.instances[n].nID)
                    {
                        GameGuts.Columns[((MegaBugData)data.instances[n].extra).nSpawnColumn].nBugWeight-=nMyWeight;
                        data.RemoveInstanceAt(n);
                    }
                }
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            // Each state method advances the bug one tick and may store a different method in
            // currState for the next Update.
            instance.currState(ref data, ref instance);
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {

        }

        /// <summary>
        /// One tick of the downward walk; the bug leaves this state when the player has lost, when
        /// it is hit, or when it reaches its column's pusher.
        /// </summary>
        public void State_Attacking(ref SpriteData data, ref SpriteInstance instance)
        {
            //Was Player Beaten
            if (GameGuts.bPlayerLost == true)
            {
                instance.currState = this.State_WeWon;
                instance.bNewState = true;
                return;
            }

            // These run before the pusher test, so a state they set can still be replaced later in
            // this same call if the bug has reached the pusher.
            CheckForPowerUpCollision(ref data, ref instance);
            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);

            //Hit Pusher?
            if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                //Pusher Attack?
                if (instance.position.Y >= GameGuts.fPusherStartPos)
                {
                    // Reaching fPusherStartPos, not just the pusher's current Y, costs the player
                    // a life. State_Attacking, State_KnockBack, State_Next3Frames and
                    // State_Frame17 to 19 read this shared flag first and switch to State_WeWon.
                    // Three mails tell the pusher, the screen flash and the lives counter.
                    GameGuts.bPlayerLost = true;
                    instance.currState = this.State_WeWon;
                    instance.bNewState = true;
                    CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "Player has lost a life", null, 0, 0, 0, 0);
                    CortexPostOffice.SendMail("flashscreen", "megabug", (int)MessageType.Command, 0, "Flash the screen", null, 0, 0, 0, 0);
                    CortexPostOffice.SendMail("lives", "megabug", (int)MessageType.Command, 0, "Player lost a life", null, 0, 0, 0, 0);
                    return;
                }

                // Short of the start position, the pusher is told of the contact, and the bug
                // either recoils or dies.
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);

                // In wave 0 this test fails, so a bug that reaches the pusher there always dies;
                // in later waves it recoils while fewer than two recoils have completed.
                if (GameGuts.nWave > 0 && ((MegaBugData)instance.extra).nKnockedBack < nTimesKnockedBack)
                {
                    MegaBugHissSoundBank.PlayCue("MegaBugHiss");
                    instance.currState = State_KnockBack;
                    instance.bNewState = true;
                }
                else
                {
                    instance.currState = State_Dieing;
                    instance.bNewState = true;
                }
            }
            else if (instance.position.Y < 600f)
            {
                instance.position.Y += 2;

                // With Y rising by 2 from an even start, a frame step comes every 4 ticks, at Y 8,
                // 16, 24 and so on.
                if (instance.position.Y % 8 == 0)
                {
                    // Frames ping-pong between 0 and 14, with a step sound on frame 7 and at each
                    // end. Going forward, 13 to 14 plays it and the next step (15) turns round at
                    // 14; going back, 1 to 0 plays it and the next step (-1) turns round at 1.
                    if (instance.nAnimDirection == (int)AnimaDirection.forword)
                    {
                        instance.nFrame++;
                        if (instance.nFrame == 14 || instance.nFrame == 7)
                        {
                            MegaBugStep1SoundBank.PlayCue("MegaBugStep1");
                        }
                        if (instance.nFrame > 14)
                        {
                            instance.nAnimDirection = (int)AnimaDirection.reverse;
                            instance.nFrame = 14;
                        }
                    }
                    else
                    {
                        instance.nFrame--;
                        if (instance.nFrame == 0 || instance.nFrame == 7)
                        {
                            MegaBugStep1SoundBank.PlayCue("MegaBugStep1");
                        }
                        if (instance.nFrame < 0)
                        {
                            instance.nAnimDirection = (int)AnimaDirection.forword;
                            instance.nFrame = 1;
                        }
                    }
                }
            }
            else
            {
                // Past Y 600 without meeting the pusher, the bug wraps to -20 above the top and
                // walks in again.
                instance.position.Y = -20;
            }
        }

        /// <summary>
        /// A mail from one of the listed power-ups counts as touched when its fParamA equals the
        /// bug's X exactly and the bug's Y is at least fParamB - 60. The power-up is told to pop
        /// with its own nParamA; the bug's state is not changed.
        /// </summary>
        public void CheckForPowerUpCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int n = 0; n < CortexPostOffice.GlobalMailBox.Messages.Count; n++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "crippler" || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "speedup" || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "extranuke" || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "extralife"
                    || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "guns" || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "doublepusher" || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "randompu" || CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "sloweddown")
                {
                    if (CortexPostOffice.GlobalMailBox.Messages[n].fParamA == instance.position.X)
                    {
                        if (instance.position.Y >= (CortexPostOffice.GlobalMailBox.Messages[n].fParamB - 60f))
                        {
                            CortexPostOffice.SendMail(CortexPostOffice.GlobalMailBox.Messages[n].sFrom, "megabug", (int)MessageType.Command, 0, "Pop Yourself", null, CortexPostOffice.GlobalMailBox.Messages[n].nParamA, 0, 0, 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches bullet mails for the bug's own column whose fParamB the bug has reached or
        /// passed. The bullet (nParamA) is told it is dead, and an explosion is spawned at the bug.
        /// The bug then recoils or dies by the same limit as at the pusher, but with no wave-0
        /// exception.
        /// </summary>
        public void CheckForBulletsCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int n = 0; n < CortexPostOffice.GlobalMailBox.Messages.Count; n++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[n].sFrom == "bullets")
                {
                    if (((MegaBugData)instance.extra).nSpawnColumn == CortexPostOffice.GlobalMailBox.Messages[n].nParamB)
                    {
                        if (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[n].fParamB)
                        {
                            CortexPostOffice.SendMail("bullets", "megabug", (int)MessageType.Command, 0, "Bullets are dead", null, CortexPostOffice.GlobalMailBox.Messages[n].nParamA, 0, 0, 0);
                            CortexPostOffice.SendMail("explodingbullets", "megabug", (int)MessageType.Command, 0, "spawn exploding bullets", null, CortexPostOffice.GlobalMailBox.Messages[n].nParamA, 0, instance.position.X, instance.position.Y);

                            if (((MegaBugData)instance.extra).nKnockedBack < nTimesKnockedBack)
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
            }
        }

        /// <summary>
        /// A "kaboom" mail from any sender hits the bug wherever it is. Each such message sends one
        /// flashfade request 34 units above the bug and moves it to State_WaitingForExplosion.
        /// </summary>
        public void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int n = 0; n < CortexPostOffice.GlobalMailBox.Messages.Count; n++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[n].sParamA == "kaboom")
                {
                    CortexPostOffice.SendMail("flashfade", "megabug", (int)MessageType.Command, 0, "Here we are", null, instance.nID, 0, instance.position.X, instance.position.Y - 34);
                    instance.currState = State_WaitingForExplosion;
                    instance.bNewState = true;
                }
            }
        }

        /// <summary>
        /// Lasts a single tick: it draws a delay of 60 to 180 ticks into nDeathClock, keeping the
        /// generator in the shared GameGuts.nRandom, then hands off to State_DieingByNuke.
        /// </summary>
        public void State_WaitingForExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());
            ((MegaBugData)instance.extra).nDeathClock = GameGuts.nRandom.Next(60, 181); // Wait between 1-3 seconds
            instance.currState = State_DieingByNuke;
            instance.bNewState = true;
        }

        /// <summary>
        /// Counts nDeathClock down once per tick; a draw of 60 reaches 0 on the 60th call, and
        /// State_Dieing then scores the kill.
        /// </summary>
        public void State_DieingByNuke(ref SpriteData data, ref SpriteInstance instance)
        {
            ((MegaBugData)instance.extra).nDeathClock--;
            if (((MegaBugData)instance.extra).nDeathClock <= 0)
            {
                instance.currState = State_Dieing;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Starts the recoil and lasts one tick: it sets the frame rate of 3 used during the rise,
        /// which State_Reset puts back to 60, and moves on to State_Next3Frames.
        /// </summary>
        public void State_KnockBack(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.bNewState = false;
            instance.nFramesPerSec = 3;

            //Was Player Beaten
            if (GameGuts.bPlayerLost == true)
            {
                instance.currState = this.State_WeWon;
                instance.bNewState = true;
                return;
            }

            // Frames below 14, and the recoil's last frames 17 to 19 of a bug hit again, start
            // the knockback run at 14.
            if (instance.nFrame < 14 || instance.nFrame >= 17)
            {
                instance.nFrame = 14;
            }

            instance.currState = this.State_Next3Frames;
            instance.bNewState = true;

            // Checked last, so that a bullet or a nuke decides the next state.
            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        /// <summary>
        /// Rises 40 units and advances one frame per tick until frame 17. From frame 14 that takes
        /// three ticks (15, 16, 17), 120 units in all.
        /// </summary>
        public void State_Next3Frames(ref SpriteData data, ref SpriteInstance instance)
        {
            //Was Player Beaten
            if (GameGuts.bPlayerLost == true)
            {
                instance.currState = this.State_WeWon;
                instance.bNewState = true;
                return;
            }

            // The first tick after State_KnockBack has bNewState set, so the pusher mail is
            // skipped there and only later ticks report contact.
            if (instance.bNewState == true)
            {
                instance.bNewState = false;
            }
            //Hit Pusher?
            else if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
            }

            instance.position.Y -= 40f;
            instance.nFrame++;

            if (instance.nFrame == 17)
            {
                instance.currState = State_Frame17;
                instance.bNewState = true;
            }

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        /// <summary>
        /// Frames 17 to 19 each last one tick and slow the rise to 20, then 7, then 3 units, so a
        /// full run from frame 14 lifts the bug 150 units.
        /// </summary>
        public void State_Frame17(ref SpriteData data, ref SpriteInstance instance)
        {
            //Was Player Beaten
            if (GameGuts.bPlayerLost == true)
            {
                instance.currState = this.State_WeWon;
                instance.bNewState = true;
                return;
            }

            //Hit Pusher?
            if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
            }

            instance.bNewState = false;
            instance.position.Y -= 20f;
            instance.nFrame++;

            instance.currState = State_Frame18;
            instance.bNewState = true;

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        public void State_Frame18(ref SpriteData data, ref SpriteInstance instance)
        {
            //Was Player Beaten
            if (GameGuts.bPlayerLost == true)
            {
                instance.currState = this.State_WeWon;
                instance.bNewState = true;
                return;
            }

            //Hit Pusher?
            if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
            }

            instance.bNewState = false;
            instance.position.Y -= 7f;
            instance.nFrame++;

            instance.currState = State_Frame19;
            instance.bNewState = true;

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        /// <summary>
        /// Last rise step: 3 units up, with nFrame left at 19 and nPausing zeroed for the pause
        /// that follows.
        /// </summary>
        public void State_Frame19(ref SpriteData data, ref SpriteInstance instance)
        {
            //Was Player Beaten
            if (GameGuts.bPlayerLost == true)
            {
                instance.currState = this.State_WeWon;
                instance.bNewState = true;
                return;
            }

            //Hit Pusher?
            if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
            }

            instance.bNewState = false;
            instance.position.Y -= 3f;
            ((MegaBugData)instance.extra).nPausing = 0;

            instance.currState = State_WaitingToReset;
            // bNewState stays false, so State_WaitingToReset checks for the pusher from its first
            // tick.
            instance.bNewState = false;

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
        }

        /// <summary>
        /// Holds the bug at the top of its recoil for 60 ticks while still checking for the pusher,
        /// bullets and nukes. On the 60th tick the recoil is counted, so any later hit is judged
        /// against the new total.
        /// </summary>
        public void State_WaitingToReset(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.bNewState == true)
            {
                instance.bNewState = false;
            }
            //Hit Pusher?
            else if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
            }

            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);

            ((MegaBugData)instance.extra).nPausing++;
            if (((MegaBugData)instance.extra).nPausing == 60)
            {
                instance.currState = State_Reset;
                instance.bNewState = true;
                ((MegaBugData)instance.extra).nKnockedBack++;
                ((MegaBugData)instance.extra).nPausing = 0;
            }
        }

        /// <summary>
        /// Steps the frame back from 19 once every 5 ticks and resumes attacking at frame 0 and 60
        /// fps once the frame is below 15 or the pusher is reached. From 19 with nPausing 0, frames
        /// 18, 17, 16, 15 and 14 appear on ticks 5, 10, 15, 20 and 25, and tick 26 switches to
        /// State_Attacking.
        /// </summary>
        public void State_Reset(ref SpriteData data, ref SpriteInstance instance)
        {
            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);

            ((MegaBugData)instance.extra).nPausing++;
            // The other tests sit in the else chain, so a tick that steps the frame checks neither
            // the pusher nor the frame limit.
            if (((MegaBugData)instance.extra).nPausing == 5)
            {
                ((MegaBugData)instance.extra).nPausing = 0;
                instance.nFrame--;
            }
            //Hit Pusher?
            else if (instance.position.Y >= GameGuts.fPusherY[((MegaBugData)instance.extra).nSpawnColumn])
            {
                ((MegaBugData)instance.extra).nPausing = 0;
                instance.nFramesPerSec = 60;
                instance.currState = State_Attacking;
                instance.bNewState = true;
                instance.nFramesPerSec = 60;
                instance.nFrame = 0;
                CortexPostOffice.SendMail("pusher", "megabug", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
            }
            else if (instance.nFrame < 15)
            {
                ((MegaBugData)instance.extra).nPausing = 0;
                instance.nFramesPerSec = 60;
                instance.currState = State_Attacking;
                instance.bNewState = true;
                instance.nFramesPerSec = 60;
                instance.nFrame = 0;
            }
        }

        /// <summary>
        /// Scores the kill once, on the first tick, then waits before fading. The first tick
        /// already counts down, so going from 30 to 0 takes 30 calls.
        /// </summary>
        public void State_Dieing(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.bNewState == true)
            {
                GameGuts.nScore += (uint)GameGuts.nBugPoints[(int)GameGuts.BugType.MegaBug];
                GameGuts.nKilledBugs++;
                ((MegaBugData)instance.extra).nPausing = 30;

                // The bonus grows in 80-unit bands with how far above fPusherStartPos the bug
                // died. For example, a start of 500 and Y 300 give 200, which is over 80 and under
                // 240, so +20; 80 or less, or 480 or more, adds nothing.
                int nDistance = (int)(GameGuts.fPusherStartPos - instance.position.Y);
                if (nDistance > nLengthOfPushPhase)
                {
                    if (nDistance < 160)
                    {
                        GameGuts.nBonus += 10;
                    }
                    else if (nDistance < 240)
                    {
                        GameGuts.nBonus += 20;
                    }
                    else if (nDistance < 320)
                    {
                        GameGuts.nBonus += 30;
                    }
                    else if (nDistance < 400)
                    {
                        GameGuts.nBonus += 40;
                    }
                    else if (nDistance < 480)
                    {
                        GameGuts.nBonus += 50;
                    }
                }

                // The squished sprite appears at this spot with the bug's id and column, and
                // clearing bSpawnedCol marks the column free. The bug itself is hidden while its
                // instance lives on for the countdown.
                CortexPostOffice.SendMail("squishedmegabug", "megabug", (int)MessageType.Command, 0, "spawn a squished megabug", null, instance.nID, ((MegaBugData)instance.extra).nSpawnColumn, instance.position.X, instance.position.Y);
                GameGuts.bSpawnedCol[((MegaBugData)instance.extra).nSpawnColumn] = false;

                instance.bNewState = false;
                instance.bVisible = false;
            }

            ((MegaBugData)instance.extra).nPausing--;
            if (((MegaBugData)instance.extra).nPausing <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = this.State_DeadNGone;
                instance.bNewState = true;
            }
        }

        public void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("megabug", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID, 0, 0, 0);
            }
        }

        /// <summary>
        /// Ends a bug after the player has lost: the same 30-tick wait and fade as State_Dieing,
        /// with no score, bonus or squished sprite.
        /// </summary>
        public void State_WeWon(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.bNewState == true)
            {
                ((MegaBugData)instance.extra).nPausing = 30;
                instance.bNewState = false;
            }

            ((MegaBugData)instance.extra).nPausing--;
            if (((MegaBugData)instance.extra).nPausing <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = this.State_DeadNGone;
                instance.bNewState = true;
            }
        }

    }
}
