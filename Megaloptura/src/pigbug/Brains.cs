using System;
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace pigbug
{
    // Pig Bug Brain implementation
    public class Brains : CortexBrain
    {
        private const int nMyWeight = 1;   //PigBug Weight
        private const int nMyWidth = 25;    //PigBug Width
        private const int nMyHeight = 27;   //PigBug Height
        //==============
        private const int nLengthOfPushPhase = 80;  //80 pixels before deving into screen

        /// <summary>
        /// No setup is needed here, because every bug sets up its own state, depth and data holder
        /// when the spawn message arrives.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
        }//public override void Initialize(ref SpriteData data)

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // While the menu is up, incoming spawns and deaths are dropped rather than queued, so
            // they are lost.
            if (CortexGlobals.bMenuActive)
                return;

            if (currMessage.sParamA == "spawn")
            {
                // The number drawn here is thrown away, and nothing else in the block reads
                // nRandom.
                Guid newguid = Guid.NewGuid();
                System.Random nRandom = new Random(newguid.GetHashCode());
                nRandom.Next(1, 100);    

                //Create New PigBug here
                SpriteInstance NewInstance = data.CreateInstance("pigbug_inst", currMessage.fParamA, currMessage.fParamB, 0, 0);
                // bNewState is raised so the first state function can tell that it has just been
                // entered.
                NewInstance.bVisible = true;
                NewInstance.currState = State_Attacking;
                NewInstance.bNewState = true;

                //ADJUST THE SORT DEPTH HERE SO WE RENDER CORRECTLY ON SAME SCREEN
                switch (currMessage.nParamA)
                {
                    // The sort depth is 0.850 plus 0.001 times the ID, so IDs 0 to 7 each get
                    // their own layer, for example ID 3 gets 0.853. Any other ID keeps the default
                    // depth.
                    case 7:
                        NewInstance.fSortDepth = 0.857f;   
                        break;
                    case 6:
                        NewInstance.fSortDepth = 0.856f;   
                        break;
                    case 5:
                        NewInstance.fSortDepth = 0.855f;   
                        break;
                    case 4:
                        NewInstance.fSortDepth = 0.854f;
                        break;
                    case 3:
                        NewInstance.fSortDepth = 0.853f;
                        break;
                    case 2:
                        NewInstance.fSortDepth = 0.852f;
                        break;
                    case 1:
                        NewInstance.fSortDepth = 0.851f;
                        break;
                    case 0:
                        NewInstance.fSortDepth = 0.850f;
                        break;
                    default:
                        break;
                }

                //Assign Weight to instance
                PigBugData DataHolder = new PigBugData();
                // The code later casts extra straight to PigBugData, so it has to be assigned
                // before anything reads nSpawnColumn.
                NewInstance.extra = DataHolder;


                //Increment weight of that column
                Megaloptura.GameGuts.Columns[currMessage.nParamB].nBugWeight += nMyWeight;
                ((PigBugData)NewInstance.extra).nSpawnColumn = currMessage.nParamB;
                
                //set original posiiton based on col, frame data
                NewInstance.origin.X = nMyWidth;
                // The origin is pinned to the sprite's bottom edge. For example, with a frame
                // height of 40 the origin Y is 40 - 27 = 13.
                NewInstance.origin.Y = data.nFrameHeight - nMyHeight;

                //Initialize our animate direction
                Guid AnimGuid = Guid.NewGuid();
                // Seeding from a new Guid stops two bugs spawned in the same tick from getting the
                // same sequence, which a time-based seed could do.
                System.Random AnimRandom = new System.Random(AnimGuid.GetHashCode());

                // Next(1, 3) returns 1 or 2. The value 1 means the frame counts up and 2 means it
                // counts down.
                NewInstance.nAnimDirection = AnimRandom.Next(1, 3);
                NewInstance.nID = currMessage.nParamA;

                //Mark this column so it can't be spawned on until we are finished with it
                Megaloptura.GameGuts.bSpawnedCol[currMessage.nParamB] = true;
            }

            // The loop does not step back after removing an item, so if two instances share an ID,
            // the one right after a removed match is skipped.
            if (currMessage.sParamA == "I am dead")
            {
                // The weight is taken off here, after the fade, and not when the bug first starts
                // dying.
                for (int i = 0; i < data.instances.Count; i++)
                {
                    if (currMessage.nParamA == data.instances[i].nID)
                    {
                        //Decrement weight of that column
                        Megaloptura.GameGuts.Columns[((PigBugData)data.instances[i].extra).nSpawnColumn].nBugWeight -= nMyWeight;

                        // The ID is used as the match key. This relies on nID being unique among
                        // the live bugs.
                        data.RemoveInstanceAt(i);
                    }
                }
            }//if (currMessage.sParamA == "I am dead")
        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// Each frame runs whatever state delegate is stored in currState. Every state is a method
        /// on this class.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            // Returning here freezes every bug, its timers included, for as long as the menu stays
            // open.
            if (CortexGlobals.bMenuActive)
                return;

            instance.currState(ref data, ref instance);

        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// This is the main state. It checks for the end of the game, then pickups, bullets, nukes
        /// and the pusher, and then moves the bug.
        /// </summary>
        public void State_Attacking(ref SpriteData data, ref SpriteInstance instance)
        {

            //First check if player has lost
            //or we've won the wave. If so, take off the bug
            //forever
            if (Megaloptura.GameGuts.bPlayerLost || Megaloptura.GameGuts.bWaveComplete)
            {
                // State_WeWon starts a 30-tick countdown, so every bug on screen fades out at
                // about the same time.
                instance.currState = State_WeWon;
                instance.bNewState = true;
                return;
            }

            //Check the status of a power up collision
            CheckForPowerUpCollision(ref data, ref instance);

            //Next, check if there is a collision with bullets
            CheckForBulletsCollision(ref data, ref instance);

            //Check for nuke explosion on screen
            CheckForNukeExplosion(ref data, ref instance);

            //Check and see if we got severed by the Barrier
            if(instance.position.Y >= Megaloptura.GameGuts.fPusherY[((PigBugData)instance.extra).nSpawnColumn])
            {
                //Check to see if the player has lost. If so, rest of screen just crushes
                if (instance.position.Y >= Megaloptura.GameGuts.fPusherStartPos)
                {
                    // Once this is set, the next Attacking tick of every other bug sends it to
                    // State_WeWon, so only one life is lost per crush.
                    Megaloptura.GameGuts.bPlayerLost = true;
                    instance.currState = State_WeWon;
                    instance.bNewState = true;

                    //Flash screen here to show player has been crushed
                    //Tell the pusher we are dead here
                    CortexPostOffice.SendMail("pusher", "pigbug", (int)MessageType.Command, 0, "Player has lost a life");

                    //Execute the Courtroom whitening effect
                    CortexPostOffice.SendMail("flashscreen", "pigbug", (int)MessageType.Command, 0, "Flash the screen");

                    //Tell the lives counter we lost one
                    CortexPostOffice.SendMail("lives", "pigbug", (int)MessageType.Command, 0, "Player lost a life");
                }
                else
                {
                    //Tell the pusher that we severed here
                    CortexPostOffice.SendMail("pusher", "pigbug", (int)MessageType.Command, 0, "We hit a bug");
                    // Being severed by the pusher scores and spawns remains in the same way as a
                    // bullet kill does.
                    instance.currState = State_Dieing;
                    instance.bNewState = true;
                }
                // This return skips the movement step, so a bug that has reached the pusher does
                // not take another step.
                return;
            }//if(instance.position.Y >= Megaloptura.GameGuts.fPusherY[((PigBugData)instance.extra).nSpawnColumn])


            //So long as we are above the top of the screen, keep walking
            if (instance.position.Y < 600)
            {
                // Each step moves 4 pixels. If the starting Y is not a multiple of 4, the % 4 test
                // below never passes and the bug never animates.
                instance.position.Y += 4;

                //Animate here
                //because animation is also tied to speed...too confusing
                //We are animating here to %4.
                if (instance.position.Y % 4 == 0)
                {
                    //Animate the Pigbug
                    if (instance.nAnimDirection == (int)AnimaDirection.forword)
                    {
                        // With direction 1 the frame climbs to 10, then the direction flips and
                        // the frame is clamped back to 10.
                        instance.nFrame += 1;

                        //If we've hit 10, switch directions
                        if (instance.nFrame > 10)
                        {
                            instance.nAnimDirection = (int)AnimaDirection.reverse;
                            instance.nFrame = 10;
                            // This early return skips the rest of the tick once the animation has
                            // turned around.
                            return;
                        }
                    }
                    else
                    {
                        // With direction 2 the frame falls to 0, then climbs again from 1, so the
                        // animation bounces through frames 0 to 10.
                        instance.nFrame -= 1;

                        //If we've hit 0, switch directions
                        if (instance.nFrame < 0)
                        {
                            instance.nAnimDirection = (int)AnimaDirection.forword;
                            instance.nFrame = 1;
                            return;
                        }
                    }
                }
            }//if (instance.position.vPos.Y < 600)
            else //beyond the edges, reset
            {
                // A bug that gets past Y 600 wraps around to -10 and keeps walking from the top.
                instance.position.Y = -10;
            }//else

        }//public void State_Attacking(ref SpriteData data, ref SpriteInstance instance)

        //==============
        //COLLISION CHECKER TO COLLECT AND ERASE POWERUPS
        //==============
        public void CheckForPowerUpCollision(ref SpriteData data, ref SpriteInstance instance)
        {
            //Look for the powerup messages
            //===========
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                // Only messages from these powerup senders are checked. The X test is an exact
                // float equality, so the bug and the powerup have to share the same column X.
                if (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "crippler" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "speedup" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "extranuke" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "extralife" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "guns" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "doublepusher" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "randompu" ||
                    CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "sloweddown")
                {
                    //Look for a possible collision of the X
                    if ((CortexPostOffice.GlobalMailBox.Messages[i].fParamA == instance.position.X)
                        && (instance.position.Y >= (CortexPostOffice.GlobalMailBox.Messages[i].fParamB - (nMyHeight + 33))))
                    {
                        //Ask the powerup to remove itself
                        CortexPostOffice.SendMail(CortexPostOffice.GlobalMailBox.Messages[i].sFrom, "pigbug", (int)MessageType.Command, 0, "Pop Yourself", null, CortexPostOffice.GlobalMailBox.Messages[i].nParamA);
                    }
                }//if (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "crippler")
            }//for (int i = 0; i < PostOffice.GlobalMailBox.Messages.Count; i++)

        }//public void CheckForPowerUpCollision(ref SpriteData data, ref SpriteInstance instance)

        //==============
        //COLLISION CHECKER TO LOOK FOR RAY COLLISIONS
        //==============
        public void CheckForBulletsCollision(ref SpriteData data, ref SpriteInstance instance)
        {

            //Message comes in from starman with the bullet ID and the column
            //Just need to compare the X of the bug and bullet,
            //then for Y we need to add up PigBug Height + Mine

            //Look for the bullet types of messages
            //===========
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                // A bullet counts as a hit when it is in the same column as the bug and the bug is
                // at or below the bullet's Y. More than one bullet can hit in a single tick.
                if (CortexPostOffice.GlobalMailBox.Messages[i].sFrom == "bullets")
                {
                    //Look for a possible collision
                    if ( (((PigBugData)instance.extra).nSpawnColumn == CortexPostOffice.GlobalMailBox.Messages[i].nParamB) 
                        && (instance.position.Y >= CortexPostOffice.GlobalMailBox.Messages[i].fParamB))
                    {
                        //Send mail to bullet so it can remove itself
                        CortexPostOffice.SendMail("bullets", "pigbug", (int)MessageType.Command, 0, "Bullets are dead", null, CortexPostOffice.GlobalMailBox.Messages[i].nParamA);

                        //Ask spark gun to spwan some exploding bullets
                        CortexPostOffice.SendMail("explodingbullets", "pigbug", (int)MessageType.Command, 0, "spawn exploding bullets", null, CortexPostOffice.GlobalMailBox.Messages[i].nParamA, 0, instance.position.X, instance.position.Y);

                        //Put myself into the dieing state
                        instance.currState = State_Dieing;
                        // A nuke check that runs later in the same tick can replace this state
                        // with State_WaitingForExplosion.
                        instance.bNewState = true;
                    }
                }
            }//for (int i = 0; i < PostOffice.GlobalMailBox.Messages.Count; i++)

        }//public void CheckForBulletsCollision(ref SpriteData data, ref SpriteInstance instance)

        //==============
        //COLLISION CHECKER TO SEE IF ANY NUKES HAVE EXPLODED
        //==============
        public void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)
        {

            //Check the message board for explosions
            for (int i = 0; i < CortexPostOffice.GlobalMailBox.Messages.Count; i++)
            {
                // Every "kaboom" message on the board catches every bug, wherever it is on screen.
                if (CortexPostOffice.GlobalMailBox.Messages[i].sParamA == "kaboom")
                {
                    //Send our ID and location to the flash and fade for eventual animation
                    CortexPostOffice.SendMail("flashfade", "pigbug", (int)MessageType.Command, 0, "Here we are", null, instance.nID, 0, instance.position.X, instance.position.Y - 34);

                    //Put it into the waiting for explosion phase
                    instance.currState = State_WaitingForExplosion;
                    instance.bNewState = true;
                }//if (CortexPostOffice.GlobalMailBox.Messages[i].sParamA == "kaboom")
            }//for (int i = 0; i < PostOffice.GlobalMailBox.Messages.Count; i++)
        }//public void CheckForNukeExplosion(ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// This state lasts one tick. It gives the bug a random delay of 60 to 180 ticks, because
        /// Next's upper bound is exclusive, and then moves it to State_DieingByNuke.
        /// </summary>
        public void State_WaitingForExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            //Assign a random deathclock here when we start the dieing phase
            //so they don't just jerk away from the spawn location
            Megaloptura.GameGuts.nRandom = new System.Random(Guid.NewGuid().GetHashCode());
            // Spreading the delay this way makes bugs on different columns burst at different
            // times.
            ((PigBugData)instance.extra).nDeathClock = Megaloptura.GameGuts.nRandom.Next(60, 181);

            //Place bug into state that will explode on the set column
            instance.currState = State_DieingByNuke;
            instance.bNewState = true;
        }//public void State_WaitingForExplosion(ref SpriteData data, ref SpriteInstance instance)

        //==============
        //HELPER STATE FUNCTION TO HOLD THE PIGBUG UNTIL EXPLOSION
        //==============
        public void State_DieingByNuke(ref SpriteData data, ref SpriteInstance instance)
        {
            ((PigBugData)instance.extra).nDeathClock--;
            // Once the clock reaches zero, the bug dies in the same way as a bullet or pusher
            // kill.
            if (((PigBugData)instance.extra).nDeathClock <= 0)
            {
                //Place bug into state to get either severed or have them leave
                //so they don't just jerk away from the spawn location
                instance.currState = State_Dieing;
                instance.bNewState = true;
            }
        }//public void State_DieingByNuke(ref SpriteData data, ref SpriteInstance instance)

        //==============
        //DIEING FUNCTION
        //==============
        public void State_Dieing(ref SpriteData data, ref SpriteInstance instance)
        {
            //If this is the first time our new state has been triggered,
            //tally up and spawn the squished remains, then hide ourselves
            if (instance.bNewState == true)
            {
                //Calculate amount that pigbug was pulled upwards before being severed
                //Tally up points,
                Megaloptura.GameGuts.nScore += (uint)Megaloptura.GameGuts.nBugPoints[(int)Megaloptura.GameGuts.BugType.PigBug];

                //Pause for another few cycles after being split
                ((PigBugData)instance.extra).nPausing = 30;

                //get deteriorating bonus points based on distance pulled up into screen
                int nPushedAmt = (int)(Megaloptura.GameGuts.fPusherStartPos - instance.position.Y);

                // A bug pushed up by 80 pixels or less earns no bonus. For example, a push of 200
                // falls below 240 - 80 = 160? No, 200 is not below 160 but is below 240, so it
                // adds 20. A push of 480 or more adds nothing.
                if (nPushedAmt > nLengthOfPushPhase)
                {
                    // The bands are 80 pixels wide once the push passes 80, and the bonus rises by
                    // 10 in each band up to 50.
                    if (nPushedAmt < (240 - nLengthOfPushPhase))
                        Megaloptura.GameGuts.nBonus += 10;
                    else if (nPushedAmt < (320 - nLengthOfPushPhase))
                        Megaloptura.GameGuts.nBonus += 20;
                    else if (nPushedAmt < (400 - nLengthOfPushPhase))
                        Megaloptura.GameGuts.nBonus += 30;
                    else if (nPushedAmt < (480 - nLengthOfPushPhase))
                        Megaloptura.GameGuts.nBonus += 40;
                    else if (nPushedAmt < (560 - nLengthOfPushPhase))
                        Megaloptura.GameGuts.nBonus += 50;
                }

                //Tell the spawner that the column is now free to host another PigBug
                Megaloptura.GameGuts.bSpawnedCol[((PigBugData)instance.extra).nSpawnColumn] = false;

                //Tell the PigBug leftovers to start splatting
                //send the location we were destroyed at,
                //plus the ID and the column
                //LIST OF THINGS TO TELL THE CHUNKS
                //==================
                //Our Location
                //Our ID so PigBug can remove us
                //Our Original Column
                CortexPostOffice.SendMail("squishedpigbug", "pigbug", (int)MessageType.Command, 0, "spawn", null, instance.nID, ((PigBugData)instance.extra).nSpawnColumn, instance.position.X, instance.position.Y);

                // Clearing the flag makes sure the scoring, the column release and the remains
                // spawn each happen only once per death.
                instance.bNewState = false;

                // The squished sprite takes over the visual, so this bug is hidden at once.
                instance.bVisible = false;
            }//if (instance.bNewState == true)

            //Pause for a bit before fading out
            ((PigBugData)instance.extra).nPausing--;
            // The nPausing countdown of 30 ticks begins counting in the same tick the death
            // starts.
            if (((PigBugData)instance.extra).nPausing <= 0)
            {
                //Just hide him quickly
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }//if (((PigBugData)instance.extra).nPausing <= 0)


            //FAILSAFE BUG KILLER
            instance.nHealth--;
            // nHealth is never reset when this state is entered, so its starting value decides
            // whether this branch fires before nPausing runs out.
            if (instance.nHealth <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }

        }//public void State_Dieing(ref SpriteData data, ref SpriteInstance instance)

        //PIGBUG IS NOW DEAD
        public void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                // The mail is addressed to the pigbug brain itself, which matches the instance by
                // nID and removes it.
                CortexPostOffice.SendMail("pigbug", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID);
            }
        }

        //WOOHOO, WE WON THE WAVE
        public void State_WeWon(ref SpriteData data, ref SpriteInstance instance)
        {
            // The bug lingers for 30 ticks and then fades out.
            if (instance.bNewState == true)
            {
                instance.nHealth = Megaloptura.GameGuts.nBugLingerFrames;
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

    }//public class Brains : CortexBrain
}//namespace pigbug
