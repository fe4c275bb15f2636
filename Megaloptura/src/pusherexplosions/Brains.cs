using Cortex;
using Megaloptura;

namespace pusherexplosions
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            //Delete anything left over 
            if (data.instances.Count > 0)
            {
                // Clearing on start means no explosion instance exists until a message creates
                // one.
                data.instances.Clear();
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive == true)
            {
                return;
            }
            //Spawning the explosions.
            if (currMessage.sParamA == "Time to Explode")
            {
                SpriteInstance currInst = data.CreateInstance("BoomBoom", currMessage.fParamA, currMessage.fParamB, 0, 0);
                currInst.fSortDepth = .4f;

                //Attach extra data to the instance
                PusherExplosionsData PusherExplosionData = new PusherExplosionsData();
                currInst.extra = PusherExplosionData;
                //Define the default wait time for major explosion
                ((PusherExplosionsData)currInst.extra).nExplosionWaitTime = 30;

                currInst.Rotate(currMessage.nParamA);
                //Exploder code
                currInst.currState = State_Explosion;
                currInst.bNewState = true;
            }
            else if(currMessage.sParamA == "I am dead")
            {
                // Removal happens here, on the message the instance sent itself, rather than
                // inside its own state method.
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

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_Explosion(ref SpriteData data, ref SpriteInstance instance)
        {
            ((PusherExplosionsData)instance.extra).nFramesCount++; //Keeps track of how many frames got done.

            //Count every 4 frames to slow it down by 4.
            if (((PusherExplosionsData)instance.extra).nFramesCount % 4 == 0)
            {
                // The frame and the sort depth advance once every fourth update, so ten frame
                // steps take 40 updates and add 0.1 to the depth.
                instance.fSortDepth += .01f;
                instance.nFrame += 1;
            }

            // Past 15 the frame is pinned back to 15, so the last frame stays shown while waiting.
            if (instance.nFrame > 15)
            {
                instance.nFrame = 15;
                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        public void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            ((PusherExplosionsData)instance.extra).nExplosionWaitTime -= 1;

            if (((PusherExplosionsData)instance.extra).nExplosionWaitTime <= 0)
            {
                instance.bVisible = false;
                CortexPostOffice.SendMail("pusherexplosions", instance.sInstID, (int)MessageType.Command, 0,
                                                        "I am dead", null, instance.nID, 0, 0, 0);
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }

        //Place to hold extra data
        public class PusherExplosionsData
        {
            public int nExplosionWaitTime;//How long untill the explosion is totaly dead.
            public int nFramesCount;//Counts the frames gone by.
        }
    }
}
