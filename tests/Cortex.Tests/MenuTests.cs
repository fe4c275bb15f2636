/*
 * Drives the pause menu and the audio through the TestEngine from EngineFixture, shared by the
 * Engine collection, so menu state carries between tests unless reset. Key presses are function
 * names given to a Controls.Brains, and Press runs frames after each one. Results are read from
 * sprite instances' frames and visibility, from CortexGlobals and from MediaPlayer. A menu item
 * counts as selected when its instance shows an odd frame.
 */
using System;
using System.Linq;
using System.Reflection;
using Cortex;
using Megaloptura;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// The pause menu and the audio, through the engine, the brains and game.mind.
    /// </summary>
    [Collection("Engine")]
    public class MenuTests
    {
        readonly EngineFixture fixture;
        TestEngine engine { get { return fixture.engine; } }
        readonly Controls.Brains controls = new Controls.Brains();

        public MenuTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // The engine is shared, so each test starts with the menu closed.
            CortexGlobals.bMenuActive = false;
        }

        /// <summary>
        /// Each key's function, then the frames a volume button stays lit.
        /// </summary>
        void Press(params string[] sFuncs)
        {
            foreach (string sFunc in sFuncs)
            {
                // The condition never holds, so each function is followed by the full 8 frames.
                controls.ActivateFunc(sFunc);
                engine.RunUntil(() => false, 8);
            }
        }

        static bool Selected(string sSprite)
        {
            // Odd frames are the lit ones: frame 3 is selected, frame 2 is not.
            return TestEngine.Inst(sSprite).nFrame % 2 == 1;
        }

        [Fact]
        public void MenuSelectionWrapsAndTheQuitPromptTogglesBacksOutAndQuits()
        {
            // The menu opens on soundfx. Up from it wraps to quit, and down returns.
            engine.Enter("credits");
            Press("Menu Toggle");
            Assert.True(CortexGlobals.bMenuActive);
            Assert.True(Selected("soundfx") && TestEngine.Inst("soundfx").bVisible);
            Press("Move Up Input");
            Assert.True(Selected("quit"));
            Press("Move Down Input");
            Assert.True(Selected("soundfx"));

            // Execute on quit hides quit and shows the yousure prompt with no selected. Left and
            // right move between yes and no, and Execute on no closes the prompt.
            Press("Move Up Input", "Execute Input");
            Assert.True(TestEngine.Inst("yousure").bVisible && Selected("no_sprite"));
            Assert.False(TestEngine.Inst("quit").bVisible);
            Press("Move Left Input");
            Assert.True(Selected("yes_sprite") && !Selected("no_sprite"));
            Press("Move Right Input");
            Assert.True(Selected("no_sprite"));
            Press("Execute Input");
            Assert.False(TestEngine.Inst("yousure").bVisible);
            Assert.True(TestEngine.Inst("quit").bVisible && CortexGlobals.bMenuActive);

            // Menu Toggle with the prompt open closes only the prompt; the menu stays, with quit
            // selected.
            Press("Execute Input", "Move Right Input", "Menu Toggle");
            Assert.False(TestEngine.Inst("yousure").bVisible);
            Assert.True(Selected("quit") && CortexGlobals.bMenuActive);

            // The final Execute on yes is sent without running frames. Its quit message (type 1,
            // function 10) is checked and cleared from the cortex box before Press runs any frame.
            Press("Execute Input", "Move Left Input");
            controls.ActivateFunc("Execute Input");
            CortexMessage quit = Assert.Single(CortexPostOffice.MailBoxes[CortexPostOffice.RegisterMailbox("cortex")].Messages);
            Assert.Equal(new[] { 1, 10 }, new[] { quit.nMsgType, quit.nFuncType });
            CortexPostOffice.MailBoxes[CortexPostOffice.RegisterMailbox("cortex")].Messages.Clear();
            Press("Menu Toggle", "Menu Toggle");
            Assert.False(CortexGlobals.bMenuActive);
        }
        [Fact]
        public void TheMenuStepsTheVolumesTogglesFullscreenAndHoldsTheGame()
        {
            // Opening and closing works in each of these areas.
            foreach (string sArea in new[] { "highscores", "credits", "intro", "EarthSplashScreen", "BuyNow" })
            {
                engine.LoadArea(sArea);
                Press("Menu Toggle");
                Assert.True(CortexGlobals.bMenuActive && TestEngine.Inst("soundfx").bVisible);
                Press("Menu Toggle");
                Assert.False(CortexGlobals.bMenuActive || TestEngine.Inst("soundfx").bVisible);
            }
            engine.Enter("EarthColony");
            Assert.True(engine.RunUntil(() => TestEngine.Sprite("background").data.instances[0].currState.Method.Name == "State_Spawn", 600));
            GameGuts.nLastSpawnTimer = 1000;
            // Twelve single frames with Space, after the spawn timer is set high, give the board
            // at least one bug for First to take.
            for (int i = 0; i < 12; i++) { controls.ActivateFunc("SpaceBar Input"); engine.RunUntil(() => false, 1); }
            SpriteInstance pusher = TestEngine.Sprite("pusher").data.instances[GameGuts.nActivePusher];
            SpriteInstance bug = new[] { "beetle", "megabug", "grubworm" }.SelectMany(s => TestEngine.Sprite(s).data.instances).First();
            Vector2[] Where() { return new[] { pusher.position, bug.position }; }

            // The menu is opened without a frame, so the recorded pusher and bug positions are
            // those at the moment it opens. They must not change over the next 20 frames.
            controls.ActivateFunc("Menu Toggle");
            Vector2[] held = Where();
            engine.RunUntil(() => false, 20);
            Assert.Equal(held, Where());

            // Volumes step by 0.1. Sound goes 0.5 to 0.4 (bar frame 4), then two rights make 0.6
            // (frame 6). Down moves to music, where right makes 0.6 in MediaPlayer and frame 6,
            // and left returns it to 0.5.
            CortexGlobals.fSoundVolume = CortexGlobals.fMusicVolume = 0.5f;
            Press("Move Left Input");
            Assert.Equal(0.4f, CortexGlobals.fSoundVolume, 3);
            Assert.Equal(4, TestEngine.Inst("soundbar").nFrame);
            Press("Move Right Input", "Move Right Input", "Move Down Input", "Move Right Input");
            Assert.Equal(6, TestEngine.Inst("soundbar").nFrame);
            Assert.Equal(0.6f, MediaPlayer.Volume, 3);
            Assert.Equal(6, TestEngine.Inst("musicbar").nFrame);
            Press("Move Left Input");
            Assert.Equal(0.5f, CortexGlobals.fMusicVolume, 3);

            // Down to fullscreen. Execute turns it on and lights frame 3, a second Execute turns
            // it off, and the game is still held.
            Press("Move Down Input", "Execute Input");
            Assert.True(CortexGlobals.graphics.IsFullScreen);
            Assert.Equal(3, TestEngine.Inst("fullscreen").nFrame);
            Press("Execute Input");
            Assert.False(CortexGlobals.bFullscreen || CortexGlobals.graphics.IsFullScreen);
            Assert.Equal(held, Where());

            // Once the menu is closed, 10 frames move the bug down the screen.
            Press("Menu Toggle");
            Assert.False(CortexGlobals.bMenuActive);
            engine.RunUntil(() => false, 10);
            Assert.True(bug.position.Y > held[1].Y);
        }

        [Fact]
        public void EachAreaHasItsSoundtrackAndLosingFocusSilencesAndRestores()
        {
            engine.LoadArea("EarthSplashScreen");
            Assert.Equal("splashtheme", CortexGlobals.currAudioZone.sMusic);
            engine.LoadArea("BuyNow");
            Assert.Equal("buynowtheme", CortexGlobals.currAudioZone.sMusic);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            CortexGlobals.fSoundVolume = 0.7f;
            CortexGlobals.fMusicVolume = MediaPlayer.Volume = 0.4f;
            // Reflection reaches the private Platform field of the framework's Game and sets
            // IsActive to false, as losing focus does. The finally restores it so the shared
            // engine is not left inactive.
            object platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(engine);
            PropertyInfo active = platform.GetType().GetProperty("IsActive");
            try
            {
                active.SetValue(platform, false);
                engine.RunUntil(() => false, 3);
                // While inactive, all three volumes read zero and the music is paused. One active
                // frame brings back 0.7 and 0.4 and resumes playing.
                Assert.Equal(0.0f, CortexGlobals.fSoundVolume + CortexGlobals.fMusicVolume + MediaPlayer.Volume);
                Assert.Equal(MediaState.Paused, MediaPlayer.State);
            }
            finally { active.SetValue(platform, true); }
            engine.RunUntil(() => false, 1);
            Assert.Equal(0.7f, CortexGlobals.fSoundVolume);
            Assert.Equal(0.4f, CortexGlobals.fMusicVolume);
            Assert.Equal(0.4f, MediaPlayer.Volume, 3);
            Assert.Equal(MediaState.Playing, MediaPlayer.State);

            // Two areas in one zone: the song plays on as the first is unloaded, and again when asked.
            AudioZone zone = CortexGlobals.AudioZones.Find(z => z.sAreas.Contains("credits"));
            // The extra area is removed in the finally, so the shared zone list is left as loaded.
            zone.sAreas.Add("intro");
            try
            {
                engine.LoadArea("credits");
                engine.LoadArea("intro");
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                CortexPostOffice.SendMail("audio", "test", 1, 22);
                CortexPostOffice.SendMail("audio", "test", 1, 19);
                engine.Frame();
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
            }
            finally { zone.sAreas.Remove("intro"); }
        }
    }
}
