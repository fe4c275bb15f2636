/*
 * Mirrors the pusher sprites: when instance 7 updates, every shadow instance takes the Y the
 * pusher brain stored in GameGuts.fPusherY at the same index.
 */
using Cortex;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Megaloptura;

namespace pusher_shadow
{
	public class Brains : CortexBrain
	{
		public override void Initialize(ref SpriteData data)
		{
			//nothing
		}

		public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
		{
			//nothing
		}

		public override void Update(ref SpriteData data, ref SpriteInstance instance)
		{
			if (data.instances[7] == instance)
			{
				for (int i = 0; i < data.instances.Count; i++)
				{
					data.instances[i].position.Y = GameGuts.fPusherY[i];
				}
			}
		}
	}
}
