using Microsoft.Xna.Framework.Audio;
using Cortex;

namespace explodingbullets
{
    public class Brains : CortexBrain
    {
        const int nMyWidth = 23;
        const int nMyHeight = 16;

        SoundBank BulletStrikeSoundBank;

        /// <summary>
        /// The last sound with the ID "bulletstrike" wins; if none matches, the bank stays unset
        /// for both sound calls in State_Exploding.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "bulletstrike")
                {
                    BulletStrikeSoundBank = data.sounds[i].CortexSoundBank;
                }
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            if (currMessage.sParamA == "spawn exploding bullets")
            {
                // fParamA and fParamB give the spawn position.
                SpriteInstance myNewInst = data.CreateInstance("explodingbullets_inst", currMessage.fParamA, currMessage.fParamB, 0, 0);
                myNewInst.nID = currMessage.nParamA;
                myNewInst.bVisible = true;
                myNewInst.fSortDepth = .95f;
                myNewInst.origin.X = nMyWidth;
                myNewInst.origin.Y = data.nFrameHeight;
                // Starts at -1 so the first update lands on frame 0 and plays the strike sound.
                myNewInst.nFrame = -1;
                myNewInst.nAnimDirection = (int)AnimaDirection.forword;
                myNewInst.extra = new ExplosionBulletsData();
                myNewInst.currState = State_Exploding;
                myNewInst.bNewState = true;
            }
            else if (currMessage.sParamA == "I am dead")
            {
                for (int i = 0; i < data.instances.Count; i++)
                {
                    // The ID given at spawn is the only way an instance is found again here.
                    if (currMessage.nParamA == data.instances[i].nID)
                    {
                        data.RemoveInstanceAt(i);
                    }
                }
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            instance.currState(ref data, ref instance);
        }

        private void State_Exploding(ref SpriteData data, ref SpriteInstance instance)
        {
            // Starting from -1, frames 0 to 15 take 16 updates, and a 17th pushes the frame to 16,
            // which is clamped back to 15 and ends the animation.
            instance.nFrame += 1;

            if (instance.nFrame == 0)
            {
                ((ExplosionBulletsData)instance.extra).PlayExplodingBulletsSound(ref BulletStrikeSoundBank);
            }
            else if (instance.nFrame > 15)
            {
                ((ExplosionBulletsData)instance.extra).PlayExplodingBulletsSound(ref BulletStrikeSoundBank);
                instance.nFrame = 15;
                ((ExplosionBulletsData)instance.extra).nExplosionLingerFrames = 15;

                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
        }

        public void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            // This mails again on every update while the fade state is 0, until ProcessMessage
            // removes the instance.
            if (instance.fFadeState == (int)FadeState.None)
            {
                CortexPostOffice.SendMail("explodingbullets", instance.sInstID, (int)MessageType.Command, 0, "I am dead"
                                                            , null, instance.nID, 0, 0, 0);

            }
        }
    }
}
