using System;
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace squishedpigbug
{
    // Squished Pig Bug Brain implementation
    public class Brains : CortexBrain
    {
        /// <summary>
        /// These values are smaller than the live bug's, so the origin lines up with the remains
        /// art.
        /// </summary>
        private const int nMyWidth = 23;    //PigBug Width
        private const int nMyHeight = 20;   //PigBug Height
        //==============
        private const int nLengthOfPushPhase = 80;  //80 pixels before deving into screen
        //==============
        private SoundBank PigBugDeathSoundBank;



        /// <summary>
        /// This stores the bank whose sound ID is "pigbugdeath". If that ID is missing, the bank
        /// stays null and State_Splatting will fail.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            //Here we grab the path to the sound so we can load it in
            //initalize function
            //Only used with the weight putting pigbug into
            //a dieing state
            //Count through the sounds and when we find the pigbug, grab the path
            for(int i=0; i<data.sounds.Count; i++)
            {
                // If the ID appears more than once, the last match wins.
                if (data.sounds[i].sID == "pigbugdeath")
                {
                    //Grab the path from the sounds list
                    PigBugDeathSoundBank = data.sounds[i].CortexSoundBank;
                }
            }


        }//public override void Initialize(ref SpriteData data)

        /// <summary>
        /// This follows the live bug's protocol. nParamA is the ID and sort layer, and nParamB is
        /// the column.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Spawns sent while the menu is open are lost, so no remains appear for those bugs.
            if (CortexGlobals.bMenuActive)
                return;

            // The number drawn here is thrown away.
            if (currMessage.sParamA == "spawn")
            {
                Guid newguid = Guid.NewGuid();
                System.Random nRandom = new Random(newguid.GetHashCode());
                nRandom.Next(1, 100);

                //Create New PigBug here
                SpriteInstance NewInstance = data.CreateInstance("squishedpigbug_inst", currMessage.fParamA, currMessage.fParamB, 0, 0);
                NewInstance.bVisible = true;
                // State_Splatting lasts one tick. It plays the sound, sets a 30-tick hold and
                // moves on.
                NewInstance.currState = State_Splatting;
                NewInstance.bNewState = true;

                //ADJUST THE SORT DEPTH HERE SO WE RENDER CORRECTLY ON SAME SCREEN
                switch (currMessage.nParamA)
                {
                    // These use the same depth scheme as the live bug, 0.850 plus 0.001 times the
                    // ID, so the remains draw on the layer the bug had.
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

                //Assign data holder to instance
                SquishedPigBugData DataHolder = new SquishedPigBugData();
                // The later code casts extra to SquishedPigBugData, so this has to be set before
                // it is read.
                NewInstance.extra = DataHolder;

                ((SquishedPigBugData)NewInstance.extra).nSpawnColumn = currMessage.nParamB;

                //set original posiiton based on col, frame data
                NewInstance.origin.X = nMyWidth;
                // The origin is pinned to the bottom edge in the same way as the live bug.
                NewInstance.origin.Y = data.nFrameHeight - nMyHeight;

                //Initialize our animate direction
                Guid AnimGuid = Guid.NewGuid();
                System.Random AnimRandom = new System.Random(AnimGuid.GetHashCode());

                // This value is 1 or 2, but nothing in the shown states reads it.
                NewInstance.nAnimDirection = AnimRandom.Next(1, 3);
                NewInstance.nID = currMessage.nParamA;
            }

            // Unlike the live bug, no column weight is released here, because remains never added
            // any.
            if (currMessage.sParamA == "I am dead")
            {
                for (int i = 0; i < data.instances.Count; i++)
                {
                    if (currMessage.nParamA == data.instances[i].nID)
                    {
                        // This removes the item from the list directly, not through
                        // RemoveInstanceAt as the bug brain does.
                        data.instances.RemoveAt(i);
                    }
                }
            }//if (currMessage.sParamA == "I am dead")
        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// The menu freezes the remains as well.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;

            instance.currState(ref data, ref instance);

        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)

        /// <summary>
        /// The sound plays on the first tick the remains exist, not when they are created.
        /// </summary>
        public void State_Splatting(ref SpriteData data, ref SpriteInstance instance)
        {
            //Put the play sound here instead of in the initialize
            //create the explosion noise here
            PigBugDeathSoundBank.PlayCue("PigBugDeath");

            //Keep these pigs fading for 30 clicks
            instance.nHealth = 30;

            // The remains are held for 30 ticks, then fade, then remove themselves.
            instance.currState = State_Waiting;
            instance.bNewState = true;
        }

        /// <summary>
        /// The remains stay fully visible until nHealth reaches zero.
        /// </summary>
        public void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.nHealth--;
            if (instance.nHealth <= 0)
            {
                // From here the remains wait for the fade to finish before they report themselves
                // dead.
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeSquishOff;
                instance.bNewState = true;
            }
        }

        //NOW DEAD
        public void State_FadeSquishOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // The message repeats on every tick until the instance is removed.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("squishedpigbug", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID);
            }
        }
    }//public class Brains : CortexBrain
}//namespace squishedpigbug
