/*
 * Checks the engine's own behaviour on the fixture engine: the startup logo sequence that
 * EngineFixture records, command mail to cortex and audio, scaling the game to the screen, and a
 * fullscreen start in a separate process. Commands are mail of type 1 with a number choosing the
 * command, and they take effect on the next frame. That is why each batch of mail is followed by
 * Frame before anything is asserted. Tests that change global values restore them so that the
 * shared engine stays usable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace Cortex.Tests
{
    [Collection("Engine")]
    public class EngineTests
    {
        readonly EngineFixture fixture;
        TestEngine engine { get { return fixture.engine; } }

        public EngineTests(EngineFixture fixture) { this.fixture = fixture; }

        [Fact]
        public void TheLogoFadesOnWhiteThenTheScreenGoesBlackAndAreaOneLoads()
        {
            Assert.True(fixture.bReachedAreaOne);
            Assert.Equal(Color.White, fixture.ScreenFill.First());
            // The logo alpha first reaches 255 after more than 100 frames, so it fades in over
            // time before ending at 0.
            int nPeak = fixture.LogoAlpha.IndexOf(255);
            Assert.True(nPeak > 100);
            Assert.Equal(0, fixture.LogoAlpha.Last());
            Assert.Equal(Color.Black, fixture.ScreenFill.Last());
            // Once area one is reached, the logo area is no longer loaded and area one is.
            Assert.Equal(new[] { false, true }, fixture.AreasLoaded.Take(2));
        }

        [Fact]
        public void EngineCommandsSentToCortexAreCarriedOut()
        {
            // Recipients match without regard to case, since Cortex and cortex both reach the
            // engine. Together, commands 4 and 6 turn the menu on and stop input, and 5 and 7
            // below reverse them.
            CortexPostOffice.SendMail("Cortex", "test", 1, 4);
            CortexPostOffice.SendMail("cortex", "test", 1, 6);
            engine.Frame();
            Assert.True(CortexGlobals.bMenuActive);
            Assert.False(CortexGlobals.bAcceptingInput);

            CortexPostOffice.SendMail("cortex", "test", 1, 5);
            CortexPostOffice.SendMail("cortex", "test", 1, 7);
            // A message of another type is not a command.
            CortexPostOffice.SendMail("cortex", "test", 0, 4);
            engine.Frame();
            Assert.False(CortexGlobals.bMenuActive);
            Assert.True(CortexGlobals.bAcceptingInput);

            engine.LoadArea("Credits");
            Assert.Equal("credits", TestEngine.sArea);
            // Loading credits through mail also starts its music.
            Assert.True(MediaPlayer.State == MediaState.Playing);
            Assert.False(engine.bExitAsked);
        }

        [Fact]
        public void AGameWiderThanTheScreenIsScaledToTheScreensWidth()
        {
            // The width is restored and the graphics info read again in finally, so that other
            // tests see the real scale.
            int nGameWidth = CortexGlobals.nGameWidth;
            try
            {
                // At twice the screen width the scale is 0.5, and the game sits at the left edge,
                // x = 0.
                CortexGlobals.nGameWidth = CortexGlobals.nScreenWidth * 2;
                engine.ReadGraphicsInfo();
                Assert.Equal(0.5f, CortexGlobals.fScaleFactor);
                Assert.Equal(0.0f, CortexGlobals.screenLocation.X);
            }
            finally
            {
                CortexGlobals.nGameWidth = nGameWidth;
                engine.ReadGraphicsInfo();
            }
        }

        [Fact]
        public void AWindowedGameThatCannotSwitchRunsFullscreenOnAScreenNoTallerThanIt()
        {
            string sDir = Directory.CreateTempSubdirectory("cortex-short-screen").FullName;
            string sGame = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "game.mind"));
            // A copy of game.mind with switching turned off runs from a temporary directory, so
            // the real file is not changed.
            File.WriteAllText(Path.Combine(sDir, "game.mind"), sGame.Replace("<switchable>yes</switchable>", "<switchable>no</switchable>"));
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Neuron.dll"), Path.Combine(sDir, "Neuron.dll"));
            // xvfb-run gives the child a virtual 800x600 display, and -a picks a free display
            // number.
            ProcessStartInfo start = new ProcessStartInfo("xvfb-run", "-a -s \"-screen 0 800x600x24\" dotnet \""
                + Path.Combine(AppContext.BaseDirectory, "Cortex.dll") + "\"");
            start.WorkingDirectory = sDir;
            start.RedirectStandardError = true;
            using (Process game = Process.Start(start))
            {
                // The logo is drawn, scaled, through the fullscreen buffer for as long as it lasts.
                bool bEnded = game.WaitForExit(8000);
                // Kill(true) ends the whole process tree, xvfb and the game alike.
                game.Kill(true);
                string sError = game.StandardError.ReadToEnd();
                // Passing means the game is still running after 8 seconds; an early exit puts
                // standard error in the failure message.
                Assert.False(bEnded, sError);
                Assert.DoesNotContain("Exception", sError);
            }
        }

        [Fact]
        public void AudioCommandsStepAndClampTheVolumes()
        {
            float fSound = CortexGlobals.fSoundVolume;
            // Command 16 lowers the sound volume by its float argument, here 0.1.
            CortexPostOffice.SendMail("audio", "test", 1, 16, null, null, 0, 0, 0.1f);
            engine.Frame();
            Assert.Equal(fSound - 0.1f, CortexGlobals.fSoundVolume, 3);

            // Twelve steps of 0.1 down from a volume of at most 1 go past zero, so the music
            // clamps at 0 and MediaPlayer.Volume follows it.
            for (int i = 0; i < 12; i++) { CortexPostOffice.SendMail("audio", "test", 1, 18, null, null, 0, 0, 0.1f); }
            engine.Frame();
            Assert.Equal(0.0f, CortexGlobals.fMusicVolume);
            Assert.Equal(0.0f, MediaPlayer.Volume);

            // Twelve raises of 0.1 clamp the music at 1, and after command 15 with 0.5 the sound
            // volume ends at 1 as well.
            for (int i = 0; i < 12; i++) { CortexPostOffice.SendMail("audio", "test", 1, 17, null, null, 0, 0, 0.1f); }
            CortexPostOffice.SendMail("audio", "test", 1, 15, null, null, 0, 0, 0.5f);
            engine.Frame();
            Assert.Equal(1.0f, CortexGlobals.fMusicVolume);
            Assert.Equal(1.0f, CortexGlobals.fSoundVolume);
        }
    }
}
