using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Cortex;

using Microsoft.Xna.Framework.Audio;

namespace squishedgrubworm
{
    public class Brains : CortexBrain
    {
        private const int nMyWidth = 155;
        private const int nMyHeight = 120;

        private SoundBank GrubWormDeathSoundBank;
        
        /// <summary>
        /// Keeps the bank of the sound whose sID is "grubwormdeath"; the field stays null if none
        /// matches.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int s = 0; s < data.sounds.Count; s++)
            {
                if (data.sounds[s].sID == "grubwormdeath")
                    GrubWormDeathSoundBank = data.sounds[s].CortexSoundBank;
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Unlike Update, this handler does not check the menu flag, so spawns and removals are
            // handled even while a menu is active.
            if (currMessage.sParamA == "spawn a squished grubworm")
            {
                // Both the instance name and nID come from nParamA, so two worms spawned with the
                // same value share them.
                SpriteInstance newInstance = new SpriteInstance("squishedgrubworm_inst" + currMessage.nParamA, currMessage.fParamA, currMessage.fParamB, 0, 0);
                newInstance.nID = currMessage.nParamA;
                newInstance.bVisible = true;

                // Sort by approximate position on our playing field
                switch (currMessage.nParamA)
                {
                    // Same depth table as the egg brain: 0.85 plus nParamA thousandths for values
                    // 0 to 7, with any other value leaving fSortDepth unchanged.
                    case 7:
                        newInstance.fSortDepth = 0.857f;
                        break;
                    case 6:
                        newInstance.fSortDepth = 0.856f;
                        break;
                    case 5:
                        newInstance.fSortDepth = 0.855f;
                        break;
                    case 4:
                        newInstance.fSortDepth = 0.854f;
                        break;
                    case 3:
                        newInstance.fSortDepth = 0.853f;
                        break;
                    case 2:
                        newInstance.fSortDepth = 0.852f;
                        break;
                    case 1:
                        newInstance.fSortDepth = 0.851f;
                        break;
                    case 0:
                        newInstance.fSortDepth = 0.85f;
                        break;
                }
                newInstance.currState = new AtomataState<SpriteData, SpriteInstance>(State_PrepareToSplat);
                newInstance.bNewState = true;

                // Places the pivot 155 pixels in from the left edge and 120 pixels above the
                // bottom of the frame.
                newInstance.origin.X = nMyWidth;
                newInstance.origin.Y = data.nFrameHeight - nMyHeight;

                // Starts at -1 because State_PrepareToSplat increments it to frame 0 on its first
                // tick.
                newInstance.nFrame = -1;
                newInstance.nAnimDirection = (int)AnimaDirection.forword;
                
                data.instances.Add(newInstance);

                //Create a new data structure and attach it to each instance of this object that has none
                for (int i = 0; i < data.instances.Count; i++)
                {
                    // Worms already splatting keep theirs, so their counters run on.
                    if (data.instances[i].extra != null) { continue; }
                    SquishedGrubWormData vData = new SquishedGrubWormData();
                    data.instances[i].extra = vData;
                }

            }

            if (currMessage.sParamA == "I am dead")
            {
                // Removal is by the nID sent from State_FadeSquishOff.
                data.RemoveInstance(currMessage.nParamA);
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
                return;

            instance.currState(ref data, ref instance);
        }

        /// <summary>
        /// Resets the tick counter so the frame timing in State_Splatting counts from zero.
        /// </summary>
        public void State_PrepareToSplat(ref SpriteData data, ref SpriteInstance instance)
        {
            ((SquishedGrubWormData)instance.extra).nPausing = 0;

                instance.nFrame++;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Splatting);
                instance.bNewState = true;
        }

        /// <summary>
        /// nPausing counts the ticks spent in this state, and the frame advances whenever the count
        /// is a multiple of 3, so frame 19 is reached at count 57 and the hold begins at count 58.
        /// The death sound is requested on every tick while nFrame is 0, which covers counts 1 to
        /// 3.
        /// </summary>
        public void State_Splatting(ref SpriteData data, ref SpriteInstance instance)
        {
            // Moving upwards slowly
            instance.position.Y -= 2;

            ((SquishedGrubWormData)instance.extra).nPausing++;

            if (instance.nFrame == 0)
            {
                ((SquishedGrubWormData)instance.extra).PlayGrubWormDeathSound(ref GrubWormDeathSoundBank);
            }

            // Returning at once means a tick that advances the frame skips the end check below.
            if ( ((SquishedGrubWormData)instance.extra).nPausing % 3 == 0)
            {
                instance.nFrame++;
                return;
            }

            // This check runs only on ticks where the frame did not advance, so it catches the
            // last frame, 19, before a further step could pass the 20-frame sheet.
            if (instance.nFrame >= 19)
            {
                // After clamping, nPausing is reused as a 30-tick hold countdown for
                // State_Waiting.
                instance.nFrame = 19;

                ((SquishedGrubWormData)instance.extra).nPausing = 30;

                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_Waiting);
                instance.bNewState = true;

            }

        }

        /// <summary>
        /// Counts the hold down, then switches on the fade at 60 frames per second; after that this
        /// brain only waits for fFadeState to return to None.
        /// </summary>
        public void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            ((SquishedGrubWormData)instance.extra).nPausing--;
            if (((SquishedGrubWormData)instance.extra).nPausing <= 0)
            {
                //Fade Away
                instance.nFramesPerSec = 60;
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = new AtomataState<SpriteData, SpriteInstance>(State_FadeSquishOff);
                instance.bNewState = true;


            }
        }

        public void State_FadeSquishOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("squishedgrubworm", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID, 0, 0, 0);
            }
        }
    }
}
