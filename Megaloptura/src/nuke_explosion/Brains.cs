using Microsoft.Xna.Framework.Audio;
using Cortex;

namespace nuke_explosion
{
    public class Brains : CortexBrain
    {
        const int nMyWidth = 47;
        const int nMyHeight = 16;

        /// <summary>
        /// Comes from the sound whose sID is "boom". If several match, the last one wins, and if
        /// none match it stays null.
        /// </summary>
        SoundBank BoomSoundBank;

        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "boom")
                {
                    BoomSoundBank = data.sounds[i].CortexSoundBank;
                }
            }

            for (int i = 0; i < data.instances.Count; i++)
            {
                // Every preloaded instance gets its own data holder and idles in State_Neutral.
                // Only instances made by "Explode" run the animation.
                data.instances[i].extra = new Nuke_ExplosionData();
                data.instances[i].currState = State_Neutral;
                data.instances[i].bNewState = true;
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Mail arriving while the menu is up is dropped, not queued.
            if (CortexGlobals.bMenuActive) return;

            if (currMessage.sParamA == "Explode")
            {
                // Each blast is a new instance at the mailed position, rotated by nParamA and held
                // 30 updates after its last frame.
                SpriteInstance myNewInst = data.CreateInstance("Boom", currMessage.fParamA, currMessage.fParamB, 0, 0);
                // Each frame step adds .01, so 16 steps raise the depth by .16.
                myNewInst.fSortDepth = .4f;
                myNewInst.extra = new Nuke_ExplosionData();
                ((Nuke_ExplosionData)myNewInst.extra).nExplosionWaitTime = 30;
                myNewInst.Rotate(currMessage.nParamA);
                myNewInst.currState = State_Explosion;
                myNewInst.bNewState = true;
            }
            else if (currMessage.sParamA == "I am dead")
            {
                // Removed by nID, mailed back from State_Waiting.
                data.RemoveInstance(currMessage.nParamA);
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            // Both Initialize and "Explode" set currState, so the delegate is never null here.
            instance.currState(ref data, ref instance);
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_Explosion(ref SpriteData data, ref SpriteInstance instance)
        {
            ((Nuke_ExplosionData)instance.extra).nFramesCount++;

            // Advances one frame every 4 updates and draws each frame slightly deeper.
            if ((((Nuke_ExplosionData)instance.extra).nFramesCount % 4) == 0)
            {
                instance.fSortDepth += .01f;

                instance.nFrame += 1;
            }

            // The boom is played once, on the first update.
            if (((Nuke_ExplosionData)instance.extra).nFramesCount == 1)
            {
                ((Nuke_ExplosionData)instance.extra).PlayNuke_ExplosionSound(ref BoomSoundBank);
            }

            // Clamped to frame 15, the last shown, then held for nExplosionWaitTime.
            if (instance.nFrame > 15)
            {
                instance.nFrame = 15;
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        public void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            ((Nuke_ExplosionData)instance.extra).nExplosionWaitTime--;

            // With the wait of 30, the sprite hides on the 30th Waiting update.
            if (((Nuke_ExplosionData)instance.extra).nExplosionWaitTime <= 0)
            {
                instance.bVisible = false;

                // The nID rides in nParamA, so ProcessMessage can remove this instance.
                CortexPostOffice.SendMail("nuke_explosion", instance.sInstID, (int)MessageType.Command, 0, "I am dead", null, instance.nID, 0, 0, 0);

                // Returning to Neutral stops the countdown from mailing again while removal is
                // pending.
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
