using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using Cortex;
using Megaloptura;

namespace beetle
{
    /// <summary>
    /// Per-beetle data kept in SpriteInstance.extra: the spawn column that indexes the shared
    /// GameGuts column and pusher arrays, a countdown for nuke deaths, and the last cue started by
    /// each play method.
    /// </summary>
    public class BeetleData
    {
        public Cue BeetleStep1Cue;
        public Cue BeetleChirpCue;
        public Cue Bug_ExplosionCue;
        
        public int nSpawnColumn;
        public int nDeathClock;

        /// <summary>
        /// Gets a new cue from the given bank and plays it, keeping it in the field so the matching
        /// stop method can halt it; each call replaces the reference to the previous cue.
        /// </summary>
        public void PlayBeetleStep1Sound(ref SoundBank BeetleStep1SoundBank)
        {
            BeetleStep1Cue = BeetleStep1SoundBank.GetCue("BeetleStep1");
            BeetleStep1Cue.Play();
        }

        public void StopBeetleStep1Sound()
        {
            // The null test covers a beetle whose step sound was never started; the stop is
            // immediate, not a fade.
            if (BeetleStep1Cue != null)
                if (BeetleStep1Cue.IsPlaying)
                {
                    BeetleStep1Cue.Stop(AudioStopOptions.Immediate);
                }
        }

        public void PlayBeetleChirpCueSound(ref SoundBank BeetleChirpSoundBank)
        {
            BeetleChirpCue = BeetleChirpSoundBank.GetCue("BeetleChirp");
            BeetleChirpCue.Play();
        }

        public void StopBeetleChirpSound()
        {
            if (BeetleChirpCue != null)
                if (BeetleChirpCue.IsPlaying)
                {
                    BeetleChirpCue.Stop(AudioStopOptions.Immediate);
                }
        }


        /// <summary>
        /// Called from CheckForBulletsCollision with the bank found in Brains.Initialize.
        /// </summary>
        public void PlayBug_ExplosionSound(ref SoundBank Bug_ExplosionSoundBank)
        {
            Bug_ExplosionCue = Bug_ExplosionSoundBank.GetCue("Bug_Explosion");
            Bug_ExplosionCue.Play();
        }

        public void StopBug_ExplosionSound()
        {
            if (Bug_ExplosionCue != null)
                if (Bug_ExplosionCue.IsPlaying)
                {
                    Bug_ExplosionCue.Stop(AudioStopOptions.Immediate);
                }
        }

    }

    /// <summary>
    /// One brain serves all beetle instances, so its sound bank fields are shared, while values
    /// that differ per beetle go in BeetleData.
    /// </summary>
    public class Brains : CortexBrain
    {
        const int nMyWeight = 1; //number of you'll get when you eat this creature
        const int nMyWidth = 40;
        /// <summary>
        /// Used to set each beetle's origin nMyHeight pixels above the bottom of its frame.
        /// </summary>
        const int nMyHeight = 45;
        /// <summary>
        /// Band width for the distance bonus in State_Dieing: each further 80 units between the
        /// beetle and the pusher start position raises the bonus by one step.
        /// </summary>
        const int nLengthOfPushPhase = 80;

        SoundBank BeetleStep1SoundBank;
        SoundBank BeetleChirpSoundBank;
        SoundBank Bug_ExplosionSoundBank;

