/*
 * Drives the shared TestEngine through the attract areas of game.mind. It checks the list of
 * areas, and checks that each sprite past the first area has a brain type in Neuron.dll. It
 * follows the timed chain from high scores to credits to intro, starts games from input functions,
 * and checks the score counter and the high-score table. Every test is in the "Engine" collection,
 * so all of them share one engine and its static globals and run one after another. The
 * constructor clears the menu, in-game and demo-over flags so that no test inherits them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Cortex;
using Megaloptura;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// The real game.mind on the real engine: its areas, the attract chain, starting a game, and the
    /// score and high-score screens.
    /// </summary>
    [Collection("Engine")]
    public class AttractTests
    {
        readonly EngineFixture fixture;
        TestEngine engine { get { return fixture.engine; } }
        readonly Controls.Brains controls = new Controls.Brains();

        public AttractTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            CortexGlobals.bMenuActive = false;
            GameGuts.bInTheGame = false;
            GameGuts.bDemoIsOver = false;
        }

        [Fact]
        public void GameMindHoldsTheAreasInOrderAndEveryBrain()
        {
            // PlayAreas is a non-generic list, so Cast comes before each area's sID is read.
            List<string> areas = CortexGlobals.PlayAreas.Cast<CortexPlayArea>().Select(a => a.sID).ToList();
            Assert.Equal(new[] { "CompanyLogo", "highscores", "credits", "intro", "earthsplashscreen", "earthcolony", "buynow" }, areas);

            // LoadFrom resolves the relative name against the current directory, so Neuron.dll has
            // to sit where the tests run.
            Assembly neuron = Assembly.LoadFrom("Neuron.dll");
            HashSet<string> sprites = new HashSet<string>();
            // Skip(1) leaves out the first area, CompanyLogo, so its sprites are not checked for
            // brains.
            foreach (CortexPlayArea area in CortexGlobals.PlayAreas.Cast<CortexPlayArea>().Skip(1))
            {
                foreach (CortexSprite sprite in area.Containers.SelectMany(c => c.Sprites))
                {
                    Assert.True(sprite.data.bAI, sprite.data.sID);
                    // A brain is found by convention: a type named Brains in a namespace equal to
                    // the sprite's sID.
                    Assert.NotNull(neuron.GetType(sprite.data.sID + ".Brains"));
                    sprites.Add(sprite.data.sID);
                }
            }
            // This is the reverse check. Every Brains type other than the Controls one must belong
            // to some sprite, so Except leaves nothing when no brain is left over.
            IEnumerable<string> brains = neuron.GetTypes().Where(t => t.Name == "Brains" && t.Namespace != "Controls").Select(t => t.Namespace);
            Assert.Empty(brains.Except(sprites));
        }

        [Fact]
        public void TheHighScoresLeadToTheCreditsAndThenTheIntroLoop()
        {
            engine.LoadArea("highscores");
            // RunUntil limits count frames at 60 per second, so 60 * 30 allows 30 seconds of game
            // time.
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "credits", 60 * 30));
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "intro", 60 * 60));
            // Each wait starts from the frame where the previous one ended, and each is allowed a
            // minute.
            Assert.True(engine.RunUntil(() => TestEngine.Sprite("keyboard_help").data.instances[0].bVisible, 60 * 60));
            Assert.True(engine.RunUntil(() => TestEngine.Sprite("titlename").data.instances[0].bVisible, 60 * 60));
        }

        [Fact]
        public void SpaceOrCtrlOnTheHighScoresStartsAGameThroughTheSplash()
        {
            engine.LoadArea("intro");
            // On the intro, Nuke does not leave the area: one frame later the area is still intro.
            controls.ActivateFunc("Nuke Input");
            engine.Frame();
            Assert.Equal("intro", TestEngine.sArea);
            // Space moves to the splash within the next single frame, and the splash then hands
            // over to the game area by itself.
            controls.ActivateFunc("SpaceBar Input");
            engine.Frame();
            Assert.Equal("earthsplashscreen", TestEngine.sArea);
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "earthcolony", 60 * 30));

            // bInTheGame is cleared by hand before the high scores load, so that screen sees no
            // game running.
            GameGuts.bInTheGame = false;
            engine.LoadArea("highscores");
            // On the high scores, unlike the intro, Nuke alone starts a game.
            controls.ActivateFunc("Nuke Input");
            engine.Frame();
            Assert.Equal("earthsplashscreen", TestEngine.sArea);
        }

        [Fact]
        public void TheScoreDigitsCountUpToTheScore()
        {
            engine.LoadArea("EarthColony");
            // nDisplayScore is what the digits show, and it steps toward nScore. Starting it at 0
            // under 12345 makes it count up.
            GameGuts.nDisplayScore = 0;
            GameGuts.nScore = 12345;
            engine.Frame();
            engine.Frame();
            // The target is raised while the count is under way, and the display must still end on
            // the new total, 12385.
            GameGuts.nScore += 40;
            Assert.True(engine.RunUntil(() => GameGuts.nDisplayScore == GameGuts.nScore, 60));
            engine.Frame();
            // The first six instances each show one digit as their frame, with 12385 drawn as
            // 012385. The leading zero shows the digits run most significant first.
            Assert.Equal(new[] { 0, 1, 2, 3, 8, 5 }, TestEngine.Sprite("score").data.instances.Take(6).Select(i => i.nFrame));
        }

        [Fact]
        public void AScoreThatTiesTheFourthEntryIsPlacedBelowItAndShown()
        {
            uint[] nTable = { 15000, 13000, 11000, 9000, 7000 };
            for (int i = 0; i < 5; i++) { HighGameScores.HighScoresArray[i].nHighScore = nTable[i]; }
            string sFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Megaloptura", "megamegamega.duh");
            // Deleting the saved table file means that the file read back below can only be the
            // one this screen writes.
            File.Delete(sFile);
            // nSavedScore is the score offered to the table; 9000 ties the fourth entry exactly.
            GameGuts.nSavedScore = 9000;

            engine.LoadArea("highscores");
            // Both 9000 rows are drawn, 009000 in the fourth and fifth rows, and the screen ends.
            List<SpriteInstance> digits = TestEngine.Sprite("highscoresdigits").data.instances;
            // Each row is six digit instances. Skip(18) starts at the fourth row, and twelve
            // frames cover rows four and five, both reading 009000.
            int[] nRows = { 0, 0, 9, 0, 0, 0, 0, 0, 9, 0, 0, 0 };
            Assert.True(engine.RunUntil(() => digits.Skip(18).Take(12).Select(i => i.nFrame).SequenceEqual(nRows), 60 * 10));
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "credits", 60 * 30));

            // The new 9000 lands fifth, below the equal entry, and 7000 drops off the bottom.
            Assert.Equal(new uint[] { 15000, 13000, 11000, 9000, 9000 }, HighGameScores.HighScoresArray.Select(h => h.nHighScore));
            using (BinaryReader reader = new BinaryReader(File.OpenRead(sFile)))
            {
                // The file holds the five scores as consecutive 32-bit unsigned integers in table
                // order.
                Assert.Equal(nTable.Take(4).Append(9000u), Enumerable.Range(0, 5).Select(i => reader.ReadUInt32()));
            }
            // This is reset so that later tests on the shared engine do not offer a score to the
            // table.
            GameGuts.nSavedScore = 0;
        }

        [Fact]
        public void AZeroScoreOnATableHoldingZeroEndsTheScreen()
        {
            // Both the fifth entry and the saved score are 0. A tie at zero must still let the
            // screen reach credits within 30 seconds.
            uint[] nTable = { 15000, 13000, 11000, 9000, 0 };
            for (int i = 0; i < 5; i++) { HighGameScores.HighScoresArray[i].nHighScore = nTable[i]; }
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Megaloptura", "megamegamega.duh"));
            GameGuts.nSavedScore = 0;

            engine.LoadArea("highscores");
            Assert.True(engine.RunUntil(() => TestEngine.sArea == "credits", 60 * 30));
        }
    }
}
