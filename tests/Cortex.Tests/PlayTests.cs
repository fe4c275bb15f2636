using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cortex;
using Megaloptura;
using Microsoft.Xna.Framework;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// EarthColony played from the keys' functions: pushers, bugs, lives, waves, power-ups, nukes.
    /// </summary>
    [Collection("Engine")]
    public class PlayTests
    {
        readonly EngineFixture fixture;
        TestEngine engine { get { return fixture.engine; } }
        readonly Controls.Brains controls = new Controls.Brains();

        public PlayTests(EngineFixture fixture) { this.fixture = fixture; }

        /// <summary>
        /// A new game in EarthColony, entered from the splash as the game does (an area already loaded
        /// is not loaded again), with no power-ups unless one is asked for.
        /// </summary>
        void Begin(int nPowerUp = 0)
        {
            foreach (CortexMailbox box in CortexPostOffice.MailBoxes) { box.Messages.Clear(); }
            CortexPostOffice.GlobalMailBox.Messages.Clear();
            flashfade.Brains.BugLocationsArray.Clear();
            CortexGlobals.bMenuActive = false;
            for (int i = 0; i < GameGuts.nNumberOfPushers; i++) { GameGuts.Columns[i] = new GameColumn(); }
            GameGuts.ResetGame();
            GameGuts.nPUFrequency = new int[9];
            GameGuts.nPUFrequency[nPowerUp] = 100;
            GameGuts.nSecondActivePusher = -1;
            GameGuts.bCrippledPusher = GameGuts.bWaveComplete = GameGuts.bNukeExploding = false;
            GameGuts.bSpawnedCrippler = GameGuts.bSpawnedDblPusher = false;
            GameGuts.bInTheGame = true;
            engine.LoadArea("EarthSplashScreen");
            engine.LoadArea("EarthColony");
        }

        /// <summary>
        /// Frames until bDone. bRealTime spaces them out, so that, with the dispatcher update each frame gives,
        /// sounds end and free their OpenAL sources as in the game: a nuke's explosions start
        /// more cues than there are sources when the frames come much faster than the sounds end.
        /// </summary>
        bool Run(Func<bool> bDone, int nMaxFrames, bool bRealTime = false)
        {
            return engine.RunUntil(() =>
            {
                if (bRealTime) { Thread.Sleep(8); }
                return bDone();
            }, nMaxFrames);
        }

        /// <summary>
        /// One frame of the game's own loop, Game.Tick, left undrawn to be quick.
        /// </summary>
        void Tick()
        {
            engine.SuppressDraw();
            engine.RunOneFrame();
        }

        /// <summary>
        /// Left and Right to the column at fX, then Space held until bDone.
        /// </summary>
        bool PushAt(float fX, Func<bool> bDone, int nMaxFrames)
        {
            int nColumn = ((int)fX - GameGuts.nStartColumn) / GameGuts.nColumnWidth;
            while (GameGuts.nActivePusher != nColumn)
            {
                controls.ActivateFunc(GameGuts.nActivePusher < nColumn ? "Move Right Input" : "Move Left Input");
            }
            return Run(() => { controls.ActivateFunc("SpaceBar Input"); return bDone(); }, nMaxFrames);
        }

        /// <summary>
        /// Once the banner is over and spawning has begun, the wave's next bug spawns at once.
        /// </summary>
        void SpawnNow()
        {
            Assert.True(Run(() => GameGuts.nLastSpawnTimer > 0 && !GameGuts.bBetweenLevels, 300));
            GameGuts.nLastSpawnTimer = 1000;
            engine.Frame();
        }

        [Fact]
        public void PushersWrapBugsAreSquishedOrCostALifeAndTheWaveEndsWithItsBonus()
        {
            Begin();
            GameGuts.WaveConfigArray[0].nBugsPerWave = 1;
            GameGuts.WaveConfigArray[1].nBugsPerWave = 1;
            GameGuts.WaveConfigArray[1].nBugFrequency = new[] { 100, 0, 0 };

            controls.ActivateFunc("Move Left Input");
            Assert.Equal(2, GameGuts.nActivePusher);
            for (int i = 0; i < 3; i++) { controls.ActivateFunc("Move Left Input"); }
            Assert.Equal(7, GameGuts.nActivePusher);
            controls.ActivateFunc("Move Right Input");
            Assert.Equal(0, GameGuts.nActivePusher);

            // The wave's one beetle walks down (from half way, to be quick) to the parked pushers:
            // a life is lost.
            SpawnNow();
            SpriteInstance beetle = TestEngine.Sprite("beetle").data.instances.Single();
            beetle.position.Y = 300;
            Assert.True(Run(() => GameGuts.nLives == 2, 300));
            Assert.True(beetle.position.Y >= GameGuts.fPusherStartPos);
            Assert.True(TestEngine.Inst("flashscreen").bVisible);
            Assert.True(TestEngine.Inst("lives", 0).bVisible);
            Assert.False(TestEngine.Inst("lives", 1).bVisible);
            Assert.Equal(0u, GameGuts.nScore);

            // The next round's beetle meets the pusher held up in its column and is squished.
            Assert.True(Run(() => TestEngine.Inst("wave").bVisible, 100));
            Assert.True(Run(() => GameGuts.nBugCount == 0, 300));
            SpawnNow();
            beetle = TestEngine.Sprite("beetle").data.instances.Single();
            Assert.True(PushAt(beetle.position.X, () => GameGuts.nKilledBugs == 1, 600));
            Assert.True(TestEngine.Inst("pusher", GameGuts.nActivePusher).position.Y < GameGuts.fPusherStartPos - 80);
            Assert.Single(TestEngine.Sprite("squishedbeetle").data.instances);
            Assert.Equal(25u, GameGuts.nScore);
            Assert.True(Run(() => GameGuts.nDisplayScore == 25, 30));
            Assert.Equal(new[] { 0, 0, 0, 0, 2, 5 }, TestEngine.Sprite("score").data.instances.Select(d => d.nFrame));

            // Its bugs dead, the wave ends: the bonus, then the next wave's banner.
            Assert.True(Run(() => TestEngine.Inst("bonus").bVisible, 60));
            Assert.Equal(2, GameGuts.nWave);
            Assert.True(Run(() => TestEngine.Inst("wave").bVisible, 600));
            Assert.True(GameGuts.nScore > 25);
            Assert.Equal(1, GameGuts.nBugCount);
            Assert.Empty(TestEngine.Sprite("megabug").data.instances.Concat(TestEngine.Sprite("grubworm").data.instances));

            // Faded out, the bonus banner rests.
            SpriteInstance bonus = TestEngine.Inst("bonus");
            Assert.True(Run(() => !bonus.bVisible && bonus.fFadeState == 0, 300));
            float fScale = bonus.scale.X;
            engine.Frame();
            Assert.Equal(fScale, bonus.scale.X);
        }

        /// <summary>
        /// A bug of the kind spawned in the column, as GameGuts spawns it.
        /// </summary>
        SpriteInstance Spawn(string sKind, int nColumn, float fY = 300)
        {
            CortexPostOffice.SendMail(sKind, "GameGuts", 1, 0, "spawn", null, nColumn, 0, GameGuts.nStartColumn + nColumn * GameGuts.nColumnWidth, fY);
            engine.Frame();
            return TestEngine.Sprite(sKind).data.instances.Last();
        }

        void Shoot(SpriteInstance bug, int nColumn)
        {
            CortexPostOffice.SendMail("global", "bullets", 1, 0, null, null, 0, nColumn, bug.position.X, bug.position.Y - 10);
        }

        static string State(SpriteInstance instance)
        {
            return instance.currState.Method.Name;
        }

        /// <summary>
        /// Puts the instance in its brain's state of that name.
        /// </summary>
        static void Enter(SpriteInstance instance, string sState)
        {
            instance.currState = (AtomataState<SpriteData, SpriteInstance>)Delegate.CreateDelegate(
                typeof(AtomataState<SpriteData, SpriteInstance>), instance.currState.Target, sState);
        }

        [Fact]
        public void RecoilingBugsAreStillShotOrNukedAndRecoilAgainWhenHitAtTheirRecoilsEnd()
        {
            foreach (var bug in new[] { ("megabug", 19), ("grubworm", 30) })
            {
                Begin();
                SpriteInstance inst = Spawn(bug.Item1, 2);

                // A bullet in the recoil's last step knocks it back again; a nuke in the step before
                // it waits for its explosion.
                Enter(inst, "State_Frame19");
                Shoot(inst, 2);
                engine.Frame();
                Assert.Equal("State_KnockBack", State(inst));
                inst.nFramesPerSec = 60;
                Enter(inst, "State_Frame17");
                CortexPostOffice.SendMail("global", "flashfade", 1, 0, "kaboom");
                engine.Frame();
                Assert.Equal("State_WaitingForExplosion", State(inst));

                // Shot while it waits in its last recoil frame, it recoils again from the start.
                Enter(inst, "State_WaitingToReset");
                inst.nFrame = bug.Item2;
                Shoot(inst, 2);
                engine.Frame();
                Assert.True(Run(() => State(inst) == "State_Frame17", 600), bug.Item1);
                Assert.True(inst.position.Y > 0);
            }
        }

        [Fact]
        public void ADeadWormTakesOnlyItselfFromTheBoardAndItsColumnsWeight()
        {
            Begin();
            SpriteInstance dying = Spawn("grubworm", 2);
            Spawn("grubworm", 5);
            SpriteInstance newer = Spawn("grubworm", 2);
            GameGuts.Columns[2].nBugWeight = 6;
            List<SpriteInstance> worms = TestEngine.Sprite("grubworm").data.instances;

            Enter(dying, "State_Dieing");
            dying.bNewState = true;
            Assert.True(Run(() => !worms.Contains(dying), 300));
            engine.Frame();
            Assert.Equal(2, worms.Count);
            Assert.Contains(newer, worms);
            Assert.Equal(3, GameGuts.Columns[2].nBugWeight);
        }

        [Fact]
        public void APowerUpShotByTwoBulletsAtOnceIsHitOnceAndOneBelowThePusherLineIsCleared()
        {
            Begin(4);
            GameGuts.WaveConfigArray[0].nMaxBugWeight = 0;
            GameGuts.bWaitState = false;
            GameGuts.GeneratePU();
            engine.Frame();
            SpriteInstance powerUp = TestEngine.Inst("extralife");
            SpriteData data = TestEngine.Sprite("extralife").data;
            PowerUpBrain brain = (PowerUpBrain)powerUp.currState.Target;

            // Two bullets of its column past it in one update, with lives at their cap: 50 points once.
            GameGuts.nLives = 4;
            int nColumn = (int)(powerUp.position.X - GameGuts.nStartColumn) / GameGuts.nColumnWidth;
            Shoot(powerUp, nColumn);
            Shoot(powerUp, nColumn);
            brain.Update(ref data, ref powerUp);
            Assert.Equal(50u, GameGuts.nScore);

            // The wave over, one below the pusher line is moved up to it as it goes.
            Assert.True(Run(() => data.instances.Count == 0, 10));
            GameGuts.nLives = 3;
            GameGuts.GeneratePU();
            engine.Frame();
            powerUp = TestEngine.Sprite("extralife").data.instances.Last();
            powerUp.position.Y = GameGuts.fPusherStartPos + 20;
            GameGuts.bWaveComplete = true;
            try
            {
                Assert.True(Task.Run(() => { for (int i = 0; i < 40; i++) { brain.Update(ref data, ref powerUp); } }).Wait(10000));
            }
            finally { GameGuts.bWaveComplete = false; }
            Assert.Equal(GameGuts.fPusherStartPos, powerUp.position.Y);
        }

        [Fact]
        public void EachPowerUpIsCollectedShowsItsPhraseAndRunsItsMeterAndANukeKillsEveryBug()
        {
            var kinds = new (string sKind, string sPhrase, GameGuts.PowerUpType eNow)[] {
                ("crippler", "crippledphrase", GameGuts.PowerUpType.Crippler), ("speedup", "speedupphrase", GameGuts.PowerUpType.SpeedUp),
                ("extranuke", "ugottanuke", GameGuts.PowerUpType.None), ("extralife", "extralifephrase", GameGuts.PowerUpType.None),
                ("guns", "locknloadphrase", GameGuts.PowerUpType.Guns), ("doublepusher", "doublewall", GameGuts.PowerUpType.DoublePusher),
                ("randompu", null, GameGuts.PowerUpType.None), ("sloweddown", "sloweddownphrase", GameGuts.PowerUpType.SlowedDown) };
            for (int k = 0; k < kinds.Length; k++)
            {
                string sKind = kinds[k].sKind;
                Begin(k + 1);
                GameGuts.WaveConfigArray[0].nMaxBugWeight = 0;
                GameGuts.bWaitState = false;

                // A bug's spawn brings the chosen kind; the pusher pushed up into it collects it.
                GameGuts.GeneratePU();
                engine.Frame();
                SpriteInstance powerUp = TestEngine.Inst(sKind);
                Assert.True(PushAt(powerUp.position.X, () => !powerUp.bVisible, 400), sKind);
                engine.Frame();
                Assert.Equal(1, kinds.Count(p => p.sPhrase != null && TestEngine.Inst(p.sPhrase).bVisible));
                Assert.Equal(GameGuts.nPowerUpTimer > 0, TestEngine.Inst("powerupmeter").bVisible);
                if (sKind != "randompu")
                {
                    Assert.True(TestEngine.Inst(kinds[k].sPhrase).bVisible, sKind);
                    Assert.Equal(kinds[k].eNow, GameGuts.nCurrentPowerUp);
                    Assert.Equal(kinds[k].eNow > GameGuts.PowerUpType.Crippler, GameGuts.nPowerUpTimer > 0);
                    Assert.Equal(sKind == "extranuke" ? 1 : 0, GameGuts.nNukes);
                    Assert.Equal(sKind == "extralife" ? 4 : 3, GameGuts.nLives);
                }

                if (sKind == "guns")
                {
                    // Space fires: a bullet rises from the pusher and strikes the beetle coming down.
                    int nColumn = GameGuts.nActivePusher;
                    Assert.True(Run(() => TestEngine.Inst("pusher", nColumn).nFrame == 4, 100));
                    CortexPostOffice.SendMail("beetle", "GameGuts", 1, 0, "spawn", null, nColumn, 0, GameGuts.nStartColumn + nColumn * GameGuts.nColumnWidth, 300);
                    float fFirstShotY = 0;
                    Assert.True(PushAt(powerUp.position.X, () =>
                    {
                        if (fFirstShotY == 0 && TestEngine.Sprite("bullets").data.instances.Count > 0) { fFirstShotY = TestEngine.Inst("bullets").position.Y; }
                        return GameGuts.nKilledBugs == 1;
                    }, 300));
                    Assert.True(fFirstShotY > GameGuts.fPusherStartPos);
                    Assert.True(TestEngine.Inst("beetle").position.Y < GameGuts.fPusherStartPos);
                    Assert.NotEmpty(TestEngine.Sprite("explodingbullets").data.instances);

                    // The meter steps every 3 seconds, and the guns end when the time is up.
                    int nMeterFrame = TestEngine.Inst("powerupmeter").nFrame;
                    GameGuts.nPowerUpTimer = 181;
                    engine.Frame();
                    Assert.Equal(nMeterFrame + 1, TestEngine.Inst("powerupmeter").nFrame);
                    GameGuts.nPowerUpTimer = 1;
                    Assert.True(Run(() => !TestEngine.Inst("powerupmeter").bVisible && TestEngine.Inst("pusher", nColumn).nFrame < 3, 60));
                    Assert.Equal(GameGuts.PowerUpType.None, GameGuts.nCurrentPowerUp);
                }
                if (sKind == "extranuke")
                {
                    // Ctrl with the nuke held, in the game's own frames (Game.Tick, 60 a second):
                    // the flash, every bug on the board answers the blast, explosions, and all die.
                    Assert.True(TestEngine.Inst("nukes").bVisible);
                    GameGuts.nPUFrequency = new int[9];
                    GameGuts.WaveConfigArray[0].nMaxBugWeight = GameGuts.nMaxBugWeight = 10;
                    for (int i = 0; i < 3; i++) { SpawnNow(); }
                    GameGuts.nMaxBugWeight = 0;
                    int nBugs = GameGuts.nBugCount;
                    Assert.True(nBugs >= 3);
                    for (int i = 0; i < 40; i++) { Tick(); }
                    controls.ActivateFunc("Nuke Input");
                    for (int i = 0; i < 3000 && !TestEngine.Inst("flashfade").bVisible; i++) { Tick(); }
                    for (int i = 0; i < 5; i++) { Tick(); }
                    Assert.True(TestEngine.Inst("flashfade").bVisible);
                    Assert.Equal(nBugs, flashfade.Brains.BugLocationsArray.Count);
                    Assert.Equal(0, GameGuts.nNukes);
                    Assert.False(TestEngine.Inst("nukes").bVisible);
                    Assert.True(Run(() => TestEngine.Sprite("nuke_explosion").data.instances.Count > 0, 30, true));
                    Assert.True(Run(() => GameGuts.nKilledBugs == nBugs, 250, true));
                    Assert.Equal(3, GameGuts.nLives);
                }
            }
        }
    }
}
