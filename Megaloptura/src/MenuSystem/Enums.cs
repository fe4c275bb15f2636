/*
 * Enumerates the entries of a settings menu and the two answers of a quit prompt.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace MenuSystem
{
	internal enum MenuSelection
	{
		SoundFX,
		Music,
		FullScrn,
		Quit
	}

	internal enum QuitMenuSelection
	{
		No,
		Yes
	}
}
