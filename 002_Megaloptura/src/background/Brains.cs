using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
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
        public override void Initialize(ref SpriteData data)
        {
            //**CLEARS THE ARRAYS GAMEGUTS USES**//
            GameGuts.bInTheGame = true;
            nSpinUp = 0;
            // Eight columns, matching the eight spawn flags cleared in the setup state.
            for (int nPartition = 0; nPartition < 8; nPartition++)
            {
                GameGuts.Columns[nPartition] = new GameColumn();
            }

            // Gives every wave default values first, so any field a wave block leaves out keeps
            // these numbers.
            for (int nIndex = 0; nIndex < 40; nIndex++)
            {
                GameGuts.WaveConfigArray[nIndex] = new BugConfig();
                GameGuts.WaveConfigArray[nIndex].nBugFrequency[(int)BugGuts.BugType.Grub] = 0;
                GameGuts.WaveConfigArray[nIndex].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 0;
                GameGuts.WaveConfigArray[nIndex].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
                GameGuts.WaveConfigArray[nIndex].nMaxBugWeight = 5;
                // No wave block overrides the count, so every wave has 25 bugs.
                GameGuts.WaveConfigArray[nIndex].nBugsPerWave = 25;
                GameGuts.WaveConfigArray[nIndex].nMaxSpawn = 2;
                GameGuts.WaveConfigArray[nIndex].nYPowerUpLimit = 250;
            }
            // In each wave the grub, ladybeetle and bomb beetle weights add up to 100, for example
            // 80 + 19 + 1 in wave index 10, so they read as percentages.
            GameGuts.WaveConfigArray[0].nBugFrequency[(int)BugGuts.BugType.Grub] = 100;
            GameGuts.WaveConfigArray[0].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 0;
            GameGuts.WaveConfigArray[0].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[0].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[0].nMaxSpawn = 2;

            // From here grubs drop by 2 and ladybeetles rise by 2 each wave until wave index 9.
            GameGuts.WaveConfigArray[1].nBugFrequency[(int)BugGuts.BugType.Grub] = 98;
            GameGuts.WaveConfigArray[1].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 2;
            GameGuts.WaveConfigArray[1].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[1].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[1].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[2].nBugFrequency[(int)BugGuts.BugType.Grub] = 96;
            GameGuts.WaveConfigArray[2].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 4;
            GameGuts.WaveConfigArray[2].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[2].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[2].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[3].nBugFrequency[(int)BugGuts.BugType.Grub] = 94;
            GameGuts.WaveConfigArray[3].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 6;
            GameGuts.WaveConfigArray[3].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[3].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[3].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[4].nBugFrequency[(int)BugGuts.BugType.Grub] = 92;
            GameGuts.WaveConfigArray[4].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 8;
            GameGuts.WaveConfigArray[4].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[4].nMaxBugWeight = 5;
            // The spawn limit rises to 3 for wave indexes 4 to 7, then drops back to 2.
            GameGuts.WaveConfigArray[4].nMaxSpawn = 3;


            GameGuts.WaveConfigArray[5].nBugFrequency[(int)BugGuts.BugType.Grub] = 90;
            GameGuts.WaveConfigArray[5].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 10;
            GameGuts.WaveConfigArray[5].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[5].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[5].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[6].nBugFrequency[(int)BugGuts.BugType.Grub] = 88;
            GameGuts.WaveConfigArray[6].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 12;
            GameGuts.WaveConfigArray[6].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[6].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[6].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[7].nBugFrequency[(int)BugGuts.BugType.Grub] = 86;
            GameGuts.WaveConfigArray[7].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 14;
            GameGuts.WaveConfigArray[7].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[7].nMaxBugWeight = 5;
            GameGuts.WaveConfigArray[7].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[8].nBugFrequency[(int)BugGuts.BugType.Grub] = 84;
            GameGuts.WaveConfigArray[8].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 16;
            GameGuts.WaveConfigArray[8].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[8].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[8].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[9].nBugFrequency[(int)BugGuts.BugType.Grub] = 82;
            GameGuts.WaveConfigArray[9].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 18;
            GameGuts.WaveConfigArray[9].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 0;
            GameGuts.WaveConfigArray[9].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[9].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[10].nBugFrequency[(int)BugGuts.BugType.Grub] = 80;
            GameGuts.WaveConfigArray[10].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 19;
            // Bomb beetles first appear here and rise by 1 each wave, while ladybeetles now rise
            // by only 1.
            GameGuts.WaveConfigArray[10].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 1;
            GameGuts.WaveConfigArray[10].nMaxBugWeight = 8;
            // Wave indexes 10 to 19 allow four spawns at a time.
            GameGuts.WaveConfigArray[10].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[11].nBugFrequency[(int)BugGuts.BugType.Grub] = 78;
            GameGuts.WaveConfigArray[11].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 20;
            GameGuts.WaveConfigArray[11].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 2;
            GameGuts.WaveConfigArray[11].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[11].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[12].nBugFrequency[(int)BugGuts.BugType.Grub] = 76;
            GameGuts.WaveConfigArray[12].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 21;
            GameGuts.WaveConfigArray[12].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 3;
            GameGuts.WaveConfigArray[12].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[12].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[13].nBugFrequency[(int)BugGuts.BugType.Grub] = 74;
            GameGuts.WaveConfigArray[13].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 22;
            GameGuts.WaveConfigArray[13].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 4;
            GameGuts.WaveConfigArray[13].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[13].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[14].nBugFrequency[(int)BugGuts.BugType.Grub] = 72;
            GameGuts.WaveConfigArray[14].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 23;
            GameGuts.WaveConfigArray[14].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 5;
            GameGuts.WaveConfigArray[14].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[14].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[15].nBugFrequency[(int)BugGuts.BugType.Grub] = 70;
            GameGuts.WaveConfigArray[15].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 24;
            GameGuts.WaveConfigArray[15].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 6;
            GameGuts.WaveConfigArray[15].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[15].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[16].nBugFrequency[(int)BugGuts.BugType.Grub] = 68;
            GameGuts.WaveConfigArray[16].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 25;
            GameGuts.WaveConfigArray[16].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 7;
            GameGuts.WaveConfigArray[16].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[16].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[17].nBugFrequency[(int)BugGuts.BugType.Grub] = 66;
            GameGuts.WaveConfigArray[17].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 26;
            GameGuts.WaveConfigArray[17].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 8;
            GameGuts.WaveConfigArray[17].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[17].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[18].nBugFrequency[(int)BugGuts.BugType.Grub] = 64;
            GameGuts.WaveConfigArray[18].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 27;
            GameGuts.WaveConfigArray[18].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 9;
            GameGuts.WaveConfigArray[18].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[18].nMaxSpawn = 4;

            GameGuts.WaveConfigArray[19].nBugFrequency[(int)BugGuts.BugType.Grub] = 62;
            GameGuts.WaveConfigArray[19].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 28;
            GameGuts.WaveConfigArray[19].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 10;
            GameGuts.WaveConfigArray[19].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[19].nMaxSpawn = 4;


            GameGuts.WaveConfigArray[20].nBugFrequency[(int)BugGuts.BugType.Grub] = 60;
            GameGuts.WaveConfigArray[20].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 29;
            GameGuts.WaveConfigArray[20].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 11;
            GameGuts.WaveConfigArray[20].nMaxBugWeight = 6;
            // The spawn limit drops back to 2 from here until wave index 34, even as bomb beetles
            // keep increasing.
            GameGuts.WaveConfigArray[20].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[21].nBugFrequency[(int)BugGuts.BugType.Grub] = 58;
            GameGuts.WaveConfigArray[21].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 30;
            GameGuts.WaveConfigArray[21].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 12;
            GameGuts.WaveConfigArray[21].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[21].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[22].nBugFrequency[(int)BugGuts.BugType.Grub] = 56;
            GameGuts.WaveConfigArray[22].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 31;
            GameGuts.WaveConfigArray[22].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 13;
            GameGuts.WaveConfigArray[22].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[22].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[23].nBugFrequency[(int)BugGuts.BugType.Grub] = 54;
            GameGuts.WaveConfigArray[23].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 32;
            GameGuts.WaveConfigArray[23].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 14;
            GameGuts.WaveConfigArray[23].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[23].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[24].nBugFrequency[(int)BugGuts.BugType.Grub] = 52;
            GameGuts.WaveConfigArray[24].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 33;
            GameGuts.WaveConfigArray[24].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 15;
            GameGuts.WaveConfigArray[24].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[24].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[25].nBugFrequency[(int)BugGuts.BugType.Grub] = 50;
            GameGuts.WaveConfigArray[25].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 34;
            GameGuts.WaveConfigArray[25].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 16;
            GameGuts.WaveConfigArray[25].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[25].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[26].nBugFrequency[(int)BugGuts.BugType.Grub] = 48;
            GameGuts.WaveConfigArray[26].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 35;
            GameGuts.WaveConfigArray[26].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 17;
            GameGuts.WaveConfigArray[26].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[26].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[27].nBugFrequency[(int)BugGuts.BugType.Grub] = 46;
            GameGuts.WaveConfigArray[27].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 36;
            GameGuts.WaveConfigArray[27].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 18;
            GameGuts.WaveConfigArray[27].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[27].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[28].nBugFrequency[(int)BugGuts.BugType.Grub] = 44;
            GameGuts.WaveConfigArray[28].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 37;
            GameGuts.WaveConfigArray[28].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 19;
            GameGuts.WaveConfigArray[28].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[28].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[29].nBugFrequency[(int)BugGuts.BugType.Grub] = 42;
            GameGuts.WaveConfigArray[29].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 38;
            GameGuts.WaveConfigArray[29].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 20;
            GameGuts.WaveConfigArray[29].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[29].nMaxSpawn = 2;


            GameGuts.WaveConfigArray[30].nBugFrequency[(int)BugGuts.BugType.Grub] = 40;
            GameGuts.WaveConfigArray[30].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 39;
            GameGuts.WaveConfigArray[30].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 21;
            GameGuts.WaveConfigArray[30].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[30].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[31].nBugFrequency[(int)BugGuts.BugType.Grub] = 38;
            GameGuts.WaveConfigArray[31].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 40;
            GameGuts.WaveConfigArray[31].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 22;
            GameGuts.WaveConfigArray[31].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[31].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[32].nBugFrequency[(int)BugGuts.BugType.Grub] = 36;
            GameGuts.WaveConfigArray[32].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 41;
            GameGuts.WaveConfigArray[32].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 23;
            GameGuts.WaveConfigArray[32].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[32].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[33].nBugFrequency[(int)BugGuts.BugType.Grub] = 34;
            GameGuts.WaveConfigArray[33].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 42;
            GameGuts.WaveConfigArray[33].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 24;
            GameGuts.WaveConfigArray[33].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[33].nMaxSpawn = 2;

            GameGuts.WaveConfigArray[34].nBugFrequency[(int)BugGuts.BugType.Grub] = 32;
            GameGuts.WaveConfigArray[34].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 43;
            GameGuts.WaveConfigArray[34].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 25;
            GameGuts.WaveConfigArray[34].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[34].nMaxSpawn = 3;


            // The steady pattern breaks here: grubs fall by 6, ladybeetles jump to 51 and bomb
            // beetles drop to 23, still adding up to 100.
            GameGuts.WaveConfigArray[35].nBugFrequency[(int)BugGuts.BugType.Grub] = 26;
            GameGuts.WaveConfigArray[35].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 51;
            GameGuts.WaveConfigArray[35].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 23;
            GameGuts.WaveConfigArray[35].nMaxBugWeight = 6;
            GameGuts.WaveConfigArray[35].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[36].nBugFrequency[(int)BugGuts.BugType.Grub] = 21;
            GameGuts.WaveConfigArray[36].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 53;
            GameGuts.WaveConfigArray[36].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 26;
            GameGuts.WaveConfigArray[36].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[36].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[37].nBugFrequency[(int)BugGuts.BugType.Grub] = 18;
            GameGuts.WaveConfigArray[37].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 53;
            GameGuts.WaveConfigArray[37].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 29;
            GameGuts.WaveConfigArray[37].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[37].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[38].nBugFrequency[(int)BugGuts.BugType.Grub] = 15;
            GameGuts.WaveConfigArray[38].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 53;
            GameGuts.WaveConfigArray[38].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 32;
            GameGuts.WaveConfigArray[38].nMaxBugWeight = 7;
            GameGuts.WaveConfigArray[38].nMaxSpawn = 3;

            GameGuts.WaveConfigArray[39].nBugFrequency[(int)BugGuts.BugType.Grub] = 12;
            GameGuts.WaveConfigArray[39].nBugFrequency[(int)BugGuts.BugType.Ladybeetle] = 53;
            GameGuts.WaveConfigArray[39].nBugFrequency[(int)BugGuts.BugType.Bomb_Beetle] = 35;
            GameGuts.WaveConfigArray[39].nMaxBugWeight = 8;
            // The last wave has the highest weight cap and spawn limit in the table.
            GameGuts.WaveConfigArray[39].nMaxSpawn = 4;

            // Wave setup happens before any state runs, so the first displayed wave already has
            // its settings ready.
            data.instances[0].currState = State_FirstTime;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;
            // Spawning starts only on this message, sent from outside this class, not right after
            // initialization.
            if (currMessage.sParamA == "Start Spawning")
            {
                data.instances[0].currState = State_Setup;
                data.instances[0].bNewState = true;
            }
            
        }
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;
            if (data.instances[0] == instance)
            {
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
            if (nSpinUp < 10)
            {
                nSpinUp++;
                return;
            }
            CortexPostOffice.SendMail("wave", "background", 1, 0, "Show Wave"); //WaveDisplay
            CortexPostOffice.SendMail("wavedigits", "background", 1, 0, "Show Wave Digits"); //WaveDigitDisplay
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        private void State_Setup(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counters are cleared before spawning starts, because the spawn state compares them
            // with the wave size.
            GameGuts.nLastSpawnTimer = 0;
            GameGuts.nKilledBugs = 0;
            GameGuts.nBugCount = 0;
            for (int i = 0; i < 8; i++)
            {
                GameGuts.bSpawnedCol[i] = false;
            }
            instance.currState = State_Spawn;
            instance.bNewState = true;
        }

        private void State_Spawn(ref SpriteData data, ref SpriteInstance instance)
        {
            // Bugs are generated while fewer than nBugsPerWave have spawned, and spawning stops
            // while the player has lost or a nuke is exploding.
            if (GameGuts.nBugCount < GameGuts.nBugsPerWave && !GameGuts.bPlayerLost && !GameGuts.bNukeExploding)
            {
                GameGuts.GenerateBugs();
                return;
            }
            // Completion is checked only once spawning stops, and the wave is done when kills
            // reach the wave size.
            if (GameGuts.nKilledBugs >= GameGuts.nBugsPerWave)
            { 
                data.instances[0].currState = State_WaveCompletion;
                instance.bNewState = true;
                GameGuts.bWaveComplete = true;
                CortexPostOffice.SendMail("pusher", "background", 1, 0, "All bugs are dead"); //bgs are all dead
                // Only the first nNumberOfPushers columns are cleared, so it is assumed this never
                // goes above the eight columns.
                for (int nIndex = 0; nIndex < GameGuts.nNumberOfPushers; nIndex++)
                {
                    GameGuts.Columns[nIndex].nPowerUpWeight = 0;
                }
                GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
                GameGuts.nSecondActivePusher = -1;
            }
        }

        private void State_WaveCompletion(ref SpriteData data, ref SpriteInstance instance)
        {
            // The wave number goes up before the bonus displays are told to show, so they see the
            // new value.
            GameGuts.nWave += 1;
            CortexPostOffice.SendMail("bonus", "background", 1, 0, "Show Bonus"); //BonusDisplay
            CortexPostOffice.SendMail("bonusdigits", "background", 1, 0, "Show Digits"); //BonusDigitDisplay
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

    }
}