        /// <summary>
        /// Picks the three sound banks by the ID given in the sprite data; an ID that is not
        /// present leaves its field null.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int index = 0; index < data.sounds.Count; index++)
            {
                if (data.sounds[index].sID == "beetlestep1")
                {
                    BeetleStep1SoundBank = data.sounds[index].CortexSoundBank;
                }
                else if (data.sounds[index].sID == "beetlechirp")
                {
                    BeetleChirpSoundBank = (data.sounds[index]).CortexSoundBank;
                }
                else if (data.sounds[index].sID == "bug_explosion")
                {
                    Bug_ExplosionSoundBank = data.sounds[index].CortexSoundBank;
                }
            }

        }
        public override void ProcessMessage(CortexMessage currMessage,
                                            ref SpriteData data, ref SpriteInstance instance)
        {
            // While a menu is open, messages are dropped rather than queued, so a spawn or removal
            // that arrives then is lost.
            if (CortexGlobals.bMenuActive)
                return;
            
            //if player wants to spawn a creature
            if (currMessage.sParamA == "spawn")
            {
                // Seeded from a fresh GUID hash so beetles spawned in the same tick don't share a
                // sequence; Next(1, 100) gives 1 to 99, and the beetle is moved that far up from
                // the given Y.
                Random rand = new Random(System.Guid.NewGuid().GetHashCode());
                int nDistToPusher = rand.Next(1, 100);
                SpriteInstance creature = data.CreateInstance("beetle_inst", currMessage.fParamA, currMessage.fParamB - nDistToPusher, 0, 0);
                creature.bVisible = true;
                creature.currState = State_Attacking;
                creature.bNewState = true;
                // Columns 0 to 7 each get their own sort depth, from .850 to .857, so beetles in
                // different columns draw in a fixed order; any other column keeps the default
                // depth.
                switch (currMessage.nParamA)
                {
                    case 7: creature.fSortDepth = .857f; break;
                    case 6: creature.fSortDepth = .856f; break;
                    case 5: creature.fSortDepth = .855f; break;
                    case 4: creature.fSortDepth = .854f; break;
                    case 3: creature.fSortDepth = .853f; break;
                    case 2: creature.fSortDepth = .852f; break;
                    case 1: creature.fSortDepth = .851f; break;
                    case 0: creature.fSortDepth = .850f; break;
                    default: break;
                }
                // The spawn column is stored here because the pusher test, bullet matching, column
                // weight and spawn flag all index shared arrays by it.
                BeetleData extra = new BeetleData();
                creature.extra = extra;
                
                //init my info
                ((BeetleData)(creature.extra)).nSpawnColumn = currMessage.nParamA;

                creature.origin.X = 40;
                creature.origin.Y = data.nFrameHeight - nMyHeight;

                /*set up  random frame that a beetle will start at*/
                GameGuts.nRandom = new Random(System.Guid.NewGuid().GetHashCode());
                   // Next(10) gives 0 to 9, the same range the walk animation cycles through.
                   creature.nFrame = rand.Next(10);

                //set up random animation direction
                   GameGuts.nRandom = new Random(System.Guid.NewGuid().GetHashCode());
                   // Next(1, 3) yields 1 or 2, which State_Attacking compares with
                   // AnimaDirection.forword to choose the starting direction.
                   creature.nAnimDirection = rand.Next(1, 3);
               
                return;
            }
            // Sent by State_DeadNGone with the instance's nID in nParamA; the matching instance
            // gives back its share of the column's bug weight and is removed from the list.
            if (currMessage.sParamA == "I am dead")
            {
                for (int index = 0; index < data.instances.Count; index++)
                {
                    //lets find this instance
                    if (currMessage.nParamA == data.instances[index].nID)
                    {
                        //lets take away one beetle from the occupied column
                        GameGuts.Columns[((BeetleData)data.instances[index].extra).nSpawnColumn].nBugWeight--;
                        data.RemoveInstanceAt(index); 
                    }
                }
            }
        }
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            
            // currState is a delegate set by the state methods; assigning a new one takes effect
            // on the next Update.
            instance.currState(ref data, ref instance);
        }
        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }      

        /// <summary>
        /// Per-update behaviour of a live beetle, in this order: the lost-game check, then the
        /// three collision scans, then the pusher test. A state set by a scan does not stop the
        /// rest of this call from running.
        /// </summary>
        public void State_Attacking(ref SpriteData data, ref SpriteInstance instance)
        {
            //if player has lost
            if (GameGuts.bPlayerLost)
            {
                instance.currState = State_WeWon;
                instance.bNewState = true;
                return;
            }

            CheckForPowerUpCollision(ref data, ref instance);
            CheckForBulletsCollision(ref data, ref instance);
            CheckForNukeExplosion(ref data, ref instance);
            // Reaching its column's pusher has two outcomes. At or beyond the pusher's start
            // position the game is lost, and pusher, flash screen and lives are told. Otherwise
            // the pusher has hit the beetle, and it dies with no life lost.
            if (instance.position.Y >= GameGuts.fPusherY[((BeetleData)instance.extra).nSpawnColumn])
            {
                if (instance.position.Y >= GameGuts.fPusherStartPos)
                {
                    GameGuts.bPlayerLost = true;
                    instance.currState = State_WeWon;
                    instance.bNewState = true;
                    CortexPostOffice.SendMail("pusher", "beetle", (int)MessageType.Command, 0,"Player has lost a life", null, 0, 0, 0, 0);
                    CortexPostOffice.SendMail("flashscreen", "beetle", (int)MessageType.Command, 0,"Flash the screen", null, 0, 0, 0, 0);
                    CortexPostOffice.SendMail("lives","beetle",(int)MessageType.Command,0,"Player lost a life",null,0,0,0,0);
                }
                else
                {
                    CortexPostOffice.SendMail("pusher","beetle",(int)MessageType.Command,0,"We hit a bug",null,0,0,0,0);
                    instance.currState = State_Dieing;
                    instance.bNewState = true;
                }
                return;
            }
            
            // Beetles move down one unit per update until Y reaches 600, then wrap to -10.
            if (instance.position.Y < 600)
            {
                instance.position.Y += 1;
                // The frame changes only on even Y, so the animation runs at half the movement
                // rate.
                if (instance.position.Y % 2 == 0)
                {
                    if (instance.nAnimDirection == (int)AnimaDirection.forword)
                    {
                        instance.nFrame++;
                        Random rand = new Random(System.Guid.NewGuid().GetHashCode());
                        // Next(0, 9) gives 0 to 8 while nFrame here is 1 to 10, so a chirp can
                        // only fire on frames 1 to 8, by random chance at each step.
                        int nRand = rand.Next(0,9);
                        if (instance.nFrame == nRand)
                        {
                            BeetleChirpSoundBank.PlayCue("BeetleChirp");
                        }

                        if (instance.nFrame == 9)
                        {
                            BeetleStep1SoundBank.PlayCue("BeetleStep1");
                        }
                        // Ping-pong: going forward, 8 and 9 are followed by 10, which turns round
                        // to 8; going back, 0 is followed by -1, which turns round to 1. Frames 0
                        // to 9 repeat, and the step sound plays at each end.
                        if (instance.nFrame > 9)
                        {
                            instance.nAnimDirection = (int)AnimaDirection.reverse;
                            instance.nFrame = 8;
                        }
                    }
                    else
                    {
                        instance.nFrame--;
                        if (instance.nFrame == 0)
                        {
                            BeetleStep1SoundBank.PlayCue("BeetleStep1");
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
                    instance.position.Y = -10;
        }

        /// <summary>
        /// Reads global mailbox messages from the listed power-up senders, treating fParamA and
        /// fParamB as a position and nParamA as the sender's id, and answers a close beetle with
        /// "Pop Yourself".
        /// </summary>
        public void CheckForPowerUpCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int index = 0; index < CortexPostOffice.GlobalMailBox.Messages.Count; index++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "crippler" || CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "speedup" || CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "extranuke" ||
                    CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "extralife" ||
                    CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "guns" || CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "doublepusher" ||
                    CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "randompu" || CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "sloweddown")
                {
                    //if it's in the right spot
                    if (CortexPostOffice.GlobalMailBox.Messages[index].fParamA == instance.position.X)
                    {
                        // The X test is exact float equality, so only a beetle with exactly that X
                        // matches. Y passes from 60 above fParamB downward: for fParamB 400, any
                        // beetle Y of 340 or more.
                        if (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[index].fParamB-60)
                        {
                            // A new message is sent on every update in which the condition holds.
                            CortexPostOffice.SendMail(CortexPostOffice.GlobalMailBox.Messages[index].sFrom,"beetle",(int)MessageType.Command,0,"Pop Yourself",null,CortexPostOffice.GlobalMailBox.Messages[index].nParamA,0,0,0);
                        }
                    }
                }
            }
      }
        
        /// <summary>
        /// Bullet messages carry their column in nParamB, their Y in fParamB and their id in
        /// nParamA; a beetle in that column at or below the bullet's Y is hit.
        /// </summary>
        public void CheckForBulletsCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int index = 0; index < CortexPostOffice.GlobalMailBox.Messages.Count; index++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[index].sFrom == "bullets")
                {
                    if( ((BeetleData)instance.extra).nSpawnColumn == CortexPostOffice.GlobalMailBox.Messages[index].nParamB)
                    {
                        if (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[index].fParamB)
                        {
                            ((BeetleData)instance.extra).PlayBug_ExplosionSound(ref Bug_ExplosionSoundBank);
                            // The bullet is told it is dead by its id, and an explosion is spawned
                            // at the beetle's position under the same id.
                            CortexPostOffice.SendMail("bullets", "beetle", (int)MessageType.Command, 0, "Bullets are dead", null, CortexPostOffice.GlobalMailBox.Messages[index].nParamA, 0, 0, 0);
                            CortexPostOffice.SendMail("explodingbullets", "beetle", (int)MessageType.Command, 0, "spawn exploding bullets", null, CortexPostOffice.GlobalMailBox.Messages[index].nParamA, 0, instance.position.X, instance.position.Y);
                            instance.currState = State_Dieing;
                            instance.bNewState = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Any mailbox message whose sParamA is "kaboom" hits every attacking beetle, whatever its
        /// sender or position; each such message posts a flash-fade 34 units above the beetle.
        /// </summary>
        public void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int index = 0; index < CortexPostOffice.GlobalMailBox.Messages.Count; index++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[index].sParamA == "kaboom")
                {
                    CortexPostOffice.SendMail("flashfade", "beetle", (int)MessageType.Command, 0, "Here we are", null, instance.nID, 0, instance.position.X, instance.position.Y - 34);
                    instance.currState = State_WaitingForExplosion;
                    instance.bNewState = true;
                }
            }
        }

        /// <summary>
        /// Runs for exactly one update. It draws a delay of 60 to 180 updates (the upper bound of
        /// Next is exclusive), so nuked beetles die staggered.
        /// </summary>
        public void State_WaitingForExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            GameGuts.nRandom = new Random(System.Guid.NewGuid().GetHashCode());
            ((BeetleData)instance.extra).nDeathClock = GameGuts.nRandom.Next(60, 181);
            instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_DieingByNuke);
            instance.bNewState = true;
        }

        /// <summary>
        /// Counts the delay down once per update, then enters State_Dieing with bNewState set so
        /// its one-time scoring runs.
        /// </summary>
        public void State_DieingByNuke(ref SpriteData data, ref SpriteInstance instance)
        {
            ((BeetleData)instance.extra).nDeathClock--; ;
            if (((BeetleData)instance.extra).nDeathClock <= 0)
            {
                instance.currState = State_Dieing;
                instance.bNewState = true;
            }
        }

        public void State_Dieing(ref SpriteData data, ref SpriteInstance instance)
        {
            
            // bNewState is the entry flag set by whichever state switched here; the block runs
            // once and clears it.
            if (instance.bNewState == true)
            {
                //free up spot on screen
                GameGuts.bSpawnedCol[((BeetleData)instance.extra).nSpawnColumn] = false;
                // Score comes from the shared per-bug-type table at the Beetle index.
                GameGuts.nScore += (uint)GameGuts.nBugPoints[(int)GameGuts.BugType.Beetle];
                GameGuts.nKilledBugs++;
                // nHealth is reused as the linger timer, counted in updates below.
                instance.nHealth = GameGuts.nBugLingerFrames;
                // The bonus grows with how far the beetle was from the pusher start when killed,
                // in bands of nLengthOfPushPhase. A distance of 81 to 159 gives 10 and 160 to 239
                // gives 20, rising to 50 for 400 to 479; 80 or less, or 480 and more, gives
                // nothing. Example: distance 200 fails < 160 and passes < 240, so the bonus rises
                // by 20.
                int nDistance = (int)(GameGuts.fPusherStartPos - instance.position.Y);
                if (nDistance > nLengthOfPushPhase)
                {
                    if (nDistance < nLengthOfPushPhase*2)
                    {
                        GameGuts.nBonus += 10;
                    }
                    else if (nDistance < nLengthOfPushPhase*3)
                    {
                        GameGuts.nBonus += 20;
                    }
                    else if (nDistance < nLengthOfPushPhase*4)
                    {
                        GameGuts.nBonus += 30;
                    }
                    else if (nDistance < nLengthOfPushPhase*5)
                    {
                        GameGuts.nBonus += 40;
                    }
                    else if (nDistance < nLengthOfPushPhase*6)
                    {
                        GameGuts.nBonus += 50;
                    }
                }
                // The squished beetle takes over at this position, while this instance is hidden
                // but kept until the linger timer runs out.
                CortexPostOffice.SendMail("squishedbeetle", "beetle", (int)MessageType.Command, 0, "spawn a squished beetle", null, instance.nID, 0, instance.position.X, instance.position.Y);
                instance.bNewState = false;
                instance.bVisible = false;
            }

            // Also runs on the entry update, so a linger of N frames ends after N updates.
            instance.nHealth--;
            if (instance.nHealth <= 0)
            {
                // Fading off is handled outside this brain; State_DeadNGone waits for the fade
                // state to return to None.
                instance.fFadeState = (int)FadeState.FadeOff;
                
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
        }

        public void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("beetle", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID, 0, 0, 0);
            }
        }

        /// <summary>
        /// Entered when the player has lost: the beetle lingers for nBugLingerFrames updates and
        /// adds nothing to the score, then fades and removes itself like a killed beetle.
        /// </summary>
        public void State_WeWon(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.bNewState == true)
            {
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
