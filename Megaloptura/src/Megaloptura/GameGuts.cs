using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Cortex;

namespace Megaloptura
{
    /// <summary>
    /// Weights per column: bug weight is the sum of the tiers (type index + 1) of bugs spawned
    /// there; power-up weight is 0 or 1.
    /// </summary>
    public class GameColumn
    {
        public int nBugWeight = 0;
        public int nPowerUpWeight = 0;
    }

    /// <summary>
    /// Class to store members required for a pusher piston
    /// </summary>
    public class Pusher
    {
        public int nTimer = 0;
        public bool bActive = false;
    }

    public class BugConfig
    {
        public int[] nBugFrequency = new int[3];
        public int nMaxBugWeight = 5;
        public int nBugsPerWave = 25;
        public int nMaxSpawn = 2;
        public int nYPowerUpLimit = 250;
    }

    public class HighScore
    {
        public uint nHighScore;
    }

    /// <summary>
    /// The static constructor fills five default high scores, highest first: 15000, 13000, 11000,
    /// 9000, 7000.
    /// </summary>
    public static class HighGameScores
    {
        public static List<HighScore> HighScoresArray;
        public static uint nGameScore;

        static HighGameScores()
        {
            HighScoresArray = new List<HighScore>();

            nGameScore = 15000;

            for (int i = 0; i < 5; i++)
            {
               HighScore scorePass = new HighScore();
               scorePass.nHighScore = nGameScore;
               HighScoresArray.Add(scorePass);

               // After the loop nGameScore is 5000, not a score from play.
               nGameScore -= 2000;
            }
        }
    }

    /// <summary>
    /// Class for handling the logic of the main game
    /// </summary>
    public static class GameGuts
    {
        public enum BugType
        {
            Beetle = 0,
            MegaBug = 1,
            GrubWorm = 2,
            PigBug = 3,
        }

        public enum PowerUpType
        {
            None,
            Crippler,
            SpeedUp,
            ExtraNuke,
            ExtraLife,
            Guns,
            DoublePusher,
            RandomPU,
            SlowedDown,
        }

        public enum ZoneType
        {
            Earth,
        }

        public static bool bPlayerLost = false;
        public static bool bWaveComplete = false;//Indication that some bugs warped on the board and we should wait until they get back to their home
        public static bool bCrippledPusher = false;   //Used to determine movement after spawning a cripple power-up
        public static bool bGamesOver = false;

        //Pusher vars
        public static int nNumberOfPushers = 8;//Number of pushers to start with on the level
        public const int nColumnWidth = 79;
        public const int nStartColumn = 111;
        public static float fPusherStartPos;
        public static int nActivePusher = 3;//Piston that new bugs will spawn on
        public static int nSecondActivePusher = -1;//Second piston that generates bugs, if the double pusher is activated
        /// <summary>
        /// Array sizes are fixed from nNumberOfPushers when the class loads; raising it later does
        /// not grow fPusherY or Columns.
        /// </summary>
        public static float[] fPusherY = new float[nNumberOfPushers];

        //Bug/enemie vars
        public static int nLastSpawnTimer = 0;//Timer until a bug is generated - generation delay test
        /// <summary>
        /// Only the array is allocated here; its elements stay null and must be filled before
        /// GenerateBugs, GeneratePU or ResetGame index them.
        /// </summary>
        public static GameColumn[] Columns = new GameColumn[nNumberOfPushers];
        /// <summary>
        /// Per-frame flags, one per column, that stop two bugs spawning in the same column in one
        /// frame.
        /// </summary>
        public static bool[] bSpawnedCol = new bool[8] {false, false, false, false, false, false, false, false};
        public static int nTotalBugWeight = 0;
        public static int nSpawnCol = 0;
        public static int nMaxBugWeight = 5;//Bug count before generation stops
        private const int nTotalBugTypes = 4;

