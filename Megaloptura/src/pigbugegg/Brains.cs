using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Cortex;
using Microsoft.Xna.Framework.Audio;

namespace pigbugegg
{
    /// <summary>
    /// Per-egg state stored in SpriteInstance.extra by the "spawn" handler and read back by cast in
    /// the state methods; nSpawnColumn starts as the spawn column and is overwritten with
    /// nColumnToSpawnIn once the egg reaches its chosen column.
    /// </summary>
    public class PigBugEggData
    {
        /// <summary>
        /// Holds the cue fetched by the most recent PlayEggHatchSound call and is null before the
        /// first one; StopEggHatchSound acts on it.
        /// </summary>
        public Cue EggHatchCue;
        public int nSpawnColumn;
        public int nDeathClock;
        public int nPausing;
        /// <summary>
        /// Column gap times nColumnWidth, always taken as the larger column minus the smaller, so
        /// the direction is carried by the move state rather than by a sign.
        /// </summary>
        public int nMoveAmount;
        /// <summary>
        /// X where the current slide began; the target is this value plus nMoveAmount when moving
        /// right, or minus it when moving left.
        /// </summary>
        public float fStartPosition;
        public int nColumnToSpawnIn;

        /// <summary>
        /// Fetches a fresh "EggHatch" cue from the given bank on every call and plays it, replacing
        /// the reference held in EggHatchCue.
        /// </summary>
        public void PlayEggHatchSound(ref SoundBank EggHatchSoundBank)
        {
            EggHatchCue = EggHatchSoundBank.GetCue("EggHatch");
            EggHatchCue.Play();
        }

        /// <summary>
        /// Stops only the most recently fetched cue, at once rather than letting it finish, and
        /// does nothing before any play or once that cue has ended.
        /// </summary>
        public void StopEggHatchSound()
        {
            if (EggHatchCue != null)
                if (EggHatchCue.IsPlaying)
                    EggHatchCue.Stop(AudioStopOptions.Immediate);
        }
    }

    public class Brains : CortexBrain
    {
        private const int nMyWeight = 1;
        private const int nMyWidth = 19;
        private const int nMyHeight = 5;
        private const int nLengthOfPushPhase = 80;

        private SoundBank EggHatchSoundBank;
        
        /// <summary>
        /// Keeps the bank of the sound whose sID is "egghatch"; with several matches the last one
        /// wins, and with none the field stays null.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int s = 0; s < data.sounds.Count; s++)
            {
                if (data.sounds[s].sID == "egghatch")
                    EggHatchSoundBank = data.sounds[s].CortexSoundBank;
            }
        }
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
                return;

