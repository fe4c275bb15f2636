/*
 * Runs CortexGameLoader.LoadGame on small XML game files written to the temp folder. It checks the
 * play areas, sprites and instances the loader builds, and the text it leaves in CortexError when
 * a required element is missing. The last test starts the built engine as its own dotnet process,
 * from a folder holding a broken game.mind, and reads its exit code and standard error.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using Cortex;
using Xunit;

namespace Cortex.Tests
{
    public class LoaderTests
    {
        /// <summary>
        /// Complete header and display blocks. The theory cases drop one element from a block to
        /// raise a single message.
        /// </summary>
        const string sHeader = "<header><title>Test</title><major>1</major><minor>0</minor><copyright>c</copyright>"
            + "<web>w</web><support>s</support><date>d</date></header>";
        const string sDisplay = "<display><fullscreen>no</fullscreen><switchable>yes</switchable>"
            + "<width>800</width><height>600</height></display>";

        public LoaderTests() { TestState.Reset(); }

        /// <summary>
        /// Every call overwrites the same temp file, wraps the body in a game root and points
        /// sGameFile at it before loading.
        /// </summary>
        static void Load(string sBody)
        {
            string sPath = Path.Combine(Path.GetTempPath(), "cortex-loader-test.mind");
            File.WriteAllText(sPath, "<?xml version=\"1.0\"?><game>" + sBody + "</game>");
            CortexGlobals.sGameFile = sPath;
            CortexGameLoader.LoadGame();
        }

        /// <summary>
        /// Puts the sprite's elements inside a play area named Area and a container named c.
        /// </summary>
        static string Sprite(string sInner)
        {
            return "<playarea><playareaid>Area</playareaid><container><containerid>c</containerid><sprite>" + sInner
                + "</sprite></container></playarea>";
        }

        [Fact]
        public void AGoodFileBuildsTheLogoAndItsAreas()
        {
            // The array makes three instances from the first: x 1, then 1 + 10 = 11, then 21. They
            // are named digit1 to digit3, and the second instance follows as other at x 5. IDs run
            // 0 to 3 in that order, names are lowercased, the logo area comes before the file's
            // own area, and the sprite's fps of 30 reaches every instance.
            Load(sHeader + sDisplay + Sprite("<spriteid>score</spriteid><ai>no</ai><frames>1</frames><frameswide>1</frameswide>"
                + "<frameshigh>1</frameshigh><framewidth>8</framewidth><frameheight>8</frameheight><fps>30</fps>"
                + "<instance><instanceid>Digit</instanceid><visible>yes</visible><x>1</x><y>2</y><depth>0.5</depth>"
                + "<array><xcount>3</xcount><xdelta>10</xdelta></array></instance>"
                + "<instance><instanceid>Other</instanceid><visible>no</visible><x>5</x><y>6</y><depth>0.1</depth></instance>"));

            Assert.False(CortexError.bError);
            Assert.Equal("Test", CortexGlobals.sGameName);
            Assert.Equal(2, CortexGlobals.PlayAreas.Count);
            Assert.Equal("CompanyLogo", ((CortexPlayArea)CortexGlobals.PlayAreas[0]).sID);
            CortexPlayArea area = (CortexPlayArea)CortexGlobals.PlayAreas[1];
            Assert.Equal("area", area.sID);

            SpriteData data = area.Containers[0].Sprites[0].data;
            Assert.Equal(new[] { "digit1", "digit2", "digit3", "other" }, data.instances.ConvertAll(i => i.sInstID));
            Assert.Equal(new[] { 0, 1, 2, 3 }, data.instances.ConvertAll(i => i.nID));
            Assert.Equal(new[] { 1f, 11f, 21f, 5f }, data.instances.ConvertAll(i => i.position.X));
            Assert.All(data.instances, i => Assert.Equal(30, i.nFramesPerSec));
        }

        [Theory]
        [InlineData(sHeader + sDisplay + "<playarea><container></container></playarea>", "PlayArea - Identifier missing.")]
        [InlineData("<header><title>T</title><major>1</major><minor>0</minor><web>w</web><support>s</support><date>d</date></header>", "Header - Copyright missing.")]
        [InlineData(sHeader + "<display><fullscreen>no</fullscreen><width>800</width><height>600</height></display>", "Screen toggle information missing.")]
        [InlineData(sHeader + sDisplay + "<playarea><playareaid>a</playareaid><container><sprite><spriteid>x</spriteid><ai>no</ai></sprite></container></playarea>", "Sprite \"x\" - Frame count missing.")]
        [InlineData(sHeader + sDisplay + "<playarea><playareaid>a</playareaid><container><sprite><instance><instanceid>i</instanceid><x>1</x><y>1</y><depth>0</depth></instance></sprite></container></playarea>", "Instance \"i\" visibility not defined.")]
        [InlineData(sHeader + sDisplay + "<audiozone><area>a</area></audiozone>", "Audio Zone sound track not defined.")]
        public void AMissingRequiredFieldEndsWithItsMessage(string sBody, string sMessage)
        {
            // A missing element both throws an XmlException and sets CortexError. The text must
            // name the element and not the generic unknown error.
            Assert.ThrowsAny<XmlException>(() => Load(sBody));
            Assert.True(CortexError.bError);
            Assert.Contains(sMessage, CortexError.sErrorText);
            Assert.DoesNotContain("Unknown error", CortexError.sErrorText);
        }

        [Fact]
        public void TheProgramEndsWithTheLoadersMessageOnABrokenGameFile()
        {
            string sDir = Directory.CreateTempSubdirectory("cortex-broken").FullName;
            File.WriteAllText(Path.Combine(sDir, "game.mind"), "<game>" + sHeader.Replace("<copyright>c</copyright>", "") + "</game>");
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Cortex.dll") + "\"");
            start.WorkingDirectory = sDir;
            start.RedirectStandardError = true;
            // Standard error is read to its end before waiting, so a full pipe cannot hold the
            // process up. The wait is capped at 60 seconds.
            using (Process engine = Process.Start(start))
            {
                string sError = engine.StandardError.ReadToEnd();
                Assert.True(engine.WaitForExit(60000));
                Assert.Equal(1, engine.ExitCode);
                Assert.Contains("Header - Copyright missing.", sError);
            }
        }
    }
}
