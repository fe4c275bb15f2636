using System;
using System.Collections.Generic;
using Cortex;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace flashscreen
{
    /// <summary>
    /// Drives a full-screen flash: on "Flash the screen" every instance fades toward red while the
    /// first instance alone scatters explosions around random points for 180 frames, then all
    /// reset.
    /// </summary>
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.instances.Count; i++)
            {
                // Drops any mailbox left from an earlier run and marks the instance as having
                // none.
                CortexPostOffice.RemoveMailbox(data.instances[i].sInstID);
                data.instances[i].nMailbox = -1;

                // set up the initial state
                data.instances[i].currState = State_Neutral;
                data.instances[i].bNewState = true;
            }
            
            //Set up stuff for doing explosions.
            //Compute all the sin and cosine of the angles we will be using.
            for (int iC = 0; iC < 360; iC++)
            {
                // Degrees to radians, so index iC of both tables holds the cosine and sine of iC
                // degrees (0 to 359).
                double dD = iC * Math.PI / 180.0;
                dCosArray[iC] = Math.Cos(dD);
                dSinArray[iC] = Math.Sin(dD);
            }
            //If we need to do any sound stuff
            for(int i = 0; i < data.sounds.Count; i++)
            {
                // The sound with ID "explosion" supplies the bank played when a flash starts;
                // without it the first PlayCue call fails on a null bank.
                if(data.sounds[i].sID == "explosion")
                {
                    ExplosionSoundBank = data.sounds[i].CortexSoundBank;
                }
            }

            // Each instance gets its own FlashScreenData, so no per-instance state is shared.
            for (int i = 0; i < data.instances.Count; i++)
            {
                //Define an object of our user defined data type
                //Give a reference of this new object to each and every instance.
                data.instances[i].extra = new FlashScreenData();

                //Default state for the sprite to be in.
                data.instances[i].currState = State_Neutral;
                
                //Ensure we know to run the new code first
                data.instances[i].bNewState = true;
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // While the menu is open, messages are dropped, so a flash requested then never
            // happens.
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            if (currMessage.sParamA == "Flash the screen")
            {
                // Every instance restarts the flash, even one already part way through.
                for (int i = 0; i < data.instances.Count; i++)
                {
                    data.instances[i].currState = State_SetupExplosion;
                    data.instances[i].bNewState = true;
                }
  
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            // Each instance runs its own state delegate every frame.
            instance.currState(ref data, ref instance);           
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_SetupExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            // Only the first instance plays the sound, sets the timer and picks the points, so a
            // flash makes one sound and one set of points however many instances exist.
            if (instance == data.instances[0])
            {
                ExplosionSoundBank.PlayCue("Explosion");
                nExplosionTimer = 180;
                bFadedRed = false;
                //Make a random number of explosions
                Random rRandom;
                int nExplodeCount;
                // Seeding from a new Guid's hash gives a different sequence on each call, even for
                // several Randoms made in one frame.
                rRandom = new Random(Guid.NewGuid().GetHashCode());
                // Upper bound is exclusive: 10 to 15 points.
                nExplodeCount = rRandom.Next(10, 16);
                // A flash that restarts a running one replaces its points.
                PusherLocationsArray.Clear();

                //Loop through putting the explosions all over the screen.
                for (int i = 0; i < nExplodeCount; i++)
                {
                    Random rRandomX = new Random(Guid.NewGuid().GetHashCode());
                    // get rand x W,H for the current sprite
                    float fRandomX = rRandomX.Next(71, 723);

                    Random rRandomY = new Random(Guid.NewGuid().GetHashCode());
                    // get rand x W,H for the current sprite
                    float fRandomY = rRandomY.Next(490, 600);

                    // Points fall within x 71..722 and y 490..599.
                    PusherLocations tempPush = new PusherLocations();
                    tempPush.fXLocation = fRandomX;
                    tempPush.fYLocation = fRandomY;

                    PusherLocationsArray.Add(tempPush);
                }

                // Lets the first instance start sending explosions.
                bGotAllCoords = true;
            }

            instance.bVisible = true;

            instance.currState = State_PushersExplode;
            instance.bNewState = true;
        }

        public class PusherLocations{

            public float fXLocation;
            public float fYLocation;

        }

        //A array of locations for the pusher explosions
        public static List<PusherLocations> PusherLocationsArray = new List<PusherLocations>();


        /// <summary>
        /// Fades the tint toward red until done, while the first instance counts down and sends
        /// explosions.
        /// </summary>
        private void State_PushersExplode(ref SpriteData data, ref SpriteInstance instance)
        {
            if (bFadedRed == false)
            {
                //This is different than the other "Fading" colors in that we are doing it
                //over multiple frames.
                FadeToRed(ref data, ref instance);
            }

            if (instance == data.instances[0])
            {
                // Counts down from 180: about 3 seconds at 60 frames a second.
                nExplosionTimer--;

                if (bGotAllCoords == true)
                {
                    // With 180 frames, 36 frames pass this test, each sending a fresh burst.
                    if(nExplosionTimer % 5 == 0)//On every 5th frame send pusher explosions.
                    {
                        float fTempX = 0f;
                        float fTempY = 0f;
                        int nTempRotation = 0;

                        //Quick ram the pushers topMost RNG
                        Megaloptura.GameGuts.nRandom = new System.Random(System.Guid.NewGuid().GetHashCode());
                        // One count, 10 to 15, used for every point in this burst: 12 points and
                        // 13 gives 156 messages.
                        int nExplosionsPerPoint = Megaloptura.GameGuts.nRandom.Next(10, 16);
                        //Send an explosion notice to every pusher for the length of the flash screen
                        for (int i = 0; i < PusherLocationsArray.Count; i++)
                        {

                            for(int j = 0; j < nExplosionsPerPoint; j++)
                            {
                                //Get the current explosion
                                GetPosition(ref fTempX, ref fTempY, ref nTempRotation);
                                fTempX = fTempX + PusherLocationsArray[i].fXLocation;
                                fTempY = fTempY + PusherLocationsArray[i].fYLocation;
                                // Adds 45 degrees to the random angle before it is sent as the
                                // sprite's rotation.
                                nTempRotation = nTempRotation + 45; //Just to shake it up a little bit
                                CortexPostOffice.SendMail("pusherexplosions", "flashscreen", (int)MessageType.Command, 0,
                                                        "Time to Explode", null, nTempRotation, 0, fTempX, fTempY);
                            }
                        }
                    }
                }
            }

            // Every instance leaves on its own check, but only the first counts the timer down.
            if (nExplosionTimer <= 0)
            {
                instance.currState = State_Reset; 
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// Puts everything back so the next "Flash the screen" starts from the same state.
        /// </summary>
        private void State_Reset(ref SpriteData data, ref SpriteInstance instance)
        {
            bFadedRed = false;
            bGotAllCoords = false;
            instance.bVisible = false;
            // Restores the untinted colour that FadeToRed changes.
            instance.SetAlphaTint(255,255,255,255); 
            
            // Emptied so the next flash doesn't add its points to the old ones and send more
            // explosions.
            for(int i = PusherLocationsArray.Count - 1; i >= 0; i--)
            {
                PusherLocationsArray.RemoveAt(i);
            }
  
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }


        /// <summary>
        /// Starts true, so no fade runs until State_SetupExplosion clears it.
        /// </summary>
        bool bFadedRed = true;
        private int nExplosionTimer;
        private bool bGotAllCoords;

        //Useful constants for our code
        private const int nMaxExplodeRadius = 51;

        //Variables for getting the location of the random explosions
        private double[] dCosArray = new double[360];
        private double[] dSinArray = new double[360];
        private SoundBank ExplosionSoundBank;

  
        //Our fade to red
        //It is a different fade algorithm because we do it over multiple frames.
        private void FadeToRed(ref SpriteData data, ref SpriteInstance instance)
        {
            // Blue, green and alpha all take the blue tint's fall and drop 7 a frame, red only 5,
            // so the colour shifts toward red.
            int nG = instance.nBlueTint;
            int nR = instance.nRedTint;

            nG = nG - 7;
            if (nG <= 0)
            {
                nG = 0;
            }

            // From 255, red reaches 0 after 51 frames: the fade takes 51 frames, with the rest at
            // 0 from frame 37.
            nR = nR - 5;
            if (nR <= 0)
            {
                // Once red is gone the sprite hides and the tint resets, ending the fade.
                nR = 0;
                instance.bVisible = false; //Make sure that the sprite is hidden.
                instance.SetAlphaTint(255, 255, 255, 255);
                bFadedRed = true;
            }
            else
            {
                instance.SetAlphaTint((byte)nR, (byte)nG, (byte)nG, (byte)nG);
            }
        }

        /// <summary>
        /// Gives a random offset inside a circle of radius under 51 around a point, plus the angle
        /// used.
        /// </summary>
        private void GetPosition(ref float fTempX, ref float fTempY, ref int nTempAngle)
        {
            //Pick a point on the screen (circle centered on a point)
            Megaloptura.GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());
            // Radius 0 to 50.
            int nRadius = Megaloptura.GameGuts.nRandom.Next(0, nMaxExplodeRadius);

            //Pick an angle to use
            nTempAngle = Megaloptura.GameGuts.nRandom.Next(0, 360);

            // The angle is a whole degree, so the tables built in Initialize are enough.
            fTempX = (float)(nRadius * dCosArray[nTempAngle]);
            fTempY = (float)(nRadius * dSinArray[nTempAngle]);
        }
    }
}
