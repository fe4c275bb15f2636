using Cortex;

namespace squishedbeetle
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Used to set the origin: X = 60 and Y = frame height minus 48.
        /// </summary>
        const int nMyWidth = 60;
        const int nMyHeight = 48;

        Microsoft.Xna.Framework.Audio.SoundBank BeetleScreamingSoundBank;
        Microsoft.Xna.Framework.Audio.SoundBank BeetleSquishSoundBank;

        /// <summary>
        /// Keeps the bank for each matching sID; a bank with no match stays null.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int n = 0; n < data.sounds.Count; n++)
            {
                if (data.sounds[n].sID == "beetlescreaming")
                {
                    this.BeetleScreamingSoundBank = data.sounds[n].CortexSoundBank;
                }
            }

            for (int n = 0; n < data.sounds.Count; n++)
            {
                if (data.sounds[n].sID == "beetlesquish")
                {
                    this.BeetleSquishSoundBank = data.sounds[n].CortexSoundBank;
                }
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (currMessage.sParamA == "spawn a squished beetle")
            {
                SpriteInstance NewSquishedBeetle = new SpriteInstance("squishbeetle_inst" + currMessage.nParamA, currMessage.fParamA, currMessage.fParamB, 0, 0);

                NewSquishedBeetle.nID = currMessage.nParamA;
                NewSquishedBeetle.bVisible = true;

                // Values 0 to 7 map to sort depths 0.850 to 0.857; other values leave the depth
                // unchanged.
                switch (currMessage.nParamA)
                {
                    case 7:
                        NewSquishedBeetle.fSortDepth = 0.857f;
                        break;
                    case 6:
                        NewSquishedBeetle.fSortDepth = 0.856f;
                        break;
                    case 5:
                        NewSquishedBeetle.fSortDepth = 0.855f;
                        break;
                    case 4:
                        NewSquishedBeetle.fSortDepth = 0.854f;
                        break;
                    case 3:
                        NewSquishedBeetle.fSortDepth = 0.853f;
                        break;
                    case 2:
                        NewSquishedBeetle.fSortDepth = 0.852f;
                        break;
                    case 1:
                        NewSquishedBeetle.fSortDepth = 0.851f;
                        break;
                    case 0:
                        NewSquishedBeetle.fSortDepth = 0.850f;
                        break;
                }

                NewSquishedBeetle.currState = State_Splatting;
                NewSquishedBeetle.bNewState = true;
                NewSquishedBeetle.origin.X = nMyWidth;
                NewSquishedBeetle.origin.Y = data.nFrameHeight - nMyHeight;
                // Starting at -1 makes the first State_Splatting tick land on frame 0, which plays
                // the scream.
                NewSquishedBeetle.nFrame = -1;
                NewSquishedBeetle.nAnimDirection = (int)AnimaDirection.forword;

                data.instances.Add(NewSquishedBeetle);

                for (int n = 0; n < data.instances.Count; n++)
                {
                    // Beetles already splatting keep theirs, so their counters run on.
                    if (data.instances[n].extra != null) { continue; }
                    SquishedBeetleData newSquishedBeetle = new SquishedBeetleData();
                    data.instances[n].extra = newSquishedBeetle;
                }

            }
            else if (currMessage.sParamA == "I am dead")
            {
                // nParamA is the nID mailed by State_FadeSquishOff.
                data.RemoveInstance(currMessage.nParamA);
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }

            instance.currState(ref data, ref instance);
        }

        /// <summary>
        /// Advances one frame per tick, with the scream on frame 0. When the frame would pass 5,
        /// the squish plays, the frame stays at 5 and a 30-tick hold starts; from -1 this takes
        /// seven ticks.
        /// </summary>
        public void State_Splatting(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.nFrame++;

            if (instance.nFrame == 0)
            {
                ((SquishedBeetleData)instance.extra).PlayBeetleScreamingSound(ref this.BeetleScreamingSoundBank);
            }

            if (instance.nFrame > 5)
            {
                ((SquishedBeetleData)instance.extra).PlayBeetleSquishSound(ref this.BeetleSquishSoundBank);
                instance.nFrame = 5;
                instance.nHealth = 30;
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        /// <summary>
        /// nHealth serves as the hold counter: going from 30 to 0 takes 30 ticks, and then the fade
        /// is started.
        /// </summary>
        public void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            instance.nHealth--;

            if (instance.nHealth <= 0)
            {
                instance.fFadeState = (int)FadeState.FadeOff;
                instance.currState = State_FadeSquishOff;
                instance.bNewState = true;
            }
        }

        public void State_FadeSquishOff(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("squishedbeetle", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID, 0, 0, 0);
            }
        }
    }
}
