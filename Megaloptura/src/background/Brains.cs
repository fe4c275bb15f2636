/*
 * Runs the play background: it marks the game as started, replaces the eight column objects, fills
 * forty wave configurations, and then drives spawning and wave completion as a chain of states.
 * After Initialize, only the first instance runs states. It waits a few updates, announces the
 * wave, and then idles until a "Start Spawning" message moves it through Setup, Spawn and
 * WaveCompletion. All counters, flags and tables live in static GameGuts fields, which other
 * brains such as PowerUpBrain also read and write. While the menu is open, both message handling
 * and updates return at once, so the whole sequence pauses.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Cortex;
using Megaloptura;


namespace background
{
    /// <summary>
    /// Play background that resets the eight columns, fills the forty wave settings, and runs
    /// spawning and wave completion.
    /// </summary>
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Frame count used to delay the first wave display.
        /// </summary>
        private int nSpinUp = 0;
        /// <summary>
        /// Creates new column and wave objects, so calling this again throws away any per-column
        /// power-up weight or wave change made since the last call. It needs at least one instance
        /// in data.instances, because it ends by setting the state of instances[0].
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            //**CLEARS THE ARRAYS GAMEGUTS USES**//
            GameGuts.bInTheGame = true;
            // Resetting the counter here means each Initialize waits through the full spin-up in
            // State_FirstTime before the wave is announced again.
            nSpinUp = 0;
            // Eight columns, matching the eight spawn flags cleared in the setup state.
            for (int nPartition = 0; nPartition < 8; nPartition++)
            {
                // Each column gets a new GameColumn. State_Spawn and PowerUpBrain's
                // State_DeadNGone later write nPowerUpWeight into these same objects by column
                // index.
                GameGuts.Columns[nPartition] = new GameColumn();
            }

            // Gives every wave default values first, so any field a wave block leaves out keeps
            // these numbers.
            for (int nIndex = 0; nIndex < 40; nIndex++)
            {
                // A new BugConfig for each index makes the values set in this loop the starting
                // point. The numbered blocks below overwrite only the fields they name.
                GameGuts.WaveConfigArray[nIndex] = new BugConfig();
                // All three weights start at zero, so an index that no block filled in would give
                // no weight to any bug type.
                GameGuts.WaveConfigArray[nIndex].nBugFrequency[(int)GameGuts.BugType.Beetle] = 0;
                GameGuts.WaveConfigArray[nIndex].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 0;
                GameGuts.WaveConfigArray[nIndex].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
                GameGuts.WaveConfigArray[nIndex].nMaxBugWeight = 5;
                // No wave block overrides the count, so every wave has 25 bugs.
                GameGuts.WaveConfigArray[nIndex].nBugsPerWave = 25;
                GameGuts.WaveConfigArray[nIndex].nMaxSpawn = 2;
                // No block below sets nYPowerUpLimit, so all forty waves keep 250.
                GameGuts.WaveConfigArray[nIndex].nYPowerUpLimit = 250;
            }
            // In each wave the grub, ladybeetle and bomb beetle weights add up to 100, for example
            // 80 + 19 + 1 in wave index 10, so they read as percentages.
            GameGuts.WaveConfigArray[0].nBugFrequency[(int)GameGuts.BugType.Beetle] = 100;
            // MegaBug 0, GrubWorm 0, weight cap 5 and spawn limit 2 only restate the loop
            // defaults. Index 0 differs from the defaults in its Beetle weight of 100 alone.
            GameGuts.WaveConfigArray[0].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 0;
            GameGuts.WaveConfigArray[0].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[0].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[0].nMaxSpawn = 2;

            // From here grubs drop by 2 and ladybeetles rise by 2 each wave until wave index 9.
            GameGuts.WaveConfigArray[1].nBugFrequency[(int)GameGuts.BugType.Beetle] = 98;
            // For example, index 1 is 98 + 2 + 0 = 100 and index 9 is 82 + 18 + 0 = 100. MegaBug
            // gains exactly what Beetle loses, and GrubWorm stays at zero throughout.
            GameGuts.WaveConfigArray[1].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 2;
            GameGuts.WaveConfigArray[1].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[1].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[1].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[2].nBugFrequency[(int)GameGuts.BugType.Beetle] = 96;
            GameGuts.WaveConfigArray[2].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 4;
            GameGuts.WaveConfigArray[2].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[2].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[2].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[3].nBugFrequency[(int)GameGuts.BugType.Beetle] = 94;
            GameGuts.WaveConfigArray[3].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 6;
            GameGuts.WaveConfigArray[3].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[3].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[3].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[4].nBugFrequency[(int)GameGuts.BugType.Beetle] = 92;
            GameGuts.WaveConfigArray[4].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 8;
            GameGuts.WaveConfigArray[4].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[4].nMaxBugWeight = 5;
            // The spawn limit rises to 3 for wave indexes 4 to 7, then drops back to 2.
            GameGuts.WaveConfigArray[4].nMaxSpawn = 3;


            GameGuts.WaveConfigArray[5].nBugFrequency[(int)GameGuts.BugType.Beetle] = 90;
            GameGuts.WaveConfigArray[5].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 10;
            GameGuts.WaveConfigArray[5].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[5].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[5].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[6].nBugFrequency[(int)GameGuts.BugType.Beetle] = 88;
            GameGuts.WaveConfigArray[6].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 12;
            GameGuts.WaveConfigArray[6].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[6].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[6].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[7].nBugFrequency[(int)GameGuts.BugType.Beetle] = 86;
            GameGuts.WaveConfigArray[7].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 14;
            GameGuts.WaveConfigArray[7].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[7].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[7].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[8].nBugFrequency[(int)GameGuts.BugType.Beetle] = 84;
            GameGuts.WaveConfigArray[8].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 16;
            GameGuts.WaveConfigArray[8].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            // The weight cap climbs from 5 to 6, 7 and 8 across indexes 8, 9 and 10. It drops back
            // to 6 at index 11 and stays 6 through index 35.
            GameGuts.WaveConfigArray[8].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[8].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[9].nBugFrequency[(int)GameGuts.BugType.Beetle] = 82;
            GameGuts.WaveConfigArray[9].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 18;
            GameGuts.WaveConfigArray[9].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 0;
            GameGuts.WaveConfigArray[9].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[9].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[10].nBugFrequency[(int)GameGuts.BugType.Beetle] = 80;
            GameGuts.WaveConfigArray[10].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 19;
            // Bomb beetles first appear here and rise by 1 each wave, while ladybeetles now rise
            // by only 1.
            GameGuts.WaveConfigArray[10].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 1;
            GameGuts.WaveConfigArray[10].nMaxBugWeight = 8;
            // Wave indexes 10 to 19 allow four spawns at a time.
            GameGuts.WaveConfigArray[10].nMaxSpawn = 4;

            // From index 11 to 34, Beetle falls by 2 per index while MegaBug and GrubWorm each
            // rise by 1. For example, index 20 is 60 + 29 + 11 and index 34 is 32 + 43 + 25, both
            // totalling 100.
            GameGuts.WaveConfigArray[11].nBugFrequency[(int)GameGuts.BugType.Beetle] = 78;
            GameGuts.WaveConfigArray[11].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 20;
            GameGuts.WaveConfigArray[11].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 2;
            GameGuts.WaveConfigArray[11].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[11].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[12].nBugFrequency[(int)GameGuts.BugType.Beetle] = 76;
            GameGuts.WaveConfigArray[12].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 21;
            GameGuts.WaveConfigArray[12].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 3;
            GameGuts.WaveConfigArray[12].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[12].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[13].nBugFrequency[(int)GameGuts.BugType.Beetle] = 74;
            GameGuts.WaveConfigArray[13].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 22;
            GameGuts.WaveConfigArray[13].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 4;
            GameGuts.WaveConfigArray[13].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[13].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[14].nBugFrequency[(int)GameGuts.BugType.Beetle] = 72;
            GameGuts.WaveConfigArray[14].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 23;
            GameGuts.WaveConfigArray[14].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 5;
            GameGuts.WaveConfigArray[14].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[14].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[15].nBugFrequency[(int)GameGuts.BugType.Beetle] = 70;
            GameGuts.WaveConfigArray[15].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 24;
            GameGuts.WaveConfigArray[15].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 6;
            GameGuts.WaveConfigArray[15].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[15].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[16].nBugFrequency[(int)GameGuts.BugType.Beetle] = 68;
            GameGuts.WaveConfigArray[16].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 25;
            GameGuts.WaveConfigArray[16].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 7;
            GameGuts.WaveConfigArray[16].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[16].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[17].nBugFrequency[(int)GameGuts.BugType.Beetle] = 66;
            GameGuts.WaveConfigArray[17].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 26;
            GameGuts.WaveConfigArray[17].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 8;
            GameGuts.WaveConfigArray[17].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[17].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[18].nBugFrequency[(int)GameGuts.BugType.Beetle] = 64;
            GameGuts.WaveConfigArray[18].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 27;
            GameGuts.WaveConfigArray[18].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 9;
            GameGuts.WaveConfigArray[18].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[18].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[19].nBugFrequency[(int)GameGuts.BugType.Beetle] = 62;
            GameGuts.WaveConfigArray[19].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 28;
            GameGuts.WaveConfigArray[19].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 10;
            GameGuts.WaveConfigArray[19].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[19].nMaxSpawn = 4;


            // This is the middle of the table. Beetle is at 60, and the GrubWorm weight of 11 is
            // eleven times its first value at index 10.
            GameGuts.WaveConfigArray[20].nBugFrequency[(int)GameGuts.BugType.Beetle] = 60;
            GameGuts.WaveConfigArray[20].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 29;
            GameGuts.WaveConfigArray[20].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 11;
            GameGuts.WaveConfigArray[20].nMaxBugWeight = 6;
            // The spawn limit drops back to 2 from here until wave index 34, even as bomb beetles
            // keep increasing.
            GameGuts.WaveConfigArray[20].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[21].nBugFrequency[(int)GameGuts.BugType.Beetle] = 58;
            GameGuts.WaveConfigArray[21].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 30;
            GameGuts.WaveConfigArray[21].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 12;
            GameGuts.WaveConfigArray[21].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[21].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[22].nBugFrequency[(int)GameGuts.BugType.Beetle] = 56;
            GameGuts.WaveConfigArray[22].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 31;
            GameGuts.WaveConfigArray[22].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 13;
            GameGuts.WaveConfigArray[22].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[22].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[23].nBugFrequency[(int)GameGuts.BugType.Beetle] = 54;
            GameGuts.WaveConfigArray[23].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 32;
            GameGuts.WaveConfigArray[23].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 14;
            GameGuts.WaveConfigArray[23].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[23].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[24].nBugFrequency[(int)GameGuts.BugType.Beetle] = 52;
            GameGuts.WaveConfigArray[24].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 33;
            GameGuts.WaveConfigArray[24].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 15;
            GameGuts.WaveConfigArray[24].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[24].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[25].nBugFrequency[(int)GameGuts.BugType.Beetle] = 50;
            GameGuts.WaveConfigArray[25].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 34;
            GameGuts.WaveConfigArray[25].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 16;
            GameGuts.WaveConfigArray[25].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[25].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[26].nBugFrequency[(int)GameGuts.BugType.Beetle] = 48;
            GameGuts.WaveConfigArray[26].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 35;
            GameGuts.WaveConfigArray[26].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 17;
            GameGuts.WaveConfigArray[26].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[26].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[27].nBugFrequency[(int)GameGuts.BugType.Beetle] = 46;
            GameGuts.WaveConfigArray[27].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 36;
            GameGuts.WaveConfigArray[27].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 18;
            GameGuts.WaveConfigArray[27].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[27].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[28].nBugFrequency[(int)GameGuts.BugType.Beetle] = 44;
            GameGuts.WaveConfigArray[28].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 37;
            GameGuts.WaveConfigArray[28].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 19;
            GameGuts.WaveConfigArray[28].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[28].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[29].nBugFrequency[(int)GameGuts.BugType.Beetle] = 42;
            GameGuts.WaveConfigArray[29].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 38;
            GameGuts.WaveConfigArray[29].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 20;
            GameGuts.WaveConfigArray[29].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[29].nMaxSpawn = 2;


            // At index 30, MegaBug (39) nearly matches Beetle (40). From index 31 on, MegaBug
            // outweighs Beetle, 40 against 38.
            GameGuts.WaveConfigArray[30].nBugFrequency[(int)GameGuts.BugType.Beetle] = 40;
            GameGuts.WaveConfigArray[30].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 39;
            GameGuts.WaveConfigArray[30].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 21;
            GameGuts.WaveConfigArray[30].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[30].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[31].nBugFrequency[(int)GameGuts.BugType.Beetle] = 38;
            GameGuts.WaveConfigArray[31].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 40;
            GameGuts.WaveConfigArray[31].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 22;
            GameGuts.WaveConfigArray[31].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[31].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[32].nBugFrequency[(int)GameGuts.BugType.Beetle] = 36;
            GameGuts.WaveConfigArray[32].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 41;
            GameGuts.WaveConfigArray[32].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 23;
            GameGuts.WaveConfigArray[32].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[32].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[33].nBugFrequency[(int)GameGuts.BugType.Beetle] = 34;
            GameGuts.WaveConfigArray[33].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 42;
            GameGuts.WaveConfigArray[33].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 24;
            GameGuts.WaveConfigArray[33].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[33].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[34].nBugFrequency[(int)GameGuts.BugType.Beetle] = 32;
            GameGuts.WaveConfigArray[34].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 43;
            GameGuts.WaveConfigArray[34].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 25;
            GameGuts.WaveConfigArray[34].nMaxBugWeight = 6;
            // The spawn limit rises to 3 here, one index before the weight pattern changes, and
            // stays 3 through index 38.
            GameGuts.WaveConfigArray[34].nMaxSpawn = 3;


            // The steady pattern breaks here: grubs fall by 6, ladybeetles jump to 51 and bomb
            // beetles drop to 23, still adding up to 100.
            GameGuts.WaveConfigArray[35].nBugFrequency[(int)GameGuts.BugType.Beetle] = 26;
            GameGuts.WaveConfigArray[35].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 51;
            GameGuts.WaveConfigArray[35].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 23;
            GameGuts.WaveConfigArray[35].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[35].nMaxSpawn = 3;

            // Index 36 comes from index 35 by Beetle −5, MegaBug +2 and GrubWorm +3. From here to
            // index 39, MegaBug holds at 53 while Beetle drops by 3 and GrubWorm rises by 3 each
            // time.
            GameGuts.WaveConfigArray[36].nBugFrequency[(int)GameGuts.BugType.Beetle] = 21;
            GameGuts.WaveConfigArray[36].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 53;
            GameGuts.WaveConfigArray[36].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 26;
            // The weight cap rises to 7 for indexes 36 to 38, and index 39 sets it to 8.
            GameGuts.WaveConfigArray[36].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[36].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[37].nBugFrequency[(int)GameGuts.BugType.Beetle] = 18;
            GameGuts.WaveConfigArray[37].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 53;
            GameGuts.WaveConfigArray[37].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 29;
            GameGuts.WaveConfigArray[37].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[37].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[38].nBugFrequency[(int)GameGuts.BugType.Beetle] = 15;
            GameGuts.WaveConfigArray[38].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 53;
            GameGuts.WaveConfigArray[38].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 32;
            GameGuts.WaveConfigArray[38].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[38].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[39].nBugFrequency[(int)GameGuts.BugType.Beetle] = 12;
            GameGuts.WaveConfigArray[39].nBugFrequency[(int)GameGuts.BugType.MegaBug] = 53;
            GameGuts.WaveConfigArray[39].nBugFrequency[(int)GameGuts.BugType.GrubWorm] = 35;
            GameGuts.WaveConfigArray[39].nMaxBugWeight = 8;
            // The last wave has the highest weight cap and spawn limit in the table.
            GameGuts.WaveConfigArray[39].nMaxSpawn = 4;

            // Wave setup happens before any state runs, so the first displayed wave already has
            // its settings ready.
            data.instances[0].currState = State_FirstTime;
            // Every state change in this class sets currState and bNewState together, and this one
            // follows the same pattern.
            data.instances[0].bNewState = true;
        }

        /// <summary>
        /// This handler acts only on instances[0], whichever instance the message arrives with.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // A "Start Spawning" that arrives while the menu is open is ignored by this handler
            // and does not start spawning.
            if (CortexGlobals.bMenuActive) return;
            // Spawning starts only on this message, sent from outside this class, not right after
            // initialization.
            if (currMessage.sParamA == "Start Spawning")
            {
                // This replaces whatever state is current, even one partway through a wave. A
                // repeated message therefore zeroes the counters in Setup and restarts the current
                // wave's spawning.
                data.instances[0].currState = State_Setup;
                data.instances[0].bNewState = true;
            }
            
        }
        /// <summary>
        /// Update is called for every instance of this sprite. Instances other than the first skip
        /// their state entirely.
        /// </summary>
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;
            if (data.instances[0] == instance)
            {
                // Each update runs exactly one state method. The states advance by reassigning
                // currState, so the new state first runs on the next update.
                instance.currState(ref data, ref instance);
            }
        }

        //STATES

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        /// <summary>
        /// Waits 10 frames before showing the wave, so the displays get the message only after they
        /// are ready to receive it.
        /// </summary>
        private void State_FirstTime(ref SpriteData data, ref SpriteInstance instance)
        {
            // Trace: the first ten updates raise nSpinUp from 0 to 10 and return early. On the
            // eleventh update the counter is 10, so the wave messages are sent.
            if (nSpinUp < 10)
            {
                nSpinUp++;
                return;
            }
            // These messages are addressed by sprite name, so "wave" and "wavedigits" must match
            // the display sprites' names exactly.
            CortexPostOffice.SendMail("wave", "background", (int)MessageType.Command, 0, "Show Wave"); //WaveDisplay
            CortexPostOffice.SendMail("wavedigits", "background", (int)MessageType.Command, 0, "Show Wave Digits"); //WaveDigitDisplay
            // After the announcement the instance idles in State_Neutral. Spawning begins only
            // when ProcessMessage receives "Start Spawning".
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        /// <summary>
        /// Setup runs for a single update and then hands off to State_Spawn.
        /// </summary>
        private void State_Setup(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counters are cleared before spawning starts, because the spawn state compares them
            // with the wave size.
            GameGuts.nLastSpawnTimer = 0;
            // Setting nKilledBugs and nBugCount to zero is what lets State_Spawn count a full wave
            // again. Without this, the previous wave's totals would end the new wave at once.
            GameGuts.nKilledBugs = 0;
            GameGuts.nBugCount = 0;
            // Eight spawn flags match the eight columns created in Initialize.
            for (int i = 0; i < 8; i++)
            {
                GameGuts.bSpawnedCol[i] = false;
            }
            instance.currState = State_Spawn;
            instance.bNewState = true;
        }

        /// <summary>
        /// The spawn limit and weights are not read here. This state only decides between
        /// generating more bugs and testing for completion.
        /// </summary>
        private void State_Spawn(ref SpriteData data, ref SpriteInstance instance)
        {
            // Bugs are generated while fewer than nBugsPerWave have spawned, and spawning stops
            // while the player has lost or a nuke is exploding.
            if (GameGuts.nBugCount < GameGuts.nBugsPerWave && !GameGuts.bPlayerLost && !GameGuts.bNukeExploding)
            {
                // GenerateBugs is called at most once per update. The early return means
                // completion is tested only on updates when no generation is attempted, such as
                // once the spawn count reaches the wave size or while the player has lost or a
                // nuke is exploding.
                GameGuts.GenerateBugs();
                return;
            }
            // Completion is checked only once spawning stops, and the wave is done when kills
            // reach the wave size.
            if (GameGuts.nKilledBugs >= GameGuts.nBugsPerWave)
            { 
                // data.instances[0] and instance are the same object here, because Update runs
                // states only for the first instance.
                data.instances[0].currState = State_WaveCompletion;
                instance.bNewState = true;
                // PowerUpBrain's HaveIBeenHit reads this flag. It then clears the power-up spawn
                // flags and active power-up and fades every remaining power-up out.
                GameGuts.bWaveComplete = true;
                // While kills are still below the wave size, nothing in this block runs. The state
                // stays Spawn and checks again on every update.
                CortexPostOffice.SendMail("pusher", "background", (int)MessageType.Command, 0, "All bugs are dead"); //bgs are all dead
                // Only the first nNumberOfPushers columns are cleared, so it is assumed this never
                // goes above the eight columns.
                for (int nIndex = 0; nIndex < GameGuts.nNumberOfPushers; nIndex++)
                {
                    // This zeroes each pusher column's power-up weight, the same field
                    // PowerUpBrain zeroes for a single column when a power-up dies.
                    GameGuts.Columns[nIndex].nPowerUpWeight = 0;
                }
                // Setting None also stops PowerUpBrain's Guns branch from popping power-ups.
                GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
                // This is cleared along with the active power-up at the moment the wave is flagged
                // complete.
                GameGuts.nSecondActivePusher = -1;
            }
        }

        /// <summary>
        /// WaveCompletion runs for one update and then idles. The next wave needs another "Start
        /// Spawning", which passes through Setup again.
        /// </summary>
        private void State_WaveCompletion(ref SpriteData data, ref SpriteInstance instance)
        {
            // The wave number goes up before the bonus displays are told to show, so they see the
            // new value.
            GameGuts.nWave += 1;
            // Because nWave has already been increased, the bonus and bonus-digit displays,
            // addressed by these names, see the new wave number.
            CortexPostOffice.SendMail("bonus", "background", (int)MessageType.Command, 0, "Show Bonus"); //BonusDisplay
            CortexPostOffice.SendMail("bonusdigits", "background", (int)MessageType.Command, 0, "Show Digits"); //BonusDigitDisplay
            // Nothing in this class runs again after this until ProcessMessage changes the state.
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

    }
}