            if (currMessage.sParamA == "spawn")
            {
                // Each Random here is seeded from a fresh Guid's hash rather than the default
                // clock-based seed, which repeats for generators created close together.
                Guid guid = System.Guid.NewGuid();
                Random nRandom = new Random(guid.GetHashCode());
                nRandom.Next(1, 100);
                // The egg appears 60 pixels above the point given in the message, since
                // subtracting from Y moves up the screen.
                SpriteInstance newInstance = data.CreateInstance("pigbugegg_inst", currMessage.fParamA, currMessage.fParamB - 60, 0, 0);
                newInstance.bVisible = true;
                // New eggs start by climbing; bNewState marks the first tick of a state for the
                // states that check it, such as State_WeWon.
                newInstance.currState = new AtomataState<SpriteData, SpriteInstance>(State_MovingToTop);
                newInstance.bNewState = true;

                // Sort by approximate position on our playing field
                switch (currMessage.nParamA)
                {
                    // nParamA from 0 to 7 gives 0.85 plus nParamA thousandths, so 3 gives 0.853;
                    // any other value leaves fSortDepth as CreateInstance set it.
                    case 7:
                        newInstance.fSortDepth = 0.857f;
                        break;
                    case 6:
                        newInstance.fSortDepth = 0.856f;
                        break;
                    case 5:
                        newInstance.fSortDepth = 0.855f;
                        break;
                    case 4:
                        newInstance.fSortDepth = 0.854f;
                        break;
                    case 3:
                        newInstance.fSortDepth = 0.853f;
                        break;
                    case 2:
                        newInstance.fSortDepth = 0.852f;
                        break;
                    case 1:
                        newInstance.fSortDepth = 0.851f;
                        break;
                    case 0:
                        newInstance.fSortDepth = 0.85f;
                        break;
                }

                //Create a new data structure and attach it to the new instance
                PigBugEggData eggData = new PigBugEggData();
                newInstance.extra = eggData;
                Megaloptura.GameGuts.Columns[currMessage.nParamB].nBugWeight++;
                
                ((PigBugEggData)newInstance.extra).nSpawnColumn = currMessage.nParamB;
                
                // Places the pivot 19 pixels in from the left edge and 5 pixels above the bottom
                // of the frame.
                newInstance.origin.X = nMyWidth;
                newInstance.origin.Y = data.nFrameHeight - nMyHeight;

                nRandom = new Random(Guid.NewGuid().GetHashCode());
                // Next excludes its upper bound, so the animation direction is 1 or 2.
                newInstance.nAnimDirection = nRandom.Next(1, 3);
                // nID reuses nParamA, the value that chose the sort depth, and the death message
                // matches instances on it.
                newInstance.nID = currMessage.nParamA;                
            }
            else if (currMessage.sParamA == "I am dead")
            {
                // Scans the instance list for the nID carried by the message, lowering the weight
                // of the column stored in the egg's data before removing it.
                for (int i = 0; i < data.instances.Count; i++)
                {
                    if(currMessage.nParamA == data.instances[i].nID)
                    {
                        Megaloptura.GameGuts.Columns[((PigBugEggData)data.instances[i].extra).nSpawnColumn].nBugWeight--;
                        data.RemoveInstanceAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// Runs once per tick for each instance, handing all behaviour to the current state method;
        /// a state that replaces currState takes effect from the next tick.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            // Returning here freezes every state, so countdowns such as nDeathClock and nPausing
            // advance only while no menu is active.
            if (CortexGlobals.bMenuActive == true)
                return;

            instance.currState(ref data, ref instance);
        }
        /// <summary>
        /// Climbs 2 pixels per tick until Y is 85 or less, then switches to State_CalculateMove; an
        /// egg at Y 125 reaches 85 after 20 ticks and switches on the 21st. If Y is at or past its
        /// column's fPusherY, the climb ends instead, either costing the player a life or killing
        /// the egg against the pusher.
        /// </summary>
        public void State_MovingToTop(ref SpriteData data, ref SpriteInstance instance)
        {
            if (Megaloptura.GameGuts.bPlayerLost == true)
            {
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_WeWon);
                instance.bNewState = true;
                return;
            }

            // Because the blast check runs before the branches below, any transition they pick
            // replaces the State_WaitingForExplosion it may set; only the climbing step leaves it
            // in place.
            CheckForNukeExplosion(ref data, ref instance);

            if (instance.position.Y >= Megaloptura.GameGuts.fPusherY[((PigBugEggData)instance.extra).nSpawnColumn])
            {
                // At or past fPusherStartPos as well, the egg sets bPlayerLost and tells pusher,
                // flashscreen and lives, then fades out through State_WeWon.
                if (instance.position.Y >= Megaloptura.GameGuts.fPusherStartPos)
                {
                    
                    Megaloptura.GameGuts.bPlayerLost = true;
                    instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_WeWon);
                    instance.bNewState = true;

                    CortexPostOffice.SendMail("pusher", "pigbugegg", (int)MessageType.Command, 0, "Player has lost a life", null, 0, 0, 0, 0);
                    CortexPostOffice.SendMail("flashscreen", "pigbugegg", (int)MessageType.Command, 0, "Flash the screen", null, 0, 0, 0, 0);
                    CortexPostOffice.SendMail("lives", "pigbugegg", (int)MessageType.Command, 0, "Player lost a life", null, 0, 0, 0, 0);


                    

                }
                else
                {
                    // Otherwise the pusher is told of the hit and the egg dies, and State_Dieing
                    // then requests a pig bug where the egg was.
                    CortexPostOffice.SendMail("pusher", "pigbugegg", (int)MessageType.Command, 0, "We hit a bug", null, 0, 0, 0, 0);
                    instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Dieing);
                    instance.bNewState = true;
                }
            }
            else if (instance.position.Y > 85)
            {
                // Move up slowly
                instance.position.Y -= 2;
            }
            else
            {
                instance.bNewState = true;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_CalculateMove);
            }
        }
        /// <summary>
        /// Draws a random target column from 0 to 7 and claims it in bSpawnedCol so later eggs skip
        /// it; from column 2 with target 5 the egg moves right with nMoveAmount of 3 times
        /// nColumnWidth, while a target of 2 hatches in place. When the drawn column is already
        /// taken, the state stays unchanged and the draw repeats on the next tick.
        /// </summary>
        public void State_CalculateMove(ref SpriteData data, ref SpriteInstance instance)
        {

            if (Megaloptura.GameGuts.bPlayerLost == true || Megaloptura.GameGuts.bWaveComplete == true)
            {
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_WeWon);
                instance.bNewState = true;
                return;
            }

            ((PigBugEggData)instance.extra).fStartPosition = instance.position.X;

            Guid guid = System.Guid.NewGuid();
            // The shared GameGuts.nRandom is replaced with a Guid-seeded generator on every call
            // before the draw.
            Megaloptura.GameGuts.nRandom = new Random(guid.GetHashCode());
            ((pigbugegg.PigBugEggData)(instance.extra)).nColumnToSpawnIn = Megaloptura.GameGuts.nRandom.Next(0, 8);

            if (Megaloptura.GameGuts.bSpawnedCol[((PigBugEggData)instance.extra).nColumnToSpawnIn] == false)
            {
                if (((PigBugEggData)instance.extra).nSpawnColumn < ((PigBugEggData)instance.extra).nColumnToSpawnIn)
                {
                    ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount = (((pigbugegg.PigBugEggData)(instance.extra)).nColumnToSpawnIn - ((pigbugegg.PigBugEggData)(instance.extra)).nSpawnColumn) * Megaloptura.GameGuts.nColumnWidth;
                    Megaloptura.GameGuts.bSpawnedCol[((PigBugEggData)instance.extra).nColumnToSpawnIn] = true;
                    instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_MoveRight);
                    instance.bNewState = true;


                }
                else if (((PigBugEggData)(instance.extra)).nSpawnColumn > ((PigBugEggData)instance.extra).nColumnToSpawnIn)
                {
                    ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount = (((pigbugegg.PigBugEggData)(instance.extra)).nSpawnColumn - ((pigbugegg.PigBugEggData)(instance.extra)).nColumnToSpawnIn) * Megaloptura.GameGuts.nColumnWidth;
                    Megaloptura.GameGuts.bSpawnedCol[((PigBugEggData)instance.extra).nColumnToSpawnIn] = true;
                    instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_MoveLeft);
                    instance.bNewState = true;
                }
                // Equal columns satisfy neither comparison above, so this branch runs only when
                // neither of them did.
                if (((PigBugEggData)instance.extra).nSpawnColumn == ((PigBugEggData)instance.extra).nColumnToSpawnIn)
                {
                    Megaloptura.GameGuts.bSpawnedCol[((PigBugEggData)instance.extra).nColumnToSpawnIn] = true; 
                    ((PigBugEggData)instance.extra).nSpawnColumn = ((PigBugEggData)instance.extra).nColumnToSpawnIn;
                    instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Hatching);
                    instance.bNewState = true;
                }

            }
            else
            {
                ((PigBugEggData)instance.extra).fStartPosition = instance.position.X;
                // The state stays State_CalculateMove, so this draw is replaced by the fresh one
                // made at the top of the next tick.
                Megaloptura.GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());
                ((pigbugegg.PigBugEggData)(instance.extra)).nColumnToSpawnIn = Megaloptura.GameGuts.nRandom.Next(0, 8);
            }

            // Checked last, so that a blast wins over the move or the hatch picked above.
            CheckForNukeExplosion(ref data, ref instance);
        }
        /// <summary>
        /// Slides 3 pixels per tick toward fStartPosition plus nMoveAmount, with a shorter last
        /// step for the remainder; starting at 100 with a move of 40, thirteen steps reach 139 and
        /// a 1-pixel step lands on 140. There the egg adopts its target column and starts hatching,
        /// and an arrival on the same tick as a blast overrides the blast state.
        /// </summary>
        public void State_MoveRight(ref SpriteData data, ref SpriteInstance instance)
        {
            if (Megaloptura.GameGuts.bPlayerLost == true || Megaloptura.GameGuts.bWaveComplete == true)
            {
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_WeWon);
                instance.bNewState = true;
                return;
            }

            CheckForNukeExplosion(ref data, ref instance);

            if (((PigBugEggData)instance.extra).fStartPosition + ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount - instance.position.X >= 3)
            {
                instance.position.X += 3;
            }
            else
            {
                instance.position.X += (((PigBugEggData)instance.extra).fStartPosition + ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount - instance.position.X);
            }

            if (instance.position.X == ((PigBugEggData)instance.extra).fStartPosition + ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount)
            {
                ((PigBugEggData)instance.extra).nSpawnColumn = ((PigBugEggData)instance.extra).nColumnToSpawnIn;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Hatching);
                instance.bNewState = true;
            }
        }
        /// <summary>
        /// Mirrors State_MoveRight, heading for fStartPosition minus nMoveAmount and taking the
        /// remaining gap as the last step.
        /// </summary>
        public void State_MoveLeft(ref SpriteData data, ref SpriteInstance instance)
        {
            if (Megaloptura.GameGuts.bPlayerLost == true || Megaloptura.GameGuts.bWaveComplete == true)
            {
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_WeWon);
                instance.bNewState = true;
                return;
            }

            CheckForNukeExplosion(ref data, ref instance);

            if (instance.position.X - (((PigBugEggData)instance.extra).fStartPosition - ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount) >= 3)
            {
                instance.position.X -= 3;
            }
            else
            {
                instance.position.X -= (instance.position.X - (((PigBugEggData)instance.extra).fStartPosition - ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount));
            }
            if (instance.position.X == ((PigBugEggData)instance.extra).fStartPosition - ((pigbugegg.PigBugEggData)(instance.extra)).nMoveAmount)
            {
                ((PigBugEggData)instance.extra).nSpawnColumn = ((PigBugEggData)instance.extra).nColumnToSpawnIn;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Hatching);
                instance.bNewState = true;
            }
            
        }

        /// <summary>
        /// Looks for a "kaboom" message in the global mailbox without removing it; on a match the
        /// egg mails flashfade its nID and a point 34 pixels above itself, then switches to
        /// State_WaitingForExplosion. Each matching message sends its own mail, and the check
        /// repeats on every tick the calling state runs while such a message is present.
        /// </summary>
        public void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                if (CortexPostOffice.GlobalMailBox.Messages[i].sParamA == "kaboom")
                {
                    CortexPostOffice.SendMail("flashfade", "pigbugegg", (int)MessageType.Command, 0, "Here we are", null, instance.nID, 0, instance.position.X, instance.position.Y - 34);
                    instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_WaitingForExplosion);
                    instance.bNewState = true;
                }

            }
        }


        /// <summary>
        /// One-tick state that draws a delay of 60 to 180 ticks, since Next excludes 181; neither
        /// this state nor State_DieingByNuke calls the blast check, so later kaboom messages no
        /// longer affect the egg.
        /// </summary>
        public void State_WaitingForExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            Guid guid = System.Guid.NewGuid();
            Megaloptura.GameGuts.nRandom = new Random(guid.GetHashCode());

            ((PigBugEggData)instance.extra).nDeathClock = Megaloptura.GameGuts.nRandom.Next(60, 181);

            instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_DieingByNuke);
            instance.bNewState = true;
        }

        /// <summary>
        /// Counts nDeathClock down once per tick and hides the egg when it reaches zero; unlike
        /// State_Dieing, this path sends no spawn request to pigbug.
        /// </summary>
        public void State_DieingByNuke(ref SpriteData data, ref SpriteInstance instance)
        {
            ((PigBugEggData)instance.extra).nDeathClock--;
            if (((PigBugEggData)instance.extra).nDeathClock <= 0)
            {
                instance.bVisible = false;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_DeadNGone);
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Waits 60 ticks in place: nPausing starts at 0 in fresh egg data and the cue plays on the
        /// tick it reaches 60, after which the counter is reset and State_Dieing spawns the bug.
        /// </summary>
        public void State_Hatching(ref SpriteData data, ref SpriteInstance instance)
        {
            CheckForNukeExplosion(ref data, ref instance);
            // Clearing the flag here also clears one set by a blast detected just above on the
            // same tick.
            if (instance.bNewState == true)
            {
                instance.bNewState = false;
            }
             ((PigBugEggData)instance.extra).nPausing++;
             if (((PigBugEggData)instance.extra).nPausing == 60)
             {
                 EggHatchSoundBank.PlayCue("EggHatch");
                 instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Dieing);
                 instance.bNewState = true;
                 ((PigBugEggData)instance.extra).nPausing = 0;
             }
        }
        /// <summary>
        /// Sends pigbug the egg's nID, its current column and its position while the game is still
        /// on, then hides the egg and leaves removal to State_DeadNGone.
        /// </summary>
        public void State_Dieing(ref SpriteData data, ref SpriteInstance instance)
        {
            if (Megaloptura.GameGuts.bPlayerLost == false)
            {
                CortexPostOffice.SendMail("pigbug", "pigbugegg", (int)MessageType.Command, 0, "spawn", null, instance.nID, ((PigBugEggData)instance.extra).nSpawnColumn, instance.position.X, instance.position.Y);
            }
            instance.bVisible = false;
            instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_DeadNGone);
            instance.bNewState = true;
        }

        public void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            // Sent on every tick until ProcessMessage removes the instance, which also lowers its
            // column's bug weight.
            CortexPostOffice.SendMail("pigbugegg", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID, 0, 0, 0);
        }

        /// <summary>
        /// Uses nHealth as a 30-tick countdown: the first tick sets it to 30 and decrements it to
        /// 29, so it reaches 0 on the 30th tick, when the egg fades off and moves to
        /// State_DeadNGone.
        /// </summary>
        public void State_WeWon(ref SpriteData data, ref SpriteInstance instance)
        {
            if ( instance.bNewState == true )
            {
                instance.nHealth = 30;
                instance.bNewState = false;
            }

            instance.nHealth--;

           if(instance.nHealth <= 0)
            {

                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_DeadNGone);
                instance.bNewState = true;


            }

        }
    }
}
