using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Cortex
{
    public class FontInstance
    {
        public string sID;
        public bool bVisible = true;
        public Vector2 position = Vector2.Zero;
        /// <summary>
        /// 1 left, 2 center, 3 right, as horzAlign.
        /// </summary>
        public int nHAlign = (int)horzAlign.left;
        /// <summary>
        /// 1 top, 2 center, 3 bottom, as vertAlign.
        /// </summary>
        public int nVAlign = (int)vertAlign.top;
        /// <summary>
        /// The box the text is aligned in; 0 aligns against the position itself.
        /// </summary>
        public int nMaxWidth = 0;
        public int nMaxHeight = 0;
        public string sText = "";
        public float fRadians = 0.0f;
        public float fSortDepth = 0.0f;
        public Color color = Color.White;

        public void SetColor(byte r, byte g, byte b)
        {
            color = new Color(r, g, b);
        }

        /// <summary>
        /// The point of the text that is drawn at position: its left, middle or right and its
        /// top, middle or bottom, moved to the matching side of the box where one is given.
        /// </summary>
        public Vector2 AlignOrigin(Vector2 textSize)
        {
            return new Vector2((nHAlign - 1) * 0.5f * (textSize.X - nMaxWidth),
                               (nVAlign - 1) * 0.5f * (textSize.Y - nMaxHeight));
        }
    }

    public class FontData
    {
        public string sID;
        public bool bAI = false;
        public int nFramesPerSec = 0;
        public float fTimePerFrame;
        public GameTime gameTime;
        public List<FontInstance> instances = new List<FontInstance>();
    }

    /// <summary>
    /// Text drawn with the SpriteFont named by the font's ID.
    /// </summary>
    public class CortexFont
    {
        public SpriteFont font = null;
        public FontData data = new FontData();

        private Type FontBrain;
        private object oBrain;
        MethodInfo ThinkMethInfo;
        object[] Params;

        public void AddInstance(FontInstance instance) { data.instances.Add(instance); }

        /// <summary>
        /// Clamps the rate and implants the brain as CortexModel does.
        /// </summary>
        public void Initialize()
        {
            if (data.nFramesPerSec == 0)
                data.nFramesPerSec = 1;

            data.fTimePerFrame = 1 / (float)data.nFramesPerSec;

            if (data.bAI == true)
            {
                Assembly assembly = Assembly.LoadFrom("Neuron.dll");
                FontBrain = assembly.GetType(data.sID + ".Brains", true);
                oBrain = Activator.CreateInstance(FontBrain);
                ThinkMethInfo = FontBrain.GetMethod("Think", new Type[] { typeof(FontData).MakeByRefType() });
                Params = new object[] { data };
            }
        }

        public void Load(ref ContentManager Content)
        {
            font = Content.Load<SpriteFont>(data.sID);
        }

        public void Update(GameTime gameTime)
        {
            data.gameTime = gameTime;

            if (data.bAI)
            {
                ThinkMethInfo.Invoke(oBrain, Params);
            }
        }

        public void Draw()
        {
            for (int i = 0; i < data.instances.Count; i++)
            {
                FontInstance inst = data.instances[i];
                if (!inst.bVisible || string.IsNullOrEmpty(inst.sText)) { continue; }

                Vector2 origin = inst.AlignOrigin(font.MeasureString(inst.sText));
                CortexGlobals.spriteBatch.DrawString(font, inst.sText, inst.position, inst.color,
                    inst.fRadians, origin, 1.0f, SpriteEffects.None, inst.fSortDepth);
            }
        }
    }

    /// <summary>
    /// A video named in the game file.
    /// </summary>
    public class CortexVideo
    {
        public string sID;
    }
}
