/*
 * Loads the small test game data/fontcam/game.mind and checks what the loader builds from it. That
 * covers camera matrices and the frustum, model visibility against that frustum, font instance
 * placement by alignment, and the error text when a required element is missing. LoadFontCam sets
 * the aspect ratio before InitializeCameras, because the projection is built from it. Area 1 of
 * the test game holds the font and the model under test. The missing-field tests cut one element
 * from a minimal game and expect an XmlException along with a message naming the element.
 */
using System;
using System.IO;
using System.Xml;
using Cortex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Cortex.Tests
{
    /// <summary>
    /// Fonts, cameras and models as data/fontcam/game.mind gives them.
    /// </summary>
    public class FontCameraModelTests
    {
        /// <summary>
        /// Loading fills static lists in CortexGlobals, so each test starts from a reset.
        /// </summary>
        public FontCameraModelTests() { TestState.Reset(); }

        /// <summary>
        /// Loads the test game and builds its camera for an 800x600 game, as the engine does.
        /// </summary>
        static CortexPlayArea LoadFontCam()
        {
            CortexGlobals.sGameFile = Path.Combine(AppContext.BaseDirectory, "data", "fontcam", "game.mind");
            CortexGameLoader.LoadGame();
            CortexGlobals.fGameAspectRatio = 800 / 600.0f;
            CortexGlobals.InitializeCameras();
            return (CortexPlayArea)CortexGlobals.PlayAreas[1];
        }

        [Fact]
        public void TheCameraLooksFromItsPositionAtItsTargetWithItsFovAndPlanes()
        {
            LoadFontCam();
            CameraData cam = CortexGlobals.Cameras[0].data;

            // At (10, 0, 10) looking at (10, 0, 0): the target is 10 ahead, down -Z in view space.
            Assert.Equal(Vector3.Zero, Vector3.Transform(new Vector3(10, 0, 10), cam.cameraViewMatrix));
            Assert.Equal(new Vector3(0, 0, -10), Vector3.Transform(new Vector3(10, 0, 0), cam.cameraViewMatrix));
            // 45 degrees: 1 / tan(22.5) vertically, divided by the aspect ratio horizontally.
            Assert.Equal(2.4142f, cam.cameraProjectionMatrix.M22, 3);
            Assert.Equal(2.4142f / (4 / 3.0f), cam.cameraProjectionMatrix.M11, 3);

            // 10 ahead the view is 4.14 high each way and 5.52 wide; hither 1, yon 100.
            Assert.Equal(ContainmentType.Contains, cam.viewFrustum.Contains(new Vector3(15.4f, 0, 0)));
            // 10 ahead, the right edge is at x = 10 + 4.142 × 4/3 ≈ 15.52, so 15.4 is inside and
            // 15.7 outside.
            Assert.Equal(ContainmentType.Disjoint, cam.viewFrustum.Contains(new Vector3(15.7f, 0, 0)));
            // The half-height 10 × tan(22.5°) ≈ 4.14 puts y = -4.0 inside and y = -4.3 outside.
            Assert.Equal(ContainmentType.Contains, cam.viewFrustum.Contains(new Vector3(10, -4.0f, 0)));
            Assert.Equal(ContainmentType.Disjoint, cam.viewFrustum.Contains(new Vector3(10, -4.3f, 0)));
            // z = 9.5 is only 0.5 ahead of the camera, nearer than the hither plane at 1.
            Assert.Equal(ContainmentType.Disjoint, cam.viewFrustum.Contains(new Vector3(10, 0, 9.5f)));
            // The yon plane, 100 ahead of z = 10, sits at z = -90, so -89 is inside and -91 is
            // beyond.
            Assert.Equal(ContainmentType.Contains, cam.viewFrustum.Contains(new Vector3(10, 0, -89)));
            Assert.Equal(ContainmentType.Disjoint, cam.viewFrustum.Contains(new Vector3(10, 0, -91)));
        }

        [Fact]
        public void AModelInFrontOfTheCameraIsInViewAndOneBehindIsNot()
        {
            CortexModel model = LoadFontCam().Containers[0].Models[0];
            // √3 is the distance from the centre to a corner of a cube spanning -1 to 1 on each
            // axis.
            BoundingSphere cube = new BoundingSphere(Vector3.Zero, (float)Math.Sqrt(3));
            // Each instance's sphere is moved to its position by a translation before the frustum
            // test.
            Func<int, bool> InView = n => CortexModel.InView(cube, Matrix.CreateTranslation(model.data.instances[n].position));

            // "front" is 10 ahead at x = 10, where the camera's view does not reach the origin.
            Assert.True(InView(0));
            Assert.False(InView(1));

            // Turned round, the camera rebuilds its view from its current data.
            CortexGlobals.Cameras[0].data.target = new Vector3(10, 0, 20);
            CortexGlobals.Cameras[0].Update();
            Assert.False(InView(0));
            Assert.True(InView(1));
        }

        [Theory]
        [InlineData("a0", 60, 40)]
        [InlineData("a2", 300, 40)]
        [InlineData("a4", 180, 94)]
        [InlineData("a6", 60, 148)]
        [InlineData("a8", 300, 148)]
        [InlineData("b1", 598, 30)]
        [InlineData("b3", 460, 99)]
        [InlineData("b8", 736, 168)]
        [InlineData("w0", 720, 220)]
        public void TextIsPlacedByItsAlignmentAndBox(string sInstID, float fLeft, float fTop)
        {
            // Subtracting AlignOrigin, the offset of the anchor within the text's box, from
            // position gives the top-left corner that is compared.
            FontInstance inst = LoadFontCam().Containers[0].Fonts[0].data.instances.Find(i => i.sID == sInstID);

            // The test font's cells are 8x12, so the text measures 8 per character by 12.
            Vector2 size = new Vector2(8 * inst.sText.Length, 12);
            Assert.Equal(new Vector2(fLeft, fTop), inst.position - inst.AlignOrigin(size));
        }

        /// <summary>
        /// A minimal game with a header, display, one camera and one area whose container has a
        /// font and a model, each with one instance. The ai, visible, fps and coordinate values
        /// differ between elements because string.Replace is case-sensitive and removes every
        /// occurrence. That keeps each cut substring unique, so each case removes exactly one
        /// element.
        /// </summary>
        const string sGood = "<header><title>T</title><major>1</major><minor>0</minor><copyright>c</copyright>"
            + "<web>w</web><support>s</support><date>d</date></header>"
            + "<display><fullscreen>no</fullscreen><switchable>yes</switchable><width>800</width><height>600</height></display>"
            + "<camera><cameraid>c</cameraid><ai>no</ai><fov>45</fov><hitherplane>1</hitherplane><yonplane>100</yonplane>"
            + "<position><x>0</x><y>0</y><z>5</z></position><target><x>0</x><y>0</y><z>0</z></target></camera>"
            + "<playarea><playareaid>a</playareaid><container>"
            + "<font><fontid>f</fontid><ai>No</ai><fps>1</fps>"
            + "<instance><instanceid>fi</instanceid><visible>yes</visible><x>1</x><y>1</y><depth>0</depth></instance></font>"
            + "<model><modelid>m</modelid><ai>NO</ai><fps>2</fps><assetid>cube</assetid>"
            + "<instance><instanceid>mi</instanceid><visible>Yes</visible><x>2</x><y>2</y><z>2</z></instance></model>"
            + "</container></playarea>";

        /// <summary>
        /// Cutting &lt;z&gt;5&lt;/z&gt; leaves the camera position with only x and y, so the vector
        /// reader's own message is expected. Cutting the model's &lt;z&gt;2&lt;/z&gt; gives the
        /// model instance message instead.
        /// </summary>
        [Theory]
        [InlineData("<cameraid>c</cameraid>", "Camera ID not provided.")]
        [InlineData("<ai>no</ai>", "Camera AI not specified.")]
        [InlineData("<fov>45</fov>", "Camera FOV not provided.")]
        [InlineData("<hitherplane>1</hitherplane>", "Camera Hither clipping plane not provided.")]
        [InlineData("<yonplane>100</yonplane>", "Camera Yon clipping plane not provided.")]
        [InlineData("<position><x>0</x><y>0</y><z>5</z></position>", "Camera Postion not provided.")]
        [InlineData("<target><x>0</x><y>0</y><z>0</z></target>", "Camera Target not provided.")]
        [InlineData("<z>5</z>", "Vector3 Z component not defined.")]
        [InlineData("<fontid>f</fontid>", "Font - Identifier missing.")]
        [InlineData("<ai>No</ai>", "Font \"f\" - Artificial Intelligence not specified.")]
        [InlineData("<fps>1</fps>", "Font \"f\" - Default animation speed missing.")]
        [InlineData("<instanceid>fi</instanceid>", "Font Instance ID missing.")]
        [InlineData("<visible>yes</visible>", "Instance \"fi\" visibility not defined.")]
        [InlineData("<x>1</x>", "Instance \"fi\" coordinates not defined.")]
        [InlineData("<depth>0</depth>", "Instance \"fi\" depth order not defined.")]
        [InlineData("<modelid>m</modelid>", "Model - Identifier missing.")]
        [InlineData("<ai>NO</ai>", "Model \"m\" - Artificial Intelligence not specified.")]
        [InlineData("<fps>2</fps>", "Model \"m\" - Default animation speed missing.")]
        [InlineData("<assetid>cube</assetid>", "Model \"m\" - asset identifier missing.")]
        [InlineData("<instanceid>mi</instanceid>", " ERROR: Instance ID missing.")]
        [InlineData("<visible>Yes</visible>", "Instance \"mi\" visibility not defined.")]
        [InlineData("<z>2</z>", "model Instance \"mi\" coordinates not defined.")]
        public void AMissingCameraFontOrModelFieldEndsWithItsMessage(string sCut, string sMessage)
        {
            string sPath = Path.Combine(Path.GetTempPath(), "cortex-fontcam-test.mind");
            // Every case rewrites the same temporary path, wrapping the cut text in an XML
            // declaration and a game root.
            File.WriteAllText(sPath, "<?xml version=\"1.0\"?><game>" + sGood.Replace(sCut, "") + "</game>");
            CortexGlobals.sGameFile = sPath;

            // ThrowsAny also accepts types derived from XmlException, and the error text must
            // carry the specific message, not the generic Unknown error.
            Assert.ThrowsAny<XmlException>(() => CortexGameLoader.LoadGame());
            Assert.Contains(sMessage, CortexError.sErrorText);
            Assert.DoesNotContain("Unknown error", CortexError.sErrorText);
        }
    }
}
