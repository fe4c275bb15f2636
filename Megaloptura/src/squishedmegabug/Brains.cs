using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Cortex;

namespace squishedmegabug
{
    public class Brains : CortexBrain
    {
        private const int nMyWidth = 125;
        private const int nMyHeight = 59;

        /// <summary>
        /// Set by Initialize from the sound entry with ID "megabugdies"; it stays null when there
        /// is none.
        /// </summary>
        private SoundBank MegaBugDiesSoundBank;

        public int nSpawnColumn;

        public override void Initialize(ref SpriteData data)
        {
            // Find my Sounds
            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "megabugdies")
                {
                    this.MegaBugDiesSoundBank = data.sounds[i].CortexSoundBank;
                }
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (currMessage.sParamA == "spawn a squished megabug")
            {
                // nParamA is appended to the instance name, becomes nID and picks the sort depth,
                // while the column arrives separately in nParamB.
                SpriteInstance NewSquishedMegaBug = data.CreateInstance("squishedmegabug_inst" + currMessage.nParamA, currMessage.fParamA,
                    currMessage.fParamB, 0f, 0f);
                NewSquishedMegaBug.nID = currMessage.nParamA;               
                NewSquishedMegaBug.bVisible = true;

                // Depth is 0.850 plus 0.001 per ID from 0 to 7; other IDs keep the default depth.
                switch (currMessage.nParamA)
                {
                    case 7:
                        NewSquishedMegaBug.fSortDepth = 0.857f;
                        break;
                    case 6:
                        NewSquishedMegaBug.fSortDepth = 0.856f;
                        break;
                    case 5:
                        NewSquishedMegaBug.fSortDepth = 0.855f;
                        break;
                    case 4:
                        NewSquishedMegaBug.fSortDepth = 0.854f;
                        break;
                    case 3:
                        NewSquishedMegaBug.fSortDepth = 0.853f;
                        break;
                    case 2:
                        NewSquishedMegaBug.fSortDepth = 0.852f;
                        break;
                    case 1:
                        NewSquishedMegaBug.fSortDepth = 0.851f;
                        break;
                    case 0:
                        NewSquishedMegaBug.fSortDepth = 0.850f;
                        break;
                }

                NewSquishedMegaBug.currState = State_Splatting;
                NewSquishedMegaBug.bNewState = true;

                NewSquishedMegaBug.origin.X = nMyWidth;
                NewSquishedMegaBug.origin.Y = data.nFrameHeight - nMyHeight;

                SquishedMegaBugData SquishedMegaBug = new SquishedMegaBugData();
                NewSquishedMegaBug.extra = SquishedMegaBug;
                ((SquishedMegaBugData)NewSquishedMegaBug.extra).nSpawnColumn = currMessage.nParamB;

                // Starting at -1 makes the first Splatting tick land on frame 0, which plays the
                // death sound.
                NewSquishedMegaBug.nFrame = -1;
                NewSquishedMegaBug.nAnimDirection = 1;
            }
            if (currMessage.sParamA == "I am dead")
            {
                // Removes the instance by the ID it put in nParamA.
                data.RemoveInstance(currMessage.nParamA);
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
            {
                return;
            }

            instance.currState(ref data, ref instance);
        }

        /// <summary>
        /// Each tick lifts the splat 7 pixels and advances a frame; over the 11 ticks from frame 0
        /// to 10 it rises 77 pixels.
        /// </summary>
        public void State_Splatting(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.position.Y -= 7;

            instance.nFrame++;
            if (instance.nFrame == 0)
            {
                MegaBugDiesSoundBank.PlayCue("MegaBugDies");
            }            
            else if (instance.nFrame == 9)
            {
                // The egg request goes out once, at frame 9, and only when Y is greater than 85,
                // more than 2 bugs of the wave remain unkilled and the player has not lost.
                if ((instance.position.Y > 85) &&
                    (((Megaloptura.GameGuts.nBugsPerWave - Megaloptura.GameGuts.nKilledBugs) > 2) &&
                    (!Megaloptura.GameGuts.bPlayerLost)))
                {
                    CortexPostOffice.SendMail("pigbugegg", "squishedmegabug", (int)MessageType.Command, 0, "spawn", null,
                        instance.nID, ((SquishedMegaBugData)instance.extra).nSpawnColumn, instance.position.X, instance.position.Y);
                }
            }

            if (instance.nFrame > 9)
            {
                // Frame 10 is clamped back to 9, so the last splat frame stays shown during the
                // 30-tick wait.
                instance.nFrame = 9;
                ((SquishedMegaBugData)instance.extra).nPausing = 30;
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        public void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            ((SquishedMegaBugData)instance.extra).nPausing--;
            if (((SquishedMegaBugData)instance.extra).nPausing <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeSquishOff;
                instance.bNewState = true;
            }
        }

        public void State_FadeSquishOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // The mail repeats each tick until the instance is removed.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("squishedmegabug", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null,
                        instance.nID, 0, 0f, 0f);
            }
        }
    }
}
