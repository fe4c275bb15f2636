/*
 * Tests GameGuts' static rules for spawning, power-up choice, pusher movement and the power-up
 * timer by calling them directly. Spawns are read back from the post office mailboxes they are
 * mailed to. Each test gets a fresh instance, whose constructor resets TestState, registers the
 * spawn mailboxes, empties every column and spawn flag, and zeroes the power-up weight cap.
 * Dispose then puts back the power-up table and cap, because GameGuts' fields are static and the
 * engine tests share them.
 */
using System.Linq;
using Cortex;
using Megaloptura;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// GameGuts' rules, called as the game's brains call them.
    /// </summary>
    public class GameRulesTests : System.IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these hold the values from before
        /// the constructor sets nMaxPUWeight to 0.
        /// </summary>
        readonly int[] nPUFrequency = GameGuts.nPUFrequency;
        readonly int nMaxPUWeight = GameGuts.nMaxPUWeight;

        /// <summary>
        /// xUnit calls Dispose after each test because the class implements IDisposable, so every
        /// test's changes to these two fields are undone.
        /// </summary>
        public void Dispose()
        {
            // The engine tests play with the game's own tables.
            GameGuts.nPUFrequency = nPUFrequency;
            GameGuts.nMaxPUWeight = nMaxPUWeight;
        }

        public GameRulesTests()
        {
            TestState.Reset();
            foreach (string sBox in new[] { "beetle", "megabug", "grubworm", "extralife", "extranuke" })
            {
                CortexPostOffice.RegisterMailbox(sBox);
            }
            for (int i = 0; i < GameGuts.nNumberOfPushers; i++)
            {
                GameGuts.Columns[i] = new GameColumn();
                GameGuts.bSpawnedCol[i] = false;
                GameGuts.bPUSpawnedCol[i] = false;
            }
            GameGuts.bNukeExploding = false;
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.None;
            GameGuts.nBugCount = 0;
            GameGuts.nBugsPerWave = 100;
            GameGuts.nMaxPUWeight = 0;
        }

        /// <summary>
        /// Finds the box by the index RegisterMailbox returns for its name, and copies its messages
        /// into an array, so a result taken earlier is not changed by later sends.
        /// </summary>
        static CortexMessage[] Mail(string sBox)
        {
            return CortexPostOffice.MailBoxes[CortexPostOffice.RegisterMailbox(sBox)].Messages.ToArray();
        }

        [Fact]
        public void SpawnsKeepUnderTheWeightCapInFreeColumns()
        {
            // Grubworms only, weighing 3, with room for 2: each spawn steps down to a megabug.
            GameGuts.nBugFrequency = new[] { 0, 0, 100 };
            // Column 5 already weighs 2 and the cap is 4. A grubworm (3) would make 5, so a
            // megabug is sent, and the columns then sum to 4.
            GameGuts.nMaxBugWeight = 4;
            GameGuts.nMaxSpawn = 1;
            GameGuts.Columns[5].nBugWeight = 2;

            // The spawn timer is set to 1000 before each call so GenerateBugs spawns on that call.
            // It is set again before the second call, so only the weight cap can stop that spawn.
            GameGuts.nLastSpawnTimer = 1000;
            GameGuts.GenerateBugs();
            Assert.Empty(Mail("grubworm"));
            CortexMessage spawn = Assert.Single(Mail("megabug"));
            Assert.Equal("spawn", spawn.sParamA);
            // The spawn's x is the left edge of its column: for column 3 it is nStartColumn + 3 *
            // nColumnWidth.
            Assert.Equal(GameGuts.nStartColumn + spawn.nParamA * GameGuts.nColumnWidth, spawn.fParamA);
            Assert.Equal(4, GameGuts.Columns.Sum(c => c.nBugWeight));

            // The board is full: nothing more spawns.
            GameGuts.nLastSpawnTimer = 1000;
            GameGuts.GenerateBugs();
            Assert.Single(Mail("megabug"));
        }

        [Fact]
        public void SpawnsInOneFrameTakeDifferentColumns()
        {
            GameGuts.nBugFrequency = new[] { 100, 0, 0 };
            GameGuts.nMaxBugWeight = 100;
            GameGuts.nMaxSpawn = 1;
            // bSpawnedCol was cleared in the constructor and nothing clears it between these
            // calls, so each column can take one beetle. The sorted column numbers must be 0 to 7,
            // each once.
            for (int i = 0; i < 9; i++)
            {
                GameGuts.nLastSpawnTimer = 1000;
                GameGuts.GenerateBugs();
            }
            // All eight columns are used this frame, so the ninth try spawns nothing.
            Assert.Equal(Enumerable.Range(0, 8), Mail("beetle").Select(m => m.nParamA).OrderBy(n => n));
        }

        [Fact]
        public void NoExtraLifeAboveThreeLivesAndNoExtraNukeAtThree()
        {
            // Only slot 4 has weight, and the selected index that results is 4, the extra life.
            // With 4 lives nothing is chosen; with 3 it is.
            GameGuts.nPUFrequency = new[] { 0, 0, 0, 0, 100, 0, 0, 0, 0 };
            GameGuts.nLives = 4;
            GameGuts.SelectPowerUp();
            Assert.False(GameGuts.bSpawnedPU);
            GameGuts.nLives = 3;
            GameGuts.SelectPowerUp();
            Assert.True(GameGuts.bSpawnedPU);
            Assert.Equal(4, GameGuts.nSelectedPU);

            // bSpawnedPU is cleared here so the next check sees only the calls that follow. Slot
            // 3, the nuke, is refused at 3 nukes and chosen at 2.
            GameGuts.bSpawnedPU = false;
            GameGuts.nPUFrequency = new[] { 0, 0, 0, 100, 0, 0, 0, 0, 0 };
            GameGuts.nNukes = 3;
            GameGuts.SelectPowerUp();
            Assert.False(GameGuts.bSpawnedPU);
            GameGuts.nNukes = 2;
            GameGuts.SelectPowerUp();
            Assert.Equal(3, GameGuts.nSelectedPU);
        }

        [Fact]
        public void PushersWrapAndTheSecondFollowsDuringDoublePusher()
        {
            // Moving right from 7 wraps to 0. Without DoublePusher the second pusher stays at 3.
            GameGuts.nActivePusher = 7;
            GameGuts.nSecondActivePusher = 3;
            GameGuts.ActivatePusherRight();
            Assert.Equal(0, GameGuts.nActivePusher);
            Assert.Equal(3, GameGuts.nSecondActivePusher);

            // With DoublePusher the second pusher follows the first: left from 0 takes both to 7,
            // and right takes the second back to 0.
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.DoublePusher;
            GameGuts.nSecondActivePusher = 0;
            GameGuts.ActivatePusherLeft();
            Assert.Equal(7, GameGuts.nActivePusher);
            Assert.Equal(7, GameGuts.nSecondActivePusher);
            GameGuts.ActivatePusherRight();
            Assert.Equal(0, GameGuts.nSecondActivePusher);
        }

        [Fact]
        public void APowerUpEndsWhenItsTimerRunsOut()
        {
            // With the timer at 2, the first update keeps the power-up. The second ends it and
            // parks the second pusher at -1.
            GameGuts.nCurrentPowerUp = GameGuts.PowerUpType.DoublePusher;
            GameGuts.nSecondActivePusher = 5;
            GameGuts.nPowerUpTimer = 2;
            GameGuts.UpdatePowerUps();
            Assert.Equal(GameGuts.PowerUpType.DoublePusher, GameGuts.nCurrentPowerUp);
            GameGuts.UpdatePowerUps();
            Assert.Equal(GameGuts.PowerUpType.None, GameGuts.nCurrentPowerUp);
            Assert.Equal(-1, GameGuts.nSecondActivePusher);
        }
    }
}
