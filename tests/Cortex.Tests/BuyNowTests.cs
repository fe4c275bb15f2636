/*
 * Plays the end of the demo on the shared engine. Losing the last life, or clearing the wave the
 * test takes as the demo's last, must lead to the buynow area. There the up and down functions
 * switch between two choices before space acts on the selected one. The constructor puts the
 * static game state where a finished game leaves it: out of play, waiting, with the buy choice
 * selected. Press steps frames after each input so that the brains see it before anything is
 * asserted.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Cortex;
using Megaloptura;
using Microsoft.Xna.Framework;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// The demo's end and the BuyNow area, through the engine, the brains and game.mind.
    /// </summary>
    [Collection("Engine")]
    public class BuyNowTests
    {
        readonly EngineFixture fixture;
        TestEngine engine { get { return fixture.engine; } }
        readonly Controls.Brains controls = new Controls.Brains();

        public BuyNowTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // As a game that has just ended leaves the game's state.
            CortexGlobals.bMenuActive = false;
            // Any pusher without a column gets one before ResetGame runs over the game state.
            for (int i = 0; i < GameGuts.nNumberOfPushers; i++)
            {
                if (GameGuts.Columns[i] == null) { GameGuts.Columns[i] = new GameColumn(); }
            }
            GameGuts.ResetGame();
            GameGuts.bInTheGame = false;
            GameGuts.bDemoIsOver = false;
            GameGuts.bWaitState = true;
            GameGuts.bBuyNow = true;
        }

        void Press(string sFunc)
        {
            controls.ActivateFunc(sFunc);
            // A condition that never holds makes RunUntil step exactly two frames; its false
            // result is ignored.
            engine.RunUntil(() => false, 2);
        }

        [Fact]
        public void TheLastLifeLostLeadsToBuyNowEvenWithSpaceHeld()
        {
            engine.Enter("EarthColony");
            GameGuts.nScore = 500;
            GameGuts.nLives = 1;
            // Mail to lives reports one lost life; with nLives at 1, that life is the last.
            CortexPostOffice.SendMail("lives", "beetle", 1, 0, "Player lost a life");
            // Space is fire in play and starts a game out of it.
            Assert.True(engine.RunUntil(() => { controls.ActivateFunc("SpaceBar Input"); return TestEngine.sArea != "earthcolony"; }, 1000));
            // Space is activated every frame, yet the game still ends in buynow rather than
            // starting again.
            Assert.Equal("buynow", TestEngine.sArea);
            // The final score moves into nSavedScore for the table, and nScore is cleared.
            Assert.Equal(500u, GameGuts.nSavedScore);
            Assert.Equal(0u, GameGuts.nScore);
            Assert.False(GameGuts.bInTheGame);
        }

        [Fact]
        public void TheBonusAfterTheDemosLastWaveLeadsToBuyNow()
        {
            engine.Enter("EarthColony");
            // The test waits for the background sprite's first instance to be in State_Spawn
            // before it ends the wave. The state is matched by the method name of the delegate.
            GameGuts.nWave = 3;
            Assert.True(engine.RunUntil(() => TestEngine.Sprite("background").data.instances[0].currState.Method.Name == "State_Spawn", 1000));
            // Setting the bug count and the killed count to the per-wave total finishes the wave
            // at once.
            GameGuts.nBugCount = GameGuts.nKilledBugs = GameGuts.nBugsPerWave;
            Assert.True(engine.RunUntil(() => { controls.ActivateFunc("SpaceBar Input"); return TestEngine.sArea != "earthcolony"; }, 1000));
            Assert.Equal("buynow", TestEngine.sArea);
            Assert.True(GameGuts.bDemoIsOver);
            // nWave back at 1 shows the game state was reset on reaching buynow.
            Assert.Equal(1, GameGuts.nWave);
        }

        [Fact]
        public void UpDownSwitchAndPlayAgainStartsAfreshFromTheSplash()
        {
            engine.Enter("BuyNow");
            GameGuts.nSavedScore = GameGuts.nDisplayScore = 700;
            // The menu is used only once buyonline's fade state has reached 0.
            Assert.True(engine.RunUntil(() => TestEngine.Inst("buyonline").fFadeState == 0, 200));
            Press("Move Down Input");
            Assert.False(GameGuts.bBuyNow);
            // The selected item shows frame 1 and the other frame 0, and bBuyNow follows the
            // choice: after Down, play again is selected.
            Assert.Equal(new[] { 0, 1 }, new[] { TestEngine.Inst("buyonline").nFrame, TestEngine.Inst("playagain").nFrame });
            Press("Move Up Input");
            Assert.True(GameGuts.bBuyNow);
            Assert.Equal(new[] { 1, 0 }, new[] { TestEngine.Inst("buyonline").nFrame, TestEngine.Inst("playagain").nFrame });
            Press("Move Down Input");
            // Space on play again clears the score, saved score and displayed score, and the demo
            // flag.
            Press("SpaceBar Input");
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "earthsplashscreen", 100));
            Assert.Equal(0u, GameGuts.nScore + GameGuts.nSavedScore + GameGuts.nDisplayScore);
            Assert.False(GameGuts.bDemoIsOver);
            // A fresh game area shows wave 1 and starts spawning.
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "earthcolony", 1000));
            // bWaitState going false is taken as the new game starting to spawn wave 1.
            Assert.True(engine.RunUntil(() => !GameGuts.bWaitState, 1000));
            Assert.Equal(1, GameGuts.nWave);
        }

        [Fact]
        public void BuyNowOpensTheStoreThroughTheStandInAndEnds()
        {
            // The log name carries the process id, so separate test processes do not share a log.
            string sLog = Path.Combine(Path.GetTempPath(), "xdg-open-" + Environment.ProcessId + ".log");
            File.Delete(sLog);
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", sLog);
            // The stubs directory goes first on PATH, so the xdg-open that the game starts is
            // found there. The test expects it to write the opened address and a newline to the
            // file named by XDG_OPEN_LOG. The ":" separator assumes a Unix PATH.
            Environment.SetEnvironmentVariable("PATH", Path.GetFullPath(Path.Combine(Here(), "../../../stubs")) + ":" + Environment.GetEnvironmentVariable("PATH"));
            // Opening the store also sets Game's private _shouldExit flag. The finally block
            // clears it so that the shared engine keeps running for later tests.
            FieldInfo exit = typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance);
            try
            {
                engine.Enter("BuyNow");
                Press("SpaceBar Input");
                Assert.True(engine.RunUntil(() => engine.bExitAsked, 200));
                // xdg-open runs in a process of its own.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => File.Exists(sLog) && File.ReadAllText(sLog).EndsWith("\n"), 10000));
                // The whole log is a single line, so the address was opened once.
                Assert.Equal("http://www.game-store.example/buy.aspx\n", File.ReadAllText(sLog));
            }
            finally { exit.SetValue(engine, false); }
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path at compile time, and the stubs folder is
        /// found relative to it.
        /// </summary>
        static string Here([CallerFilePath] string sPath = "") { return sPath; }
    }
}