        public static int nBugsPerWave = 25;//Max number of bugs per wave
        public static int nBugCount = 0;//How many bugs have spawned during the level
        public static int nKilledBugs = 0;//How many bugs were killed during the level
        public static int nMaxSpawn = 2;//How many Bugs spawn per tick
        /// <summary>
        /// Seeded from a new Guid hash; the spawn code replaces this instance with a freshly seeded
        /// one before each draw.
        /// </summary>
        public static Random nRandom = new Random(Guid.NewGuid().GetHashCode());
        public static int nMegaBugKnockBacks = 1;
        /// <summary>
        /// Cumulative use: 1–47 beetle, 48–85 megabug, 86–100 grubworm; the three must add to 100
        /// for every roll to land.
        /// </summary>
        public static int[] nBugFrequency = new int[] {47, 38, 15};//Frequency table for bugs - each number represents a bug %
        public static BugConfig[] WaveConfigArray = new BugConfig[40];//40 different configurations to be used sequentially in a game
        public static bool bInTheGame = false;//Determines when the player can do stuff - cleared if nuke wiped out all the bugs
        public static bool bWaitState = true;
        public static bool bNukeExploding = false;
        public static bool bBetweenLevels = true;
        public static bool bDemoIsOver = false;
        public static bool bBuyNow = true;//Will be true when buy game message pops up
        public static int nSelectedZone = 0;
        public static ZoneType nCurrentZone = ZoneType.Earth;

        public const int nGameOverLinger = 60;
        public const int nWaveLingerFrames = 120;
        public const int nBonusLingerFrames = 60;
        public const int nBugLingerFrames = 30;
        private static int nGenerationDelay = 180;//Delay in frames until a new bug can be generated

        //Power-up vars
        public static bool bSpawnedPU = false;
        public static bool[] bPowerUpSpawned = new bool[9] { false, false, false, false, false, false, false, false, false };
        public static bool[] bPUSpawnedCol = new bool[8] { false, false, false, false, false, false, false, false };
        public static bool bSpawnedCrippler = false;
        public static bool bSpawnedDblPusher = false;
        public static bool bPowerUpMeter = false;
        public static int nPUSpawnCol = 0;
        public static int nLastPUSpawnTimer = 0;
        public static int nPUSpawnDelay = 60;
        public static int nPowerUpTimer = 0;
        public static PowerUpType nCurrentPowerUp = PowerUpType.None;
        /// <summary>
        /// Used as thresholds, not cumulative: a roll below 11 picks the current index.
        /// </summary>
        public static int[] nPUFrequency = new int[9] { 11, 11, 11, 11, 11, 11, 11, 11, 11 };    //array to store the frequency of PU's
        public static int nTotPowerUpWeight = 1;    //weight of power-up currently spawned
        public static int nMaxPUWeight = 1; //maximum weight of PU in any column
        public static int nTotalPUTypes = 9;
        public static int nSelectedPU = 0;
        public static int nGunsTimer = 0;
        public static int nYPowerUpLimit = 0;//Power-up spawn limit determined per configuration

        //Score vars
        public static bool bFoundScore2Change = false;
        public static uint nScore = 0;
        public static uint nSavedScore = 0; 
        public static uint nDisplayScore = 0;
        public static int nBonus = 0;//Bonus for level completion - we need a counter in the script to countdown while this is updated
        public static int nLives = 3;
        public static int nNukes = 0;
        public static int nWave = 1;//Start off at this lavel
        public static int nConfigIndex = 0;//Start at this config
        /// <summary>
        /// Points indexed by BugType: beetle 25, megabug 50, grubworm 100, pigbug 250.
        /// </summary>
        public static int[] nBugPoints = new int[4] {25, 50, 100, 250};
        public static int nHighScoresIndex = 0;

