using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Cortex3D.Graphics;

namespace Cortex
{
    /// <summary>
    /// The state the engine, its loader and the game's brains share.
    /// </summary>
    public static class CortexGlobals
    {
        // Game file and the running engine
        public static string sGameFile = "game.mind";
        public static string sWorkingDir = "";
        public static CortexEngine theGame;

        // Header
        public static string sGameName = "";
        public static string sWebsite = "";
        public static string sSupportSite = "";
        public static string sHintSite = "";
        public static string sGameCreationDate = "";
        public static int nGameMajorVersion = 0;
        public static int nGameMinorVersion = 0;

        // Graphics and display
        public static GraphicsDeviceManager graphics;
        public static SpriteBatch spriteBatch;
        public static RenderTarget2D gameBuffer;
        public static int nScreenWidth = 0;
        public static int nScreenHeight = 0;
        public static int nGameWidth = 0;
        public static int nGameHeight = 0;
        public static float fScaleFactor = 1.0f;
        public static float fGameAspectRatio = 1.0f;
        public static Vector2 screenLocation = Vector2.Zero;
        public static bool bFullscreen = false;
        public static bool bSwitchable = false;
        public static Color ScreenFillColor = Color.Black;

        // Game state
        public static bool bGamePaused = false;
        public static bool bMenuActive = false;
        public static bool bAcceptingInput = true;

        /// <summary>
        /// Every play area in the order it was made; index 0 is the company logo.
        /// </summary>
        public static ArrayList PlayAreas = new ArrayList();
        public static int nPlayIndex = 0;

        // Audio: volumes run from 0 to 1
        public static AudioEngine audio;
        public static List<AudioZone> AudioZones = new List<AudioZone>();
        public static AudioZone currAudioZone = null;
        public static Song currSoundtrack = null;
        public static float fSoundVolume = 1.0f;
        public static float fMusicVolume = 1.0f;
        public static float fPrevSoundVolume = 1.0f;
        public static float fPrevMusicVolume = 1.0f;

        // Cameras
        public static List<CortexCamera> Cameras = new List<CortexCamera>();
        public static int nCurCamera = 0;

        // Input
        public static List<FunctionList> FuncLists = new List<FunctionList>();
        public static PlayerIndex nPlayerIndex = PlayerIndex.One;
        public static MouseState Mickey;
        public static VirtualMickey gameMickey = new VirtualMickey() { fScale = 1.0f };
        public static VirtualJoystick LeftJoystick;
        public static VirtualJoystick RightJoystick;

        /// <summary>
        /// Builds every camera's matrices and frustum from the data the game file gave it.
        /// </summary>
        public static void InitializeCameras()
        {
            for (int c = 0; c < Cameras.Count; c++)
            {
                Cameras[c].Update();
            }
        }

        /// <summary>
        /// Adds a function to the function list of the current player.
        /// </summary>
        public static void AddFunction(GameFunction newFunction)
        {
            for (int i = 0; i < FuncLists.Count; i++)
            {
                if (FuncLists[i].nPlayerIndex == nPlayerIndex)
                {
                    FuncLists[i].Functions.Add(newFunction);
                    return;
                }
            }
        }
    }
}
