using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Cortex3D;

// Required to go full screen
#if WINDOWS
using System.Windows.Forms;
#endif

using System.Reflection;
using System.Runtime.InteropServices;

namespace Cortex
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class CortexEngine : Microsoft.Xna.Framework.Game
    {
        // Required members to setup Neuron dll
        Type ControlsBrain;
        object oControlBrain;
        MethodInfo InitControlsMethInfo;
        MethodInfo ControlsMethInfo;

        public int nCPU { get; private set; }
        public bool bMultipleCPU { get; private set; }

        int nEngineMailbox = -1;
        int nAudioMailbox = -1;
        private bool bGraphicsSet = false;

#if !WINDOWS
        // Window.Handle is the SDL window that MonoGame creates.
        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_MinimizeWindow(IntPtr window);
#endif

        public CortexEngine()
        {
            nCPU = System.Environment.ProcessorCount;
            if (nCPU > 1) { bMultipleCPU = true; }
            CortexGlobals.theGame = this;

            try
            {
                CortexGlobals.graphics = new GraphicsDeviceManager(this);
            }
            catch (Exception ex)
            {
                CortexError.Post(" ERROR: Unable to acquire graphics device.");
                CortexError.DisplayError(ex);
            }
            Content.RootDirectory = "Content";

            // Register Xna game mail boxes with The Post Office.
            try
            {
                nEngineMailbox = CortexPostOffice.RegisterMailbox("cortex");
                nAudioMailbox = CortexPostOffice.RegisterMailbox("audio");
            }
            catch (Exception ex) { CortexError.DisplayError(ex); }
        }

        /// <summary>
        /// We want to setup the graphics mode accordingly after the game
        /// has loaded and is in the Update loop. Otherwise, things will
        /// barf & crash.
        /// </summary>
        /// <returns></returns>
        bool SetGraphicsMode()
        {
            // A screen that is no taller than the game cannot hold a window of the game's size.
            // Fullscreen is forced here, and switching is turned off so that message 2 can never
            // go back to windowed mode.
            if (CortexGlobals.nScreenHeight <= CortexGlobals.nGameHeight)
            {
                CortexGlobals.bFullscreen = true;
                CortexGlobals.bSwitchable = false;
            }

            if (!CortexGlobals.bFullscreen)
            {
                CortexGlobals.graphics.PreferredBackBufferWidth = CortexGlobals.nGameWidth;
                CortexGlobals.graphics.PreferredBackBufferHeight = CortexGlobals.nGameHeight;
                CortexGlobals.graphics.IsFullScreen = CortexGlobals.bFullscreen;
                CortexGlobals.graphics.ApplyChanges();

                CortexGlobals.gameMickey.nXOffset = 0;
                CortexGlobals.gameMickey.fScale = 1.0f;

                return true;
            }
            else
            {
                CortexGlobals.graphics.PreferredBackBufferWidth = CortexGlobals.nScreenWidth;
                CortexGlobals.graphics.PreferredBackBufferHeight = CortexGlobals.nScreenHeight;
                CortexGlobals.graphics.IsFullScreen = CortexGlobals.bFullscreen;
                CortexGlobals.graphics.ApplyChanges();

                // In fullscreen the game is drawn scaled and shifted to the right. The mouse remap
                // in Update needs this offset and this scale to turn screen pixels back into game
                // pixels.
                CortexGlobals.gameMickey.nXOffset = (int)CortexGlobals.screenLocation.X;
                CortexGlobals.gameMickey.fScale = CortexGlobals.fScaleFactor;

                // The return value tells the caller which mode was set: true for windowed, false
                // for fullscreen.
                return false;
            }
        }

        protected void GetGraphicsInfo()
        {
            // Gets current video mode
            CortexGlobals.nScreenWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            CortexGlobals.nScreenHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;
            CortexGlobals.fGameAspectRatio = (float)CortexGlobals.nGameWidth / CortexGlobals.nGameHeight;

            // Sets up scale factor & black box
            int nXStretched;
            if (CortexGlobals.nGameHeight != CortexGlobals.nScreenHeight)
            {
                // The scale comes from height, so the picture fills the screen vertically and
                // keeps the game's aspect ratio, unless that makes it too wide (below). Example: a
                // 1080 screen with a 720 game gives 1.5.
                CortexGlobals.fScaleFactor = (float)CortexGlobals.nScreenHeight / CortexGlobals.nGameHeight;
                nXStretched = System.Convert.ToInt32(CortexGlobals.nGameWidth * CortexGlobals.fScaleFactor);
            }
            else
            {
                CortexGlobals.fScaleFactor = 1.0f;
                nXStretched = CortexGlobals.nGameWidth;
            }
            // A game wider than the screen at that scale is scaled to the screen's width instead.
            if (nXStretched > CortexGlobals.nScreenWidth)
            {
                CortexGlobals.fScaleFactor = (float)CortexGlobals.nScreenWidth / CortexGlobals.nGameWidth;
                nXStretched = CortexGlobals.nScreenWidth;
            }
            // Centers the scaled picture horizontally and leaves black bars at the sides. Example:
            // on a 1920x1080 screen with a 1280x720 game, the scale is 1.5, the stretched width is
            // 1920 and X is 0. With an 800x600 game the scale is 1.8, the stretched width is 1440
            // and X is 240.
            CortexGlobals.screenLocation.X = (CortexGlobals.nScreenWidth - nXStretched) / 2;
            CortexGlobals.screenLocation.Y = 0.0f;
        }

        /// <summary>
        /// Contains each player's (4) input for Neuron.Controls.Brains
        /// </summary>
        void SetupControllers()
        {
            FunctionList newList = new FunctionList();
            newList.nPlayerIndex = PlayerIndex.One;
            CortexGlobals.FuncLists.Add(newList);

            newList = new FunctionList();
            newList.nPlayerIndex = PlayerIndex.Two;
            CortexGlobals.FuncLists.Add(newList);

            newList = new FunctionList();
            newList.nPlayerIndex = PlayerIndex.Three;
            CortexGlobals.FuncLists.Add(newList);

            newList = new FunctionList();
            newList.nPlayerIndex = PlayerIndex.Four;
            CortexGlobals.FuncLists.Add(newList);
        }

        /// <summary>
        /// Neuron takes input from CortexEngine
        /// </summary>
        void ImplantControlBrain()
        {
            // The four player function lists must be in place before the brain's Initialize is
            // invoked.
            SetupControllers();
            // Neuron.dll is loaded by reflection from the working directory. Loading the type
            // throws if Controls.Brains is missing, because GetType is called with throwOnError
            // set to true.
            Assembly NeuronAssembly = Assembly.LoadFrom("Neuron.dll");
            ControlsBrain = NeuronAssembly.GetType("Controls.Brains", true);
            oControlBrain = Activator.CreateInstance(ControlsBrain);

            // Setup methods to invoke
            InitControlsMethInfo = ControlsBrain.GetMethod("Initialize");
            // ProcessInput is invoked every active frame with no arguments. It must therefore be a
            // public method that takes no parameters.
            ControlsMethInfo = ControlsBrain.GetMethod("ProcessInput");

            // Invoke initialization
            InitControlsMethInfo.Invoke(oControlBrain, null);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Clear the working directory
            CortexGlobals.sWorkingDir = "";

            // Set up the audio engine
            AudioCategory catMusic, catSound;
            try
            {
                CortexGlobals.audio = new AudioEngine("Content\\Audio\\cortex.xgs");
            }
            catch (Exception ex)
            {
                CortexError.Post(" ERROR: Unable to create audio engine.");
                CortexError.DisplayError(ex);
            }

            try
            {
                catMusic = CortexGlobals.audio.GetCategory("Music");
                catSound = CortexGlobals.audio.GetCategory("Default");
                catSound.SetVolume(CortexGlobals.fSoundVolume);
            }
            catch (Exception ex)
            {
                CortexError.Post(" ERROR: Unable to acquire audio category.\r\n \"Music\" and \"Default\" are standard.");
                CortexError.DisplayError(ex);
            }
            // Volume of music player for first load.
            MediaPlayer.Volume = CortexGlobals.fMusicVolume;

            // Prepare game levels & areas
            try
            {
                CortexGameLoader.LoadGame();
            }
            catch (Exception ex)
            {
                CortexError.DisplayError(ex);
            }

            // Get video mode setup info
            GetGraphicsInfo();

            // 60 frames a second, as vsync gave on XNA's hardware: a brain's global mail lasts until its
            // next Think, and each other brain must update once in that time (else bullets and nukes miss).
            IsFixedTimeStep = true;

            // Stick in brains to control the input and game
            ImplantControlBrain();

            // Hide mouse by default, only show when needed
            IsMouseVisible = false;
            CortexGlobals.gameMickey.bUsesMouseCursor = false;

            // Remove minimize box for full screen
#if WINDOWS
            Form TheGameForm = (Form)Form.FromHandle(Window.Handle);
            TheGameForm.MinimizeBox = false;
            TheGameForm.ControlBox = false;
#endif
            Window.Title = "Bluefield Studio - " + CortexGlobals.sGameName;
            CortexGlobals.InitializeCameras();
            base.Initialize();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            CortexGlobals.spriteBatch = new SpriteBatch(GraphicsDevice);

            // Setup fullscreen buffer, if required: also on a screen that SetGraphicsMode will
            // force to fullscreen.
            if (CortexGlobals.bFullscreen || CortexGlobals.bSwitchable || CortexGlobals.nScreenHeight <= CortexGlobals.nGameHeight)
            {
                // Create a new render target in the native resolution
                CortexGlobals.gameBuffer = new RenderTarget2D(GraphicsDevice,
                    CortexGlobals.nGameWidth,
                    CortexGlobals.nGameHeight,
                    false, GraphicsDevice.PresentationParameters.BackBufferFormat,
                    DepthFormat.None);
            }

            ((CortexPlayArea)CortexGlobals.PlayAreas[CortexGlobals.nPlayIndex]).Load(this);
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Track if game is paused or resumed
            if (!IsActive)
            {
                // The game is paused
                if (!CortexGlobals.bGamePaused)
                {
                    // The pause is done once per loss of focus. The current volumes are saved into
                    // the Prev fields before they are zeroed, and audio messages 11 and 13 later
                    // restore them.
                    CortexGlobals.bGamePaused = true;

                    // Mute (12) and pause music (14) also write these same Prev fields. Whichever
                    // of them runs last decides the volume that the next restore brings back.
                    CortexGlobals.fPrevMusicVolume = CortexGlobals.fMusicVolume;
                    CortexGlobals.fPrevSoundVolume = CortexGlobals.fSoundVolume;
                    CortexGlobals.fMusicVolume = 0.0f;
                    CortexGlobals.fSoundVolume = 0.0f;

                    MediaPlayer.Volume = CortexGlobals.fMusicVolume;
                    MediaPlayer.Pause();
                    // Only the "Default" category carries the sound volume. Music goes through
                    // MediaPlayer.
                    CortexGlobals.audio.GetCategory("Default").SetVolume(CortexGlobals.fSoundVolume);
                }
                if (CortexGlobals.gameMickey.bUsesMouseCursor) { IsMouseVisible = true; }
            }
            else
            {
                // Restoring mouse for resumed game
                if (CortexGlobals.gameMickey.bUsesMouseCursor)
                {
                    // Make sure it's visible after minimize & restore during multitasking (alt-tab)
                    if (!IsMouseVisible) { IsMouseVisible = true; }
                }

                // The game has returned from minimzation
                if (CortexGlobals.bGamePaused)
                {
                    CortexGlobals.bGamePaused = false;
                    // Send post office msgs to resume music and audio sounds
                    CortexPostOffice.SendMail("audio", "cortex", (int)MessageType.Command, (int)CommandFunc.SoundOn, null, null, 0, 0, 0.0f, 0.0f);
                    CortexPostOffice.SendMail("audio", "cortex", (int)MessageType.Command, (int)CommandFunc.MusicOn, null, null, 0, 0, 0.0f, 0.0f);
                }

                // Pull in all of the input data
                CortexGlobals.Mickey = Mouse.GetState();

                // Remap mouse for windowed mode
                CortexGlobals.gameMickey.X = (int)((CortexGlobals.Mickey.X - CortexGlobals.gameMickey.nXOffset) / CortexGlobals.gameMickey.fScale);
                CortexGlobals.gameMickey.Y = (int)(CortexGlobals.Mickey.Y / CortexGlobals.gameMickey.fScale);

                // Process the input bindings for Controls.Brains
                ControlsMethInfo.Invoke(oControlBrain, null);

                // Upkeep and update the cameras
                for (int c = 0; c < CortexGlobals.Cameras.Count; c++)
                {
                    if (CortexGlobals.Cameras[c].data.bAI)
                    {
                        CortexGlobals.Cameras[c].Update();
                    }
                }

                // Empty CortexEngine's messages
                CortexPostOffice.RemoveGlobalMessages("cortex");

                // Scan CortexEngine's mail and apply for functions
                for (int m = 0; m < CortexPostOffice.MailBoxes[nEngineMailbox].Messages.Count; m++)
                {
                    CortexMessage msgCurr = CortexPostOffice.MailBoxes[nEngineMailbox].Messages[m];
                    switch (msgCurr.nMsgType)
                    {
                        case (int)MessageType.Command: // Function message

                            // Load or continue game
                            switch (msgCurr.nFuncType)
                            {
                                case (int)CommandFunc.LoadPlayArea: // Play game

                                    // Determine which area in the game to play
                                    int nPlayArea = -1;
                                    // A play area can be chosen by name in sParamA, matched
                                    // without regard to case. When sParamA is null or empty, the
                                    // index in nParamA is used instead.
                                    if (msgCurr.sParamA == null || msgCurr.sParamA == string.Empty)
                                    {
                                        nPlayArea = msgCurr.nParamA;
                                    }
                                    else
                                    {
                                        nPlayArea = GetPlayAreaIndex(msgCurr.sParamA);
                                    }

                                    // The -1 check only catches a name that was not found. An
                                    // index passed in nParamA is used as given.
                                    if (nPlayArea == -1)
                                    {
                                        // In this implmentation, this is a hardcoded "unexpected" error,
                                        // but it might not be an error. It can be changed to something else.
                                        CortexError.Post(" ERROR: Game PlayArea could not be found!");
                                        CortexError.DisplayError();
                                    }
                                    else
                                    {
                                        // Unload unneeded play areas to free up memory
                                        UnloadUnusedAreas(nPlayArea);

                                        // Started a new game
                                        ((CortexPlayArea)CortexGlobals.PlayAreas[nPlayArea]).Load(this);
                                        // nPlayIndex is changed only after Load succeeds. The
                                        // Update and Draw calls later in this frame then work on
                                        // the new area.
                                        CortexGlobals.nPlayIndex = nPlayArea;
                                    }

                                    break;

                                case (int)CommandFunc.FullscreenToggle:

                                    // User toggles fullscreen during init or game - recommend on startup only
                                    if (CortexGlobals.bSwitchable)
                                    {
                                        if (!CortexGlobals.bFullscreen)
                                        {
                                            CortexGlobals.bFullscreen = true;
                                        }
                                        else
                                        {
                                            CortexGlobals.bFullscreen = false;
                                        }
                                        // Draw picks its render path from bFullscreen. The
                                        // fullscreen path needs gameBuffer, which LoadContent
                                        // creates when the game is switchable.
                                        SetGraphicsMode();
                                    }
                                    break;

                                case (int)CommandFunc.MinimizeGame:

                                    // Optional minimize the game window to get back to desktop
#if WINDOWS
                                    Form TheGameForm = (Form)Form.FromHandle(Window.Handle);
                                    TheGameForm.WindowState = FormWindowState.Minimized;
#else
                                    SDL_MinimizeWindow(Window.Handle);
#endif

                                    break;

                                case (int)CommandFunc.ActivateMenu:

                                    // This sets GameMenu to be visible and TopLeft in the Player One rotation
                                    CortexGlobals.bMenuActive = true;
                                    break;

                                case (int)CommandFunc.DeactivateMenu:

                                    CortexGlobals.bMenuActive = false;
                                    break;

                                case (int)CommandFunc.PlayerIsPassive: // Disable input

                                    CortexGlobals.bAcceptingInput = false;
                                    break;

                                case (int)CommandFunc.PlayerIsActive: // Enable input

                                    CortexGlobals.bAcceptingInput = true;
                                    break;

                                case (int)CommandFunc.ShowMouse:

                                    IsMouseVisible = true;
                                    CortexGlobals.gameMickey.bUsesMouseCursor = true;
                                    break;

                                case (int)CommandFunc.HideMouse:
                                    IsMouseVisible = false;
                                    CortexGlobals.gameMickey.bUsesMouseCursor = false;
                                    break;

                                case (int)CommandFunc.ExitGame:
                                    Exit();
                                    break;

                            }// End EXECUTE FUNCTION based on message function
                            break;

                        default:
                            break;
                    }   // End SWITCH message case
                }       // End engine mail box processing

                // Order and take out the mail
                CortexPostOffice.EmptyMailbox(nEngineMailbox);

                // Empty AudioEngine msgs without global msgs
                CortexPostOffice.RemoveGlobalMessages("audio");

                // Scan CortexEngine's messages for audio functions
                for (int m = 0; m < CortexPostOffice.MailBoxes[nAudioMailbox].Messages.Count; m++)
                {
                    CortexMessage msgCurr = CortexPostOffice.MailBoxes[nAudioMailbox].Messages[m];
                    switch (msgCurr.nMsgType)
                    {
                        case (int)MessageType.Command: // Function message

                            // Run the audio engine functions
                            switch (msgCurr.nFuncType)
                            {
                                // Handle specific function here
                                case (int)CommandFunc.SoundOn: // Unmute all

                                    CortexGlobals.fSoundVolume = CortexGlobals.fPrevSoundVolume;
                                    CortexGlobals.audio.GetCategory("Default").SetVolume(CortexGlobals.fSoundVolume);
                                    break;

                                case (int)CommandFunc.SoundOff: // Mute all

                                    CortexGlobals.fPrevSoundVolume = CortexGlobals.fSoundVolume;
                                    CortexGlobals.fSoundVolume = 0.0f;
                                    CortexGlobals.audio.GetCategory("Default").SetVolume(CortexGlobals.fSoundVolume);
                                    break;

                                case (int)CommandFunc.MusicOn: // Resume music

                                    CortexGlobals.fMusicVolume = CortexGlobals.fPrevMusicVolume;
                                    MediaPlayer.Volume = CortexGlobals.fMusicVolume;
                                    MediaPlayer.Resume();
                                    break;

                                case (int)CommandFunc.MusicOff: // Pause music

                                    CortexGlobals.fPrevMusicVolume = CortexGlobals.fMusicVolume;
                                    CortexGlobals.fMusicVolume = 0.0f;
                                    MediaPlayer.Volume = CortexGlobals.fMusicVolume;
                                    MediaPlayer.Pause();
                                    break;

                                case (int)CommandFunc.IncreaseSound:

                                    CortexGlobals.fSoundVolume += msgCurr.fParamA;
                                    // The volume is clamped before it is applied. Example: 0.9
                                    // plus a step of 0.25 gives 1.15, which is stored as 1.0.
                                    if (CortexGlobals.fSoundVolume > 1.0f) { CortexGlobals.fSoundVolume = 1.0f; }
                                    CortexGlobals.audio.GetCategory("Default").SetVolume(CortexGlobals.fSoundVolume);
                                    break;

                                case (int)CommandFunc.DecreaseSound:

                                    CortexGlobals.fSoundVolume -= msgCurr.fParamA;
                                    if (CortexGlobals.fSoundVolume < 0.0f) { CortexGlobals.fSoundVolume = 0.0f; }
                                    CortexGlobals.audio.GetCategory("Default").SetVolume(CortexGlobals.fSoundVolume);
                                    break;

                                case (int)CommandFunc.IncreaseMusic:

                                    CortexGlobals.fMusicVolume += msgCurr.fParamA;
                                    if (CortexGlobals.fMusicVolume > 1.0f) { CortexGlobals.fMusicVolume = 1.0f; }
                                    MediaPlayer.Volume = CortexGlobals.fMusicVolume;
                                    break;

                                case (int)CommandFunc.DecreaseMusic:

                                    CortexGlobals.fMusicVolume -= msgCurr.fParamA;
                                    if (CortexGlobals.fMusicVolume < 0.0f) { CortexGlobals.fMusicVolume = 0.0f; }
                                    MediaPlayer.Volume = CortexGlobals.fMusicVolume;
                                    break;

                                case (int)CommandFunc.PlayMusic:

                                    // This plays the soundtrack of the last audio zone that was
                                    // loaded. It is assigned in CortexPlayArea.Load.
                                    MediaPlayer.Play(CortexGlobals.currSoundtrack);
                                    break;

                                case (int)CommandFunc.PauseMusic:

                                    MediaPlayer.Pause();
                                    break;

                                case (int)CommandFunc.ResumeMusic:

                                    MediaPlayer.Resume();
                                    break;

                                case (int)CommandFunc.StopMusic:

                                    MediaPlayer.Stop();
                                    break;

                            }   // End audio function switch
                            break;

                        default:
                            break;
                    }   // End audio engine message switch
                }       // End audio message processing

                // Order and take out the mail
                CortexPostOffice.EmptyMailbox(nAudioMailbox);

                // Continue playing game
                ((CortexPlayArea)CortexGlobals.PlayAreas[CortexGlobals.nPlayIndex]).Update(gameTime);

                // Run audio engine
                CortexGlobals.audio.Update();

                // Do this once after game load
                if (!bGraphicsSet)
                {
                    SetGraphicsMode();
                    bGraphicsSet = true;
                }

                base.Update(gameTime);

            }   // End game active
        }

        private int GetPlayAreaIndex(string sAreaName)
        {
            for (int g = 0; g < CortexGlobals.PlayAreas.Count; g++)
            {
                // The comparison ignores case. When two areas share an ID, the first one in the
                // list wins.
                if (string.Compare(sAreaName, ((CortexPlayArea)CortexGlobals.PlayAreas[g]).sID, true) == 0)
                {
                    return g;
                }
            }
            return -1;
        }

        /// <summary>
        /// Unloads unused areas for memory management
        /// for new play area. NOTE: Do not run this when
        /// changing between game status commands.
        /// </summary>
        /// <param name="nNewArea"></param>
        private void UnloadUnusedAreas(int nNewArea)
        {
            // Every loaded area except nNewArea is unloaded.
            for (int p = 0; p < CortexGlobals.PlayAreas.Count; p++)
            {
                if (p == nNewArea) { continue; }
                if (((CortexPlayArea)CortexGlobals.PlayAreas[p]).bAreaLoaded)
                {
                    ((CortexPlayArea)CortexGlobals.PlayAreas[p]).Unload();
                }
            }
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            //Fixes the monotone screen
            CortexGlobals.graphics.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            CortexGlobals.graphics.GraphicsDevice.BlendState = BlendState.Opaque;
            CortexGlobals.graphics.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;

            // The device states are reset every frame, even while the game is inactive. When
            // inactive, nothing else is drawn.
            if (!IsActive) { return; }

            // Tile rendering space
            if (CortexGlobals.bFullscreen)
            {
                // Enable rendering to our high-resolution render target
                GraphicsDevice.SetRenderTarget(CortexGlobals.gameBuffer);
                GraphicsDevice.Clear(CortexGlobals.ScreenFillColor);

                // Update your rendering to draw as normal
                CortexGlobals.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                ((CortexPlayArea)CortexGlobals.PlayAreas[CortexGlobals.nPlayIndex]).Draw();
                CortexGlobals.spriteBatch.End();

                // Back to rendering on the backbuffer
                GraphicsDevice.SetRenderTarget(null);

                // Clear the backbuffer
                GraphicsDevice.Clear(CortexGlobals.ScreenFillColor);

                // Begin sprite batch for rendering the high-resolution texture
                Texture2D renderTexture = CortexGlobals.gameBuffer;
                Vector2 VecOrigin = new Vector2(0.0f, 0.0f);
                // The same scale is used on both axes, so the aspect ratio is kept. It matches the
                // fScale that the mouse remap uses.
                Vector2 VecSprScale = new Vector2(CortexGlobals.fScaleFactor, CortexGlobals.fScaleFactor);
                CortexGlobals.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                CortexGlobals.spriteBatch.Draw(renderTexture, CortexGlobals.screenLocation, null, Color.White, 0.0f, VecOrigin, VecSprScale, SpriteEffects.None, 1.0f);
                CortexGlobals.spriteBatch.End();
            }
            else
            {
                CortexGlobals.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                GraphicsDevice.Clear(CortexGlobals.ScreenFillColor);
                ((CortexPlayArea)CortexGlobals.PlayAreas[CortexGlobals.nPlayIndex]).Draw();
                CortexGlobals.spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

    }   // End CortexEngine

    /// <summary>
    /// Container for each sprite and property. Play areas
    /// will support a collection of containers.
    /// </summary>
    public class PlayAreaContainer
    {
        public string sID;
        public List<CortexSprite> Sprites = new List<CortexSprite>();
        public List<CortexFont> Fonts = new List<CortexFont>();
        public List<CortexSound> Sounds = new List<CortexSound>();
        public List<CortexModel> Models = new List<CortexModel>();
        public void AddSprite(CortexSprite newSprite) { Sprites.Add(newSprite); }
        public void AddFont(CortexFont newFont) { Fonts.Add(newFont); }

        public void Load(ref ContentManager Content)
        {
            // Load sprites
            for (int cSpr = 0; cSpr < Sprites.Count; cSpr++)
            {
                Sprites[cSpr].Load(ref Content);
            }

            // Load fonts
            for (int cFnt = 0; cFnt < Fonts.Count; cFnt++)
            {
                Fonts[cFnt].Load(ref Content);
            }

            // Load models
            for (int cMdl = 0; cMdl < Models.Count; cMdl++)
            {
                Models[cMdl].Load(ref Content);
            }
        }
        public void Update(GameTime gametime)
        {
            // Update the sprites
            for (int cSpr = 0; cSpr < Sprites.Count; cSpr++)
            {
                Sprites[cSpr].Update(gametime);
            }

            // Update the fonts
            for (int cFnt = 0; cFnt < Fonts.Count; cFnt++)
            {
                Fonts[cFnt].Update(gametime);
            }

            // Update the models
            for (int cMdl = 0; cMdl < Models.Count; cMdl++)
            {
                Models[cMdl].Update(gametime);
            }
        }
        /// <summary>
        /// Draw order is models, then sprites, then fonts.
        /// </summary>
        public void Draw()
        {
            // Draw the models
            for (int cMdl = 0; cMdl < Models.Count; cMdl++)
            {
                Models[cMdl].Draw();
            }
            // Draw the sprites
            for (int cSpr = 0; cSpr < Sprites.Count; cSpr++)
            {
                Sprites[cSpr].Draw();
            }
            // Draw the fonts
            for (int cFnt = 0; cFnt < Fonts.Count; cFnt++)
            {
                Fonts[cFnt].Draw();
            }
        }
        public void Unload()
        {
            // Only sprites are told to unload here. The area's ContentManager.Unload, which runs
            // after this, releases the content that was loaded through it.
            for (int cSpr = 0; cSpr < Sprites.Count; cSpr++)
            {
                Sprites[cSpr].Unload();
            }
        }
    }   // End PlayAreaContainer class

    /// <summary>
    /// This defines the CortexPlayArea, aka "Level".
    /// </summary>
    public class CortexPlayArea
    {
        public string sID; // This area's handle name
        public ContentManager Content;
        public List<PlayAreaContainer> Containers = new List<PlayAreaContainer>();
        public bool bAreaLoaded = false;
        public bool bOneTimeUse = false; // An area that isn't reloaded immediately further down, yet

        /// <summary>
        /// Each new play area adds itself to the global list. Its position in that list is the
        /// index that play messages use.
        /// </summary>
        public CortexPlayArea()
        {
            CortexGlobals.PlayAreas.Add(this);
        }
        public PlayAreaContainer AddContainer()
        {
            PlayAreaContainer newContainer = new PlayAreaContainer();
            Containers.Add(newContainer);
            return newContainer;
        }

        public void Load(Game thisGame)
        {
            // Calling this again while the area is loaded does nothing. Each load makes a new
            // ContentManager, which Unload later releases.
            if (bAreaLoaded) { return; }
            Content = new ContentManager(thisGame.Services);
            Content.RootDirectory = "Content";

            // Load every container in the game area
            for (int cPlay = 0; cPlay < Containers.Count; cPlay++)
            {
                Containers[cPlay].Load(ref Content);
            }
            // Load the proper soundtrack for this new play area
            // First, locate the audio zone the id is mapped to:
            // Get the audio zone for this amazing play area.
            AudioZone TargetZone = null;
            bool bFoundZone = false;
            // The area is matched to the first audio zone that lists its ID. The comparison is
            // exact and does not ignore case.
            for (int x = 0; x < CortexGlobals.AudioZones.Count; x++)
            {
                AudioZone tmpZone = CortexGlobals.AudioZones[x];
                for (int y = 0; y < tmpZone.sAreas.Count; y++)
                {
                    if (tmpZone.sAreas[y] == sID)
                    {
                        TargetZone = tmpZone;
                        bFoundZone = true;
                        break;
                    }
                }
                if (bFoundZone) { break; }
            }

            // Now if zone was found, start its soundtrack
            if (bFoundZone)
            {
                // Assuming music is already loaded, change soundtracks
                if (CortexGlobals.currAudioZone != TargetZone)
                {
                    if (CortexGlobals.currAudioZone != null) { MediaPlayer.Stop(); }
                    CortexGlobals.currAudioZone = TargetZone;
                    // The song is loaded through the game's ContentManager, not this area's, so that
                    // unloading an area of the same zone leaves it playing.
                    CortexGlobals.currSoundtrack = thisGame.Content.Load<Song>(TargetZone.sMusic);
                    MediaPlayer.IsRepeating = true;
                    MediaPlayer.Play(CortexGlobals.currSoundtrack);
                }
            }
            else
            {
                // Otherwise, stop the last music
                if (CortexGlobals.currAudioZone != null)
                {
                    MediaPlayer.Stop();
                    CortexGlobals.currAudioZone = null;
                }
            }

            bAreaLoaded = true;

        }   // End Load
        public void Update(GameTime gametime)
        {
            for (int cPlay = 0; cPlay < Containers.Count; cPlay++)
            {
                Containers[cPlay].Update(gametime);
            }
        }
        public void Draw()
        {
            for (int cPlay = 0; cPlay < Containers.Count; cPlay++)
            {
                Containers[cPlay].Draw();
            }
        }
        public void Unload()
        {
            for (int cPlay = 0; cPlay < Containers.Count; cPlay++)
            {
                Containers[cPlay].Unload();
            }
            // Content is created only by Load. Because the engine unloads only areas whose
            // bAreaLoaded is true, it is always set when this runs from there.
            Content.Unload();
            bAreaLoaded = false;
        }

    }   // End play area class
}