        /// <summary>
        /// Activate a new pusher
        /// </summary>
        public static void ActivatePusherRight()
        {
            // Moves the active piston one column right, wrapping from the last column (7) back to
            // 0.
            nActivePusher++;

            if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher)
            {//We also need a second counter for the second column of pistons
                // The second piston moves in step only while DoublePusher is the current power-up,
                // and wraps the same way.
                nSecondActivePusher++;

                if (nSecondActivePusher > nNumberOfPushers - 1)
                {
                    nSecondActivePusher = 0;
                }
            }

            if (nActivePusher > nNumberOfPushers - 1)
            {
                nActivePusher = 0;
            }
        }

        /// <summary>
        /// Activate a new pusher
        /// </summary>
        public static void ActivatePusherLeft()
        {
            // Moves the active piston one column left, wrapping from 0 to the last column.
            nActivePusher--;

            if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher)
            {//We also need a second counter for the second column of pistons
                nSecondActivePusher--;

                if (nSecondActivePusher < 0)
                {
                    nSecondActivePusher = nNumberOfPushers - 1;
                }
            }

            if (nActivePusher < 0)
            {
                nActivePusher = nNumberOfPushers - 1;
            }
        }

        /// <summary>
        /// Based on bug frequency, number of enemies allowed on screen etc genetates a new bug
        /// </summary>
        public static void GenerateBugs()
        {//Based on bug frequency, number of enemies allowed on screen etc genetates a new bug
            int nSpawn = (int)BugType.Beetle, nLoops, nSpawnAttempts;
            bool bLocatedSpawn;

            // Returning before the timer increments means the spawn delay does not advance during
            // a nuke.
            if (bNukeExploding) { return; }//If a nuke is exploding don't spawn

            // Recomputed from the columns each call so the total always matches what is on the
            // board.
            nTotalBugWeight = 0;

            nLastSpawnTimer++;

            // No spawn until 180 calls since the last bug was picked.
            if (nLastSpawnTimer < nGenerationDelay) { return; }

            for (int i = 0; i < nNumberOfPushers; i++)
            {//See if there's any room on the board for bugs to spawn
                nTotalBugWeight += Columns[i].nBugWeight;
            }

            // Stops once the board holds the weight cap, e.g. cap 10 with weights 4+3+3 on board.
            if (nTotalBugWeight >= nMaxBugWeight) { return; }

            //Bug is viable for spawn and should get generated
            Guid guid = Guid.NewGuid();
            nRandom = new Random(guid.GetHashCode());
            // Between 1 and nMaxSpawn bugs are tried this call.
            nSpawnAttempts = nRandom.Next(1, nMaxSpawn + 1);

            // Clamps so the wave total is never exceeded, e.g. 24 spawned of 25 with 2 tries
            // becomes 1 try.
            if (nBugCount + nSpawnAttempts > nBugsPerWave)
	        {
		          nSpawnAttempts = nBugsPerWave - nBugCount;
	        }

            for (nLoops = 0; nLoops < nSpawnAttempts; nLoops++)
            {//How many columns to try during spawn
                guid = Guid.NewGuid();
                nRandom = new Random(guid.GetHashCode());//Using a new seed is intentional to avoid having the same random number repeated
                // Picks one of the 8 columns; the upper bound is exclusive.
                nSpawnCol = nRandom.Next(0, 8);

                if (bSpawnedCol[nSpawnCol] != true)
                {//Found a column where a bug can spawn
                    bSpawnedCol[nSpawnCol] = true;//Reset at the end of the frame
                }
                else
                {//We need to search for another empty column to spawn into
                    bLocatedSpawn = false;

                     // Falls back to the lowest-index free column, so retries are biased toward
                     // the left.
                     for (int i = 0; i < 8; i++)
                     {//Find an unused column for this bug spawn
                        if (bSpawnedCol[i] != true)
                        {
                            bSpawnedCol[i] = true;
                            nSpawnCol = i;
                            bLocatedSpawn = true;
                            break;
                        }
                     }
                     
                     if (bLocatedSpawn != true)
                     {//Didn't locate a free spawn point - goodbye
                         // All 8 columns used this frame; any remaining tries are dropped.
                         return;//function over in this case
                     }
                }

                nRandom = new Random(Guid.NewGuid().GetHashCode());
                int nGenerate = nRandom.Next(1, 101);

                for (int i = 0; i < nTotalBugTypes; i++)
                {//Find out which bug gets generated based on the frequency table
                    // Rolls are matched against running sums, so a roll of 60 lands at i == 1 (47
                    // < 60 ≤ 85).
                    if (i == 2 && nGenerate <= nBugFrequency[i] + nBugFrequency[i - 1] + nBugFrequency[i - 2])
                    {
                        nSpawn = i;
                        // The spawn timer resets only once a bug type is picked; with a full table
                        // that is every roll.
                        nLastSpawnTimer = 0;
                        break;
                    }
                    else if (i == 1 && nGenerate <= nBugFrequency[i] + nBugFrequency[i - 1])
                    {
                        nSpawn = i;
                        nLastSpawnTimer = 0;
                        break;
                    }
                    else if (nGenerate <= nBugFrequency[i])
                    {
                        nSpawn = i;
                        nLastSpawnTimer = 0;
                        break;
                    }
                }

                // Bug tier is type index + 1, so a grubworm adds 3 weight.
                int nTotalWeight = nTotalBugWeight + (nSpawn + 1);

                // Steps down to lighter bugs until it fits, e.g. total 8 of 10 turns a grubworm
                // (3) into a megabug (2).
                while ((nTotalWeight > nMaxBugWeight) && (nSpawn > 0))
                {//This bug will cause the max weight to be busted so spawn a different level bug
                    nSpawn--;
                    nTotalWeight = nTotalBugWeight + (nSpawn + 1);
                }

                if ((nTotalWeight > nMaxBugWeight) && (nSpawn == 0))
                {//We went through the loop, and could not find a viable bug to spawn!  Allow the column to spawn a different bug type
                    // The column flag is released so a later try this frame may use it.
                    bSpawnedCol[nSpawnCol] = false;
                    return;//End function since we didn't find a viable bug this time around
                }

                Columns[nSpawnCol].nBugWeight += (nSpawn + 1);//Odd but, nSpawn 0 is bug level 1, etc - makes the math a little easier
                nTotalBugWeight += (nSpawn + 1);//Used to check if level is busted before trying to spawn a bug

                // Column x: 111 + col × 79, e.g. column 3 is at 348.
                int nSpawnX = nStartColumn + (nSpawnCol * nColumnWidth);//Where the spawn starts at

                string sBugName = "";

                // BugType.PigBug has no case here and the roll can never choose it, so sBugName
                // only goes unset if that changes.
                switch (nSpawn)
                {
                    case (int)BugType.Beetle:
                        sBugName = "beetle";
                        break;
                    case (int)BugType.MegaBug:
                        sBugName = "megabug";
                        break;
                    case (int)BugType.GrubWorm:
                        sBugName = "grubworm";
                        break;
                    default:
                        break;
                }
    
                // Spawn message carries column, x and a start y of -10.
                CortexPostOffice.SendMail(sBugName, "GameGuts", (int)MessageType.Command, 0, "spawn", null, nSpawnCol, 0, nSpawnX, -10);
    
                nBugCount++;
                // Each bug spawned gives one chance at a power-up.
                GeneratePU();//Only generate power-ups when bugs are spawned that should
            }
        }

        /// <summary>
        /// Generate a power-up if one is allowed to spawn
        /// </summary>
        public static void GeneratePU()
        {
            bool bLocatedSpawn;

            bSpawnedPU = false;//We haven't generated yet

            nTotPowerUpWeight = 0;

            // No power-ups spawn while Guns is running.
            if (GameGuts.nCurrentPowerUp == PowerUpType.Guns) { return; }

            nLastPUSpawnTimer++;

            for (int i = 0; i < nNumberOfPushers; i++)
            {//See if there's any room on the board for power-ups to spawn
                nTotPowerUpWeight += Columns[i].nPowerUpWeight;
            }

            // With a cap of 1, any power-up on the board blocks another.
            if (nTotPowerUpWeight >= nMaxPUWeight) { return; }

            SelectPowerUp();

            if (!bSpawnedPU) { return; }//Don't spawn another power-up

            //Power-up is viable for spawn and should get generated
            nRandom = new Random(Guid.NewGuid().GetHashCode());//Using a new seed is intentional to avoid having the same random number repeated
            // Random column from 0 to 6; column 7 is reached only by the fallback search.
            nPUSpawnCol = nRandom.Next(0, 7);

            // Rerolls until the power-up is not in the player's column.
            while (nPUSpawnCol == nActivePusher)
            {//don't spawn a power-up on the player
                nPUSpawnCol = nRandom.Next(0, 7);
            }

            if (bPUSpawnedCol[nPUSpawnCol] != true)
            {//Found a column where a bug can spawn
                bPUSpawnedCol[nPUSpawnCol] = true;//Will get reset at the end of the frame
            }
            else
            {//We need to search for another empty column to spawn into
                bLocatedSpawn = false;

                 for (int i = 0; i < nNumberOfPushers; i++)
                 {//Find an unused column for this bug spawn
                    if (bPUSpawnedCol[i] != true)
                    {//minus one because of the way the pistons position themselves
                        // Acts as an if: runs once and breaks when the column is not the player's.
                        while (i != nActivePusher)
                        {//don't generate in the column where the player is located
                            bPUSpawnedCol[i] = true;
                            nPUSpawnCol = i;
                            bLocatedSpawn = true;
                            break;
                        }
                    }

                    if (bLocatedSpawn) { break; }
                 }
                 
                 if (bLocatedSpawn != true)
                 {//Didn't locate a free spawn point
                     return;//function over in this case
                 }
            }

            // Set to 1 rather than added to, so a column never holds more than one.
            Columns[nPUSpawnCol].nPowerUpWeight = 1;//Only one power-up can spawn at a time
            //powerup weight doesn't need to get increased since only one can spawn at a time

            int nSpawnX = nStartColumn + (nPUSpawnCol * nColumnWidth);//Where the spawn starts at

            nRandom = new Random(Guid.NewGuid().GetHashCode());//Using a new seed is intentional to avoid having the same random number repeated
            // Start height between 100 and 449.
            int nSpawnY = nRandom.Next(100, 450);
            string sPUName = "";

            // Indices follow PowerUpType; 0 is None and never gets here because SelectPowerUp
            // returns before setting bSpawnedPU.
            switch (nSelectedPU)
            {//Select which power-up animation to fire
                case (int)PowerUpType.Crippler:
                    sPUName = "crippler";
                    bSpawnedCrippler = true;//Because a crippler goes random
                    break;
                case (int)PowerUpType.SpeedUp:
                    sPUName = "speedup";
                    break;
                case (int)PowerUpType.ExtraNuke:
                    sPUName = "extranuke";
                    break;
                case (int)PowerUpType.ExtraLife:
                    sPUName = "extralife";
                    break;
                case (int)PowerUpType.Guns:
                    sPUName = "guns";
                    break;
                case (int)PowerUpType.DoublePusher:
                    sPUName = "doublepusher";
                    bSpawnedDblPusher = true;
                    break;
                case (int)PowerUpType.RandomPU:
                    sPUName = "randompu";
                    break;
                case (int)PowerUpType.SlowedDown:
                    sPUName = "sloweddown";
                    break;
                default:
                    break;
            }

            CortexPostOffice.SendMail(sPUName, "GameGuts", (int)MessageType.Command, 0, "spawn", null, 0, nPUSpawnCol, nSpawnX, nSpawnY);
        }

        /// <summary>
        /// Select and verify a power-up should spawn
        /// </summary>
        public static void SelectPowerUp()
        {
            int nRandNum;

             nRandom = new Random(Guid.NewGuid().GetHashCode()); 
            // The first roll is 1–99 but rerolls are 0–99, so only rerolls can give 0.
            nRandNum = nRandom.Next(1, 100);   

            for (int i = 0; i < nTotalPUTypes; i++)
            {//generate selection until we find an array value that is smaller
                // Each type is tested with a fresh roll, so earlier indices win more often, and if
                // all nine rolls fail nothing spawns.
                if (nRandNum < nPUFrequency[i])
                {//selected value works, save so we don't over loop
                    nSelectedPU = i;//Global variable with the proper power-up
                    // An ExtraLife roll is dropped when lives are over 3; ExtraNuke is dropped at
                    // 3 or more nukes.
                    if (nSelectedPU == (int)PowerUpType.ExtraLife && nLives > 3) { nSelectedPU = (int)PowerUpType.None; }//Guarantee max lives is 3
                    if (nSelectedPU == (int)PowerUpType.ExtraNuke && nNukes >= 3) { nSelectedPU = (int)PowerUpType.None; }
                    // DoublePusher cannot be picked while the pusher is crippled.
                    if ((nSelectedPU == (int)PowerUpType.DoublePusher) && (bCrippledPusher == true)) { nSelectedPU = (int)PowerUpType.None; } //can't have ds's and con
                    if (nSelectedPU == (int)PowerUpType.None) { return; }//Don't spawn none power-up
                    bPowerUpSpawned[nSelectedPU] = true;//This keeps track of which power-ups have been spawned this level
                    bSpawnedPU = true;//Ok to spawn at end of function
                    return; 
                }
                else
                {//try again
                    if ((i + 1) < GameGuts.nTotalPUTypes)  
                    {
                        nRandom = new Random(Guid.NewGuid().GetHashCode());
                        nRandNum = nRandom.Next(0, 100);
                    }
                }
            }
        }

        /// <summary>
        /// Handle logic for the counting down of power-ups that can timeout
        /// </summary>
        public static void UpdatePowerUps()
        {
            // Any power-up other than None counts down one per call.
            if (nCurrentPowerUp > PowerUpType.None)
            {//Only power-ups that time-out during count down
                nPowerUpTimer--;

                if (nPowerUpTimer <= 0)
                {//Set back to none because the power-up timer has expired
                    if (GameGuts.nCurrentPowerUp == GameGuts.PowerUpType.DoublePusher)
                    {
                        // -1 marks the second piston as unused once DoublePusher ends.
                        GameGuts.nSecondActivePusher = -1;//flag for dead position
                    }

                    nPowerUpTimer = 0;
                    nCurrentPowerUp = PowerUpType.None;
                }
            }
        }

        /// <summary>
        /// Reset the game so it can be played again
        /// </summary>
        public static void ResetGame()
        {//Initialize the board
            // Columns' bug weights are not cleared here, only power-up weights and the spawn
            // flags.
            nActivePusher = 3;//Starting position
            bPlayerLost = false;
            nSpawnCol = 0;
            nLastSpawnTimer = 0;
            nTotalBugWeight = 0;
            // Starting values differ from the field defaults: weight cap 10, 10 bugs per wave, 1
            // spawn per call.
            nMaxBugWeight = 10;
            nBugsPerWave = 10;
            nBugCount = 0;
            nKilledBugs = 0;
            nMaxSpawn = 1;
            nScore = 0;
            nDisplayScore = 0;
            nBonus = 0;
            nLives = 3;
            nNukes = 0;
            nWave = 1;//Start off at this level
            nConfigIndex = 0;//Start at this config
            nSelectedZone = 0;//Start at earth
            nCurrentPowerUp = PowerUpType.None;
            nPowerUpTimer = 0;

            for (int i = 0; i < nNumberOfPushers; i++)
            {
                Columns[i].nPowerUpWeight = 0;
                bPUSpawnedCol[i] = false;
                bSpawnedCol[i] = false;
            }
        }
    }
}
