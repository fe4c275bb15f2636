/*
 * Sprites are drawn from one or more sheets of frames. Each sprite keeps template instances, and
 * each Load copies them into fresh live instances, starting each copy's named sequence and giving
 * the sprite a new brain. Update first moves every live instance's sequence on by the elapsed
 * time, then passes the shared SpriteData by ref to the brain's Think. Draw turns each instance's
 * frame number into a sheet and a cell on that sheet. The calls run in this order: add textures,
 * sequences and instances, then Initialize, then Load, then Update and Draw each frame, then
 * Unload; with bAI set, Update needs Load first, since only Load assigns Think.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Cortex
{
    public class CortexSound
    {
        /// <summary>
        /// Load builds both bank paths from this name, as Content\Audio\&lt;sID&gt;.xwb and
        /// Content\Audio\&lt;sID&gt;.xsb.
        /// </summary>
        public string sID;
        /// <summary>
        /// -1 means the end of the animation.
        /// </summary>
        public int nFrame = -1;
        /// <summary>
        /// Load creates both banks; Unload disposes them and sets them back to null.
        /// </summary>
        public WaveBank CortexWaveBank;
        public SoundBank CortexSoundBank;
    }

    /// <summary>
    /// A run of frames. nAnimDirection: 1 forward, 2 reverse. nAnimationStyle follows AnimaStyles:
    /// 0 group, 1 repeat, 2 pingpong, 3 playonce, 4 timed_repeat, 5 timed_pingpong.
    /// nDelay is the pause, in milliseconds, at the end of each run of the timed styles.
    /// </summary>
    public class SpriteSequence
    {
        public string sID;
        /// <summary>
        /// Both bounds are inclusive; a reverse run goes from nEndFrame down to nStartFrame.
        /// </summary>
        public int nStartFrame;
        public int nEndFrame;
        public int nAnimDirection = (int)AnimaDirection.forword;
        public int nAnimationStyle = (int)AnimaStyles.group;
        /// <summary>
        /// NextFrame turns this into seconds, so 500 gives a 0.5 s pause.
        /// </summary>
        public int nDelay = 0;
        /// <summary>
        /// Animate treats any value below 1 as 1.
        /// </summary>
        public int nFramesPerSec = 1;
    }

    /// <summary>
    /// Rows and columns of copies of one instance.
    /// </summary>
    public class InstanceArray
    {
        /// <summary>
        /// In the shown code, only the copy constructor touches InstArray, and it sets it to null
        /// on each copy.
        /// </summary>
        public int nXCount = 1;
        public int nYCount = 1;
        public int nDeltaX = 0;
        public int nDeltaY = 0;
    }

    /// <summary>
    /// One placed copy of a sprite, with its own position, frame, tint and sequence state; brains
    /// reach every copy through SpriteData.instances.
    /// </summary>
    public class SpriteInstance
    {
        public string sInstID = "";
        /// <summary>
        /// Set by AddInstance or CreateInstance; RemoveInstance looks an instance up by this
        /// number.
        /// </summary>
        public int nID = 0;
        public int nMailbox = -1;
        public bool bVisible = true;

        public Vector2 position = Vector2.Zero;
        public Vector2 origin = Vector2.Zero;
        public Vector2 scale = Vector2.One;
        public float fRadians = 0.0f;
        public float fSortDepth = 0.0f;

        public int nValue;
        public int nHealth;
        public string sSequence;
        public InstanceArray InstArray = null;

        /// <summary>
        /// A frame index across all of the sheets together; Draw treats a negative value as 0.
        /// </summary>
        public int nFrame = 0;
        public int nAnimDirection = (int)AnimaDirection.forword;
        /// <summary>
        /// AddInstance, CreateInstance and Initialize overwrite this default with the sprite's own
        /// rate.
        /// </summary>
        public int nFramesPerSec = 60;
        public float fTotalElapsedTime = 0;

        public int nRedTint = 255;
        public int nGreenTint = 255;
        public int nBlueTint = 255;
        public int nAlphaTint = 255;
        /// <summary>
        /// Draw uses only this Color; SetAlphaTint keeps it in step with the four int channels, but
        /// setting those ints directly leaves it unchanged.
        /// </summary>
        public Color tint = Color.White;
        public int nTintStep = 6;
        public float fFadeState = (float)FadeState.None;
        public float fFadeBlackState = (float)FadeBlackState.None;

        // Where the instance is in its start sequence
        public SpriteSequence sequence = null;
        /// <summary>
        /// Time collected toward the next frame step, carried over between calls.
        /// </summary>
        public float fSeqElapsedTime = 0;
        /// <summary>
        /// Seconds of pause left after a timed run; while it is above zero, Animate spends each
        /// call on the pause alone.
        /// </summary>
        public float fSeqDelayLeft = 0;
        /// <summary>
        /// Only the playonce style sets this, and only StartSequence clears it.
        /// </summary>
        public bool bSeqDone = false;

        public object extra;
        public AtomataState<SpriteData, SpriteInstance> currState;
        public bool bNewState;

        public SpriteInstance()
        {
        }

        public SpriteInstance(string sInstID, float fX, float fY, float fOriginX, float fOriginY)
        {
            this.sInstID = sInstID;
            position = new Vector2(fX, fY);
            origin = new Vector2(fOriginX, fOriginY);
        }

        /// <summary>
        /// A copy of template, moved by (nPosX, nPosY), as one of an instance array.
        /// </summary>
        public SpriteInstance(SpriteInstance template, int nPosX, int nPosY, int nCount)
        {
            // Copies every public field. Reference fields are copied as references, so the copy
            // shares the template's sequence, extra and currState objects.
            foreach (FieldInfo field in typeof(SpriteInstance).GetFields())
            {
                field.SetValue(this, field.GetValue(template));
            }
            // The copy is one cell of an array and is not itself an array.
            InstArray = null;
            nID = nCount;
            // Load passes 0, 0, so each copy starts exactly where its template stands.
            position = template.position + new Vector2(nPosX, nPosY);
        }

        /// <summary>
        /// Works as ModelInstance's, at this instance's own rate.
        /// </summary>
        public bool TimeToUpdate(float fElapsedSeconds)
        {
            // At 60 per second a frame lasts 1/60 s. The call returns true once the collected time
            // passes that mark and keeps the remainder, so it gives at most one true per call even
            // after a long gap.
            float fTimePerFrame = 1 / (float)Math.Max(nFramesPerSec, 1);
            fTotalElapsedTime += fElapsedSeconds;
            if (fTotalElapsedTime > fTimePerFrame)
            {
                fTotalElapsedTime -= fTimePerFrame;
                return true;
            }
            return false;
        }

        public void SetAlphaTint(byte r, byte g, byte b, byte a)
        {
            nRedTint = r;
            nGreenTint = g;
            nBlueTint = b;
            nAlphaTint = a;
            tint = new Color(r, g, b, a);
        }

        public void Scale(float fX, float fY)
        {
            scale = new Vector2(fX, fY);
        }

        /// <summary>
        /// Sets the angle, in degrees.
        /// </summary>
        public void Rotate(float fAngle)
        {
            // For example, 90 becomes about 1.5708 radians.
            fRadians = MathHelper.ToRadians(fAngle);
        }

        /// <summary>
        /// Starts the sequence over from its first frame.
        /// </summary>
        public void StartSequence(SpriteSequence newSequence)
        {
            sequence = newSequence;
            nAnimDirection = sequence.nAnimDirection;
            // A reverse sequence starts on its last frame, a forward one on its first.
            nFrame = (nAnimDirection == (int)AnimaDirection.reverse) ? sequence.nEndFrame : sequence.nStartFrame;
            fSeqElapsedTime = 0;
            fSeqDelayLeft = 0;
            bSeqDone = false;
        }

        /// <summary>
        /// Moves the start sequence on by the time that has passed.
        /// </summary>
        public void Animate(float fElapsedSeconds)
        {
            // A group only names its frames; the brain moves through them.
            if (sequence == null || bSeqDone || sequence.nAnimationStyle == (int)AnimaStyles.group) { return; }

            // Time left over after the pause runs out is not carried forward. With a 0.5 s pause
            // and 0.3 s calls, the second call leaves -0.1 and returns, so frames move again only
            // on the third call.
            if (fSeqDelayLeft > 0)
            {
                fSeqDelayLeft -= fElapsedSeconds;
                return;
            }

            fSeqElapsedTime += fElapsedSeconds;
            float fTimePerFrame = 1 / (float)Math.Max(sequence.nFramesPerSec, 1);
            // A large time step can advance several frames in one call. The loop stops early when
            // a playonce run ends or a timed style begins its pause.
            while (fSeqElapsedTime >= fTimePerFrame && !bSeqDone && fSeqDelayLeft <= 0)
            {
                fSeqElapsedTime -= fTimePerFrame;
                NextFrame();
            }
        }

        private void NextFrame()
        {
            int nStep = (nAnimDirection == (int)AnimaDirection.reverse) ? -1 : 1;
            // nLast is the final frame of the run in the current direction.
            int nLast = (nAnimDirection == (int)AnimaDirection.reverse) ? sequence.nStartFrame : sequence.nEndFrame;
            // Going forward from 2 to 5, the frames step 2, 3, 4, 5, and the call that finds frame
            // 5 handles the end of the run.
            if (nFrame != nLast)
            {
                nFrame += nStep;
                return;
            }

            // At the end of a run
            switch (sequence.nAnimationStyle)
            {
                case (int)AnimaStyles.playonce:
                    bSeqDone = true;
                    break;

                case (int)AnimaStyles.repeat:
                case (int)AnimaStyles.timed_repeat:
                    // The run jumps back to its first frame in the current direction.
                    nFrame = (nAnimDirection == (int)AnimaDirection.reverse) ? sequence.nEndFrame : sequence.nStartFrame;
                    break;

                case (int)AnimaStyles.pingpong:
                case (int)AnimaStyles.timed_pingpong:
                    // The direction flips and the frame steps back one, so the end frame is not
                    // shown twice: at frame 5 going forward it becomes frame 4 going reverse. A
                    // one-frame sequence stays where it is.
                    nAnimDirection = (nAnimDirection == (int)AnimaDirection.reverse) ? (int)AnimaDirection.forword : (int)AnimaDirection.reverse;
                    if (sequence.nStartFrame != sequence.nEndFrame) { nFrame -= nStep; }
                    break;
            }

            // Timed styles pause after every run, and the reset throws away any time left over
            // from the run.
            if (sequence.nAnimationStyle == (int)AnimaStyles.timed_repeat || sequence.nAnimationStyle == (int)AnimaStyles.timed_pingpong)
            {
                fSeqDelayLeft = sequence.nDelay / 1000.0f;
                fSeqElapsedTime = 0;
            }
        }
    }

    /// <summary>
    /// Shared with the brain by ref each Update, so what the brain changes here is what Draw uses.
    /// </summary>
    public class SpriteData
    {
        public string sID;
        public bool bAI = false;
        public int nMailbox = -1;

        public int nFrames;
        public int nFramesWide;
        public int nFramesHigh;
        public int nFrameWidth;
        public int nFrameHeight;
        public int nFramesPerSec = 0;
        /// <summary>
        /// Set by Initialize to 1 / nFramesPerSec.
        /// </summary>
        public float fTimePerFrame;

        public GameTime gameTime;
        public List<SpriteInstance> instances = new List<SpriteInstance>();
        public List<CortexSound> sounds = new List<CortexSound>();

        /// <summary>
        /// Load resets this to the template count, so instances made later are numbered after the
        /// templates.
        /// </summary>
        public int nNextInstanceID = 0;

        /// <summary>
        /// Makes an instance at (fX, fY), gives it the next free nID and adds it.
        /// </summary>
        public SpriteInstance CreateInstance(string sInstID, float fX, float fY, float fOriginX, float fOriginY)
        {
            SpriteInstance newInst = new SpriteInstance(sInstID, fX, fY, fOriginX, fOriginY);
            // The post-increment hands out the current value, then moves on to the next.
            newInst.nID = nNextInstanceID++;
            newInst.nFramesPerSec = nFramesPerSec;
            instances.Add(newInst);
            return newInst;
        }

        public void RemoveInstance(int nID)
        {
            // Removes only the first instance with that nID; if none matches, nothing happens.
            int nIndex = instances.FindIndex(inst => inst.nID == nID);
            if (nIndex != -1) { instances.RemoveAt(nIndex); }
        }

        public void RemoveInstanceAt(int nIndex)
        {
            // Works by list position, not by nID.
            instances.RemoveAt(nIndex);
        }
    }

    public class CortexSprite
    {
        /// <summary>
        /// Passing by ref lets a brain replace the whole data object; the data field then holds
        /// whatever Think left in it.
        /// </summary>
        delegate void BrainThink(ref SpriteData data);

        public SpriteData data = new SpriteData();

        // The assets, each a sheet of nFramesWide x nFramesHigh frames after its offsets
        private List<string> sAssets = new List<string>();
        /// <summary>
        /// This list runs in parallel with sAssets and Textures: entry i of each belongs to the
        /// same sheet.
        /// </summary>
        private List<Point> AssetOffsets = new List<Point>();
        private List<Texture2D> Textures = new List<Texture2D>();

        /// <summary>
        /// Load matches these by sID against each instance's sSequence, with case-sensitive
        /// equality.
        /// </summary>
        private List<SpriteSequence> Sequences = new List<SpriteSequence>();

        /// <summary>
        /// The instances as the game file gives them; each load starts from these.
        /// </summary>
        private List<SpriteInstance> Templates = new List<SpriteInstance>();

        private Type SpriteBrain;
        private BrainThink Think;

        public CortexSprite()
        {
        }

        /// <summary>
        /// Initialize runs here already, so instances added afterward get their rate from
        /// AddInstance.
        /// </summary>
        public CortexSprite(string sID, string sAsset, int nXOffset, int nYOffset, int nFrames,
            int nFramesWide, int nFramesHigh, int nFrameWidth, int nFrameHeight, int nFramesPerSec, bool bAI)
        {
            data.sID = sID;
            data.nFrames = nFrames;
            data.nFramesWide = nFramesWide;
            data.nFramesHigh = nFramesHigh;
            data.nFrameWidth = nFrameWidth;
            data.nFrameHeight = nFrameHeight;
            data.nFramesPerSec = nFramesPerSec;
            data.bAI = bAI;
            AddTexture(sAsset, nXOffset, nYOffset);
            Initialize();
        }

        public void AddSound(CortexSound sound) { data.sounds.Add(sound); }
        public void AddSequence(SpriteSequence sequence) { Sequences.Add(sequence); }

        public void AddTexture(string sAsset, int nXOffset, int nYOffset)
        {
            sAssets.Add(sAsset);
            AssetOffsets.Add(new Point(nXOffset, nYOffset));
        }

        /// <summary>
        /// Instances are numbered 0, 1, ... in the order they are added.
        /// </summary>
        public void AddInstance(SpriteInstance instance)
        {
            // The nID is the template's position in Templates, and each Load's copies keep that
            // same nID.
            instance.nID = Templates.Count;
            instance.nFramesPerSec = data.nFramesPerSec;
            Templates.Add(instance);
            data.instances.Add(instance);
            // This keeps CreateInstance numbering clear of the template IDs.
            data.nNextInstanceID = Templates.Count;
        }

        public SpriteInstance AddInstance(string sInstID, int nX, int nY, float fOriginX, float fOriginY, int nFrame)
        {
            SpriteInstance newInst = new SpriteInstance(sInstID, nX, nY, fOriginX, fOriginY);
            newInst.nFrame = nFrame;
            AddInstance(newInst);
            return newInst;
        }

        /// <summary>
        /// Run once the sprite is parsed: clamps the rate as CortexModel does and finds the brain.
        /// </summary>
        public void Initialize()
        {
            // A rate of 0 becomes 1, which keeps the division below finite.
            if (data.nFramesPerSec == 0)
                data.nFramesPerSec = 1;

            data.fTimePerFrame = 1 / (float)data.nFramesPerSec;
            for (int i = 0; i < Templates.Count; i++)
            {
                // Instances added before Initialize get the clamped rate here.
                Templates[i].nFramesPerSec = data.nFramesPerSec;
            }

            if (data.bAI == true)
            {
                Assembly assembly = Assembly.LoadFrom("Neuron.dll");
                // With false passed, a missing type leaves SpriteBrain null instead of throwing,
                // and ImplantBrain then falls back to the engine's brains.
                SpriteBrain = assembly.GetType(data.sID + ".Brains", false);
            }
        }

        /// <summary>
        /// A new brain for each visit; the built-in logo and sprites with no brain of their own
        /// in Neuron.dll think through the engine's brains.
        /// </summary>
        private void ImplantBrain()
        {
            if (SpriteBrain != null)
            {
                // A new brain object is made on every Load, so any state the brain kept from an
                // earlier visit is lost.
                object oBrain = Activator.CreateInstance(SpriteBrain);
                MethodInfo ThinkMethInfo = SpriteBrain.GetMethod("Think", new Type[] { typeof(SpriteData).MakeByRefType() });
                Think = (BrainThink)Delegate.CreateDelegate(typeof(BrainThink), oBrain, ThinkMethInfo);
            }
            else if (data.sID == "Logo")
            {
                Think = LogoBrain.Think;
            }
            else
            {
                Think = SpookBrain.Think;
            }
        }

        /// <summary>
        /// Loads the textures and sound banks, and starts the sprite as on its first visit.
        /// </summary>
        public void Load(ref ContentManager Content)
        {
            // Clearing first keeps a second Load from adding the sheets twice.
            Textures.Clear();
            for (int i = 0; i < sAssets.Count; i++)
            {
                Textures.Add(Content.Load<Texture2D>(sAssets[i]));
            }

            for (int i = 0; i < data.sounds.Count; i++)
            {
                // Each Load makes new banks, and Unload disposes them.
                data.sounds[i].CortexWaveBank = new WaveBank(CortexGlobals.audio, @"Content\Audio\" + data.sounds[i].sID + ".xwb");
                data.sounds[i].CortexSoundBank = new SoundBank(CortexGlobals.audio, @"Content\Audio\" + data.sounds[i].sID + ".xsb");
            }

            // Live instances from the last visit, including any made by CreateInstance, are
            // dropped.
            data.instances.Clear();
            for (int i = 0; i < Templates.Count; i++)
            {
                // The zero offset keeps the template's position, and passing its nID keeps the
                // template's number.
                SpriteInstance inst = new SpriteInstance(Templates[i], 0, 0, Templates[i].nID);
                SpriteSequence startSeq = Sequences.Find(seq => seq.sID == inst.sSequence);
                // If no sequence matches the name, the copy has no sequence, and Animate leaves it
                // alone.
                if (startSeq != null) { inst.StartSequence(startSeq); }
                data.instances.Add(inst);
            }
            data.nNextInstanceID = Templates.Count;

            if (data.bAI) { ImplantBrain(); }
        }

        public void Update(GameTime gameTime)
        {
            data.gameTime = gameTime;

            for (int i = 0; i < data.instances.Count; i++)
            {
                // Frames advance before Think, so the brain sees this frame's animation state.
                data.instances[i].Animate((float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            if (data.bAI)
            {
                Think(ref data);
            }
        }

        /// <summary>
        /// Draws each visible instance's frame; frames run across the sheets in asset order.
        /// </summary>
        public void Draw()
        {
            if (Textures.Count == 0) { return; }
            // With 4 frames across and 2 down, each sheet holds 8 frames.
            int nPerSheet = Math.Max(data.nFramesWide * data.nFramesHigh, 1);

            for (int i = 0; i < data.instances.Count; i++)
            {
                SpriteInstance inst = data.instances[i];
                if (!inst.bVisible) { continue; }

                int nFrame = Math.Max(inst.nFrame, 0);
                // With 8 frames per sheet, frame 11 falls on sheet 1, cell 3, which is column 3,
                // row 0. A frame past the last sheet is drawn from the last sheet, with its cell
                // still taken modulo 8.
                int nSheet = Math.Min(nFrame / nPerSheet, Textures.Count - 1);
                int nCell = nFrame % nPerSheet;
                // The cell's pixel rectangle is placed after that sheet's own offset.
                Rectangle source = new Rectangle(
                    AssetOffsets[nSheet].X + (nCell % Math.Max(data.nFramesWide, 1)) * data.nFrameWidth,
                    AssetOffsets[nSheet].Y + (nCell / Math.Max(data.nFramesWide, 1)) * data.nFrameHeight,
                    data.nFrameWidth, data.nFrameHeight);

                // The origin is in source pixels, and SpriteBatch rotates and scales the frame
                // about it.
                CortexGlobals.spriteBatch.Draw(Textures[nSheet], inst.position, source, inst.tint,
                    inst.fRadians, inst.origin, inst.scale, SpriteEffects.None, inst.fSortDepth);
            }
        }

        /// <summary>
        /// Frees the sound banks; the area's ContentManager frees the textures.
        /// </summary>
        public void Unload()
        {
            // The null checks let Unload run safely on banks that were never loaded or were
            // already freed.
            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].CortexSoundBank != null) { data.sounds[i].CortexSoundBank.Dispose(); }
                if (data.sounds[i].CortexWaveBank != null) { data.sounds[i].CortexWaveBank.Dispose(); }
                data.sounds[i].CortexSoundBank = null;
                data.sounds[i].CortexWaveBank = null;
            }
            Textures.Clear();
        }
    }
}
