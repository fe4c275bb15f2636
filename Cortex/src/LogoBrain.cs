using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Cortex
{
    /// <summary>
    /// Stored as an int in nScenePhase, so this order must match the numbering in the Think
    /// summary: 0 fading on through 4 move on.
    /// </summary>
    enum ScenePhase
    {
        FadingOn,
        PlayingSound,
        FadingOff,
        Done,
        MoveOn
    }

    /// <summary>
    /// Logo is the opening scene.
    /// It fades the logo in, then fades it back out.
    /// Since it's the initial Atomata loaded, it also registers a mailbox
    /// with the post office.
    /// 
    /// This Brain has it's own state, which is simple enough for a one-off.
    /// Logo fade on, sound phase, logo fade off, fade screen to black, move on.
    /// </summary>
    internal static class LogoBrain
    {
        /// <summary>
        /// All state is static, so the logo runs only once per process; a second sprite using this
        /// brain would share the same phase and fade levels.
        /// </summary>
        static int nMailbox = -1;
        static int nScenePhase = (int)(ScenePhase.FadingOn);
        static int nRGBLevel = 255;
        static Cue BiLineCue;
        static bool bInitialized = false;

        /// <summary>
        /// states:   0 - fading on, 1 - play sound, 2 - fading off, 3 - done, 4 - move on
        /// </summary>
        /// <param name="data"></param>
        public static void Think(ref SpriteData data)
        {
            //do first time setup
            if (!bInitialized)
            {
                if (!bInitialized)
                {
                    // Origin is the point the sprite draws and scales around, set once before the
                    // first tint is applied.
                    data.instances[0].origin.X = 275;
                    data.instances[0].origin.Y = 87;

                    // Start fully transparent and black so the first FadingOn step begins from
                    // zero.
                    data.instances[0].nAlphaTint = 0;
                    data.instances[0].nRedTint = 0;
                    data.instances[0].nGreenTint = 0;
                    data.instances[0].nBlueTint = 0;

                    //stuff to do at brain startup
                    //*** register a mailbox first
                    nMailbox = CortexPostOffice.RegisterMailbox(data.sID);

                    bInitialized = true;

                    // The screen starts white and FadeScreenBlack steps it down to black once the
                    // logo is gone.
                    CortexGlobals.ScreenFillColor = Color.White;
                }
            }

            // SpriteInstance is handled here as a working copy; tint changes reach the sprite
            // through SetAlphaTint.
            SpriteInstance inst = data.instances[0];

            switch (nScenePhase)
            {
                case (int)ScenePhase.FadingOn:
                    FadingOn(ref inst);
                    break;
                case (int)ScenePhase.PlayingSound:
                    // No sound is played here; this phase only lasts one frame before fading off
                    // starts.
                    nScenePhase = (int)ScenePhase.FadingOff;
                    break;
                case (int)ScenePhase.FadingOff:
                    FadingOff(ref inst);
                    break;
                case (int)ScenePhase.Done:
                    FadeScreenBlack();
                    break;
                case (int)ScenePhase.MoveOn:
                    //yah!  here we go!
                    CortexPostOffice.SendMail("Cortex", "Logo", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, null, null, 1, 0, 0.0f, 0.0f);

                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// Fading on
        /// </summary>
        static void FadingOn(ref SpriteInstance instance)
        {
            // At 2 per frame, going from 0 to 255 takes 128 frames, and the last step is clamped
            // from 256.
            instance.nAlphaTint += 2;
            if (instance.nAlphaTint >= 255)
            {
                instance.nAlphaTint = 255;
                nScenePhase = (int)(ScenePhase.PlayingSound);
            }

            // Colour follows alpha, so the logo brightens from black as it becomes opaque.
            instance.nRedTint = instance.nGreenTint = instance.nBlueTint = instance.nAlphaTint;
            instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
        }

        /// <summary>
        /// Fading off
        /// </summary>
        static void FadingOff(ref SpriteInstance instance)
        {
            // Also 128 frames: the last step goes from 1 to -1 and is clamped to 0.
            instance.nAlphaTint -= 2;
            if (instance.nAlphaTint <= 0)
            {
                instance.nAlphaTint = 0;
                nScenePhase = (int)(ScenePhase.Done);
            }

            instance.nRedTint = instance.nGreenTint = instance.nBlueTint = instance.nAlphaTint;
            instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
        }

        /// <summary>
        /// Fade screen black
        /// </summary>
        static void FadeScreenBlack()
        {
            // Steps of 4 from 255 reach 0 after 64 frames (-1 is clamped), the same number of
            // frames as half of one logo fade.
            nRGBLevel -= 4;

            if (nRGBLevel <= 0)
            {
                nRGBLevel = 0;
                nScenePhase = (int)(ScenePhase.MoveOn);
            }

            CortexGlobals.ScreenFillColor = new Color(nRGBLevel, nRGBLevel, nRGBLevel);
        }

    }


}
