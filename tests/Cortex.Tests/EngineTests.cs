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
            int nPeak = fixture.LogoAlpha.IndexOf(255);
            Assert.True(nPeak > 100);
            Assert.Equal(0, fixture.LogoAlpha.Last());
            Assert.Equal(Color.Black, fixture.ScreenFill.Last());
            Assert.Equal(new[] { false, true }, fixture.AreasLoaded.Take(2));
        }

        [Fact]
        public void EngineCommandsSentToCortexAreCarriedOut()
        {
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
            Assert.True(MediaPlayer.State == MediaState.Playing);
            Assert.False(engine.bExitAsked);
        }

        [Fact]
        public void AudioCommandsStepAndClampTheVolumes()
        {
            float fSound = CortexGlobals.fSoundVolume;
            CortexPostOffice.SendMail("audio", "test", 1, 16, null, null, 0, 0, 0.1f);
            engine.Frame();
            Assert.Equal(fSound - 0.1f, CortexGlobals.fSoundVolume, 3);

            for (int i = 0; i < 12; i++) { CortexPostOffice.SendMail("audio", "test", 1, 18, null, null, 0, 0, 0.1f); }
            engine.Frame();
            Assert.Equal(0.0f, CortexGlobals.fMusicVolume);
            Assert.Equal(0.0f, MediaPlayer.Volume);

            for (int i = 0; i < 12; i++) { CortexPostOffice.SendMail("audio", "test", 1, 17, null, null, 0, 0, 0.1f); }
            CortexPostOffice.SendMail("audio", "test", 1, 15, null, null, 0, 0, 0.5f);
            engine.Frame();
            Assert.Equal(1.0f, CortexGlobals.fMusicVolume);
            Assert.Equal(1.0f, CortexGlobals.fSoundVolume);
        }
    }
}
