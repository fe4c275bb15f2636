using System;
using System.IO;
using System.Linq;
using Cortex;
using Megaloptura;
using Xunit;

namespace Cortex.Tests
{
    [Collection("Engine")]
    public class PlayTests
    {
        readonly EngineFixture fixture;
        TestEngine engine { get { return fixture.engine; } }
        readonly Controls.Brains controls = new Controls.Brains();

        public PlayTests(EngineFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void ExplorePlay()
        {
            if (Environment.GetEnvironmentVariable("PLAYX") == null) return;
            var log = new StringWriter();
            try
            {
                for (int i = 0; i < 8; i++) { GameGuts.Columns[i] = new GameColumn(); }
                GameGuts.ResetGame();
                GameGuts.nPUFrequency = new int[9] { 11, 11, 11, 11, 11, 11, 11, 11, 11 };
                GameGuts.bInTheGame = true;
                engine.LoadArea("EarthColony");
                string sState = "";
                for (int f = 0; f < 60 * 240; f++)
                {
                    // aim: lowest attacking beetle
                    var bugs = TestEngine.Sprite("beetle").data.instances.Where(b => b.bVisible).ToList();
                    if (bugs.Count > 0)
                    {
                        var low = bugs.OrderByDescending(b => b.position.Y).First();
                        int col = ((int)low.position.X - 111) / 79;
                        if (col != GameGuts.nActivePusher && f % 4 == 0)
                            controls.ActivateFunc(col > GameGuts.nActivePusher ? "Move Right Input" : "Move Left Input");
                        else if (col == GameGuts.nActivePusher && low.position.Y > 200)
                            controls.ActivateFunc("SpaceBar Input");
                    }
                    engine.Frame();
                    string s = $"area {TestEngine.sArea} score {GameGuts.nScore} lives {GameGuts.nLives} nukes {GameGuts.nNukes} wave {GameGuts.nWave} bugs {GameGuts.nBugCount}/{GameGuts.nKilledBugs}/{GameGuts.nBugsPerWave} pu {GameGuts.nCurrentPowerUp} wait {GameGuts.bWaitState} lost {GameGuts.bPlayerLost} bonus {GameGuts.nBonus}";
                    if (s != sState) { sState = s; log.WriteLine(f + " " + s); }
                }
            }
            catch (Exception ex) { log.WriteLine(ex.ToString()); }
            File.WriteAllText("/tmp/play_explore.log", log.ToString());
        }
    }
}
