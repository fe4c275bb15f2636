#region Using Statements

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Cortex
{
#if WINDOWS || XBOX || LINUX
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main( string[] args )
        {
            using ( CortexEngine cortexEngine = new CortexEngine() )
            {
                CortexGlobals.sGameFile = "game.mind";

                cortexEngine.Run();
            }
        }
    }
#endif
}
