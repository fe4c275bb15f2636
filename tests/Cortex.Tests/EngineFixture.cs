using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cortex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// The real engine on the real game.mind, stepped one 60th of a second at a time.
    /// </summary>
    public class TestEngine : CortexEngine
    {
        double dTotalSeconds = 0;

        public void Frame()
        {
            GameTime gameTime = new GameTime(TimeSpan.FromSeconds(dTotalSeconds), TimeSpan.FromSeconds(1 / 60.0));
            dTotalSeconds += 1 / 60.0;
            // As the game loop does each tick: frees the sounds that have finished.
            FrameworkDispatcher.Update();
            Update(gameTime);
            Draw(gameTime);
        }

        /// <summary>
        /// Steps until bDone holds; false if it did not within nMaxFrames.
        /// </summary>
        public bool RunUntil(Func<bool> bDone, int nMaxFrames)
        {
            for (int i = 0; i < nMaxFrames; i++)
            {
                if (bDone()) { return true; }
                Frame();
            }
            return bDone();
        }

        public void ReadGraphicsInfo()
        {
            GetGraphicsInfo();
        }

        public bool bExitAsked
        {
            get { return (bool)typeof(Game).GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
        }

        public static string sArea
        {
            get { return ((CortexPlayArea)CortexGlobals.PlayAreas[CortexGlobals.nPlayIndex]).sID; }
        }

        public static SpriteInstance Inst(string sID, int nIndex = 0)
        {
            return Sprite(sID).data.instances[nIndex];
        }

        public static CortexSprite Sprite(string sID)
        {
            foreach (PlayAreaContainer container in ((CortexPlayArea)CortexGlobals.PlayAreas[CortexGlobals.nPlayIndex]).Containers)
            {
                CortexSprite sprite = container.Sprites.Find(s => s.data.sID == sID);
                if (sprite != null) { return sprite; }
            }
            return null;
        }

        /// <summary>
        /// Loads an area as the game's own mail to the engine does, and runs its first frame.
        /// </summary>
        public void LoadArea(string sAreaID)
        {
            // The high-score screen, shown once per run in the game, keeps its row index until it
            // ends; tests leave it midway.
            Megaloptura.GameGuts.nHighScoresIndex = 0;
            CortexPostOffice.SendMail("cortex", "test", 1, 1, sAreaID);
            Frame();
        }

        /// <summary>
        /// An area already loaded is not loaded again, so another goes first: new brains.
        /// </summary>
        public void Enter(string sAreaID)
        {
            LoadArea("intro");
            LoadArea(sAreaID);
        }
    }

    public class EngineFixture : IDisposable
    {
        public TestEngine engine;
        public List<int> LogoAlpha = new List<int>();
        public List<Color> ScreenFill = new List<Color>();
        public bool bReachedAreaOne;
        public List<bool> AreasLoaded = new List<bool>();

        public EngineFixture()
        {
            TestState.Reset();
            string sDataHome = Path.Combine(Path.GetTempPath(), "cortex-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(sDataHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", sDataHome);

            engine = new TestEngine();
            engine.RunOneFrame();

            SpriteInstance logo = ((CortexPlayArea)CortexGlobals.PlayAreas[0]).Containers[0].Sprites[0].data.instances[0];
            bReachedAreaOne = engine.RunUntil(() =>
            {
                LogoAlpha.Add(logo.nAlphaTint);
                ScreenFill.Add(CortexGlobals.ScreenFillColor);
                return CortexGlobals.nPlayIndex == 1;
            }, 1000);
            foreach (CortexPlayArea area in CortexGlobals.PlayAreas) { AreasLoaded.Add(area.bAreaLoaded); }
        }

        public void Dispose()
        {
            engine.Dispose();
        }
    }

    [CollectionDefinition("Engine")]
    public class EngineCollection : ICollectionFixture<EngineFixture>
    {
    }
}
