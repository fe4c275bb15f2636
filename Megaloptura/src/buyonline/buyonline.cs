/*
 * Runs the buy-online menu button. It fades in, then throbs between 75% and 115% scale, restarting
 * on "Buy Now is selected" and stopping on "Stop Throbbing". A "buy now" message only sets a flag;
 * the throb states poll it and switch to a state that opens the purchase page in the system
 * browser and asks the engine to exit. The scale direction and trigger flag are brain fields,
 * shared by every instance, though only instance 0's state runs.
 */
using System.Diagnostics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using Megaloptura;
using Cortex;

namespace buyonline
{
    /// <summary>
    /// Holds one instance's last selection cue so it can be stopped; Brains creates one for each
    /// instance but plays its sound straight from the bank.
    /// </summary>
    public class BuyOnlineData
    {
        public Cue BuyOnlineCue;
        public void PlayBuyOnlineSound(ref SoundBank BuyOnlineSoundBank)
        {
            BuyOnlineCue = BuyOnlineSoundBank.GetCue("BuyOnlineSelection");
            BuyOnlineCue.Play();
        }

        public void StopBuyOnlineSound()
        {
            if (BuyOnlineCue != null)
                if (BuyOnlineCue.IsPlaying)
                {
                    BuyOnlineCue.Stop(AudioStopOptions.Immediate);
                }
        }
    }
    public class Brains : CortexBrain
    {
        public bool bTriggersPressed;
        /// <summary>
        /// Scale change per update: the 0.40 span between 0.75 and 1.15 takes about 27 updates each
        /// way, so a full throb lasts about 54.
        /// </summary>
        public float fScaleAmt = .015f;
        public bool bItemGrowing = true;
        SoundBank BuyOnlineSoundBank;

        public override void Initialize(ref SpriteData data)
        {
            for (int index = 0; index < data.sounds.Count; index++)
            {
                if (data.sounds[index].sID == "buyonlineselection")
                {
                    BuyOnlineSoundBank = data.sounds[index].CortexSoundBank;
                }
            }

            for (int index = 0; index < data.instances.Count; index++)
            {
                BuyOnlineData extra = new BuyOnlineData();
                data.instances[index].extra = extra;
            }
            // Reaching this screen marks the demo as over in the shared game state.
            GameGuts.bDemoIsOver = true;

            data.instances[0].SetAlphaTint(0, 0, 0, 0);
            data.instances[0].nFrame = 1;
            // The fade state is set and tested as raw numbers here: 1 on load, and State_FadeOn
            // waits for 0.
            data.instances[0].fFadeState = 1; //fade on
            data.instances[0].currState = State_FadeOn;
            data.instances[0].bNewState = true;
        }
        public override void ProcessMessage(CortexMessage currMessage,
                                                ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
                                                
            //if we get this message          
            if (currMessage.sParamA == "Buy Now is selected")
            {
                BuyOnlineSoundBank.PlayCue("BuyOnlineSelection");
                data.instances[0].nFrame = 1;
                bItemGrowing = true;
                data.instances[0].currState = State_ThrobUp;
                data.instances[0].bNewState = true;
            }

            //if we get this message          
            if (currMessage.sParamA == "Stop Throbbing")
            {
                // Restores normal size and frame 0 and parks the button in State_Neutral, where
                // the trigger flag is no longer polled.
                data.instances[0].nFrame = 0;
                data.instances[0].scale.X = 1;
                data.instances[0].scale.Y = 1;
                data.instances[0].currState = State_Neutral;
            }

            //if we get this message          
            if (currMessage.sParamA == "buy now")
            {
                // Acted on only while the button throbs, by CheckForEnterKey; in other states the
                // flag stays set and waits.
                bTriggersPressed = true;
            }
        }
        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            
            if (data.instances[0] == instance)
                instance.currState(ref data, ref instance);
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }
        private void State_FadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == 0)
            {
                instance.currState = State_ThrobUp;
                instance.bNewState = true;
            }
        }
        public void State_ThrobUp(ref SpriteData data, ref SpriteInstance instance)
        {
            CheckForEnterKey(ref data, ref instance);

            if (bItemGrowing)
            {
                instance.scale.X += fScaleAmt;
                instance.scale.Y += fScaleAmt;
                // Clamped at 1.15 so float drift can't push the peak higher, then the state flips
                // to shrinking.
                if (instance.scale.X >= 1.15f)
                {
                    instance.scale.X = 1.15f;
                    instance.scale.Y = 1.15f;
                    bItemGrowing = false;
                    instance.currState = State_ThrobDown;
                    instance.bNewState = true;
                }
            }
        }
        public void State_ThrobDown(ref SpriteData data, ref SpriteInstance instance)
        {
            CheckForEnterKey(ref data, ref instance);
            instance.scale.X -= fScaleAmt;
            instance.scale.Y -= fScaleAmt;
            if (instance.scale.X <= .75f)
            {
                // Clamped at 0.75, then the direction flag and state flip back to growing.
                instance.scale.X = .75f;
                instance.scale.Y = .75f;
                bItemGrowing = true;
                instance.currState = State_ThrobUp;
                instance.bNewState = true;
            }
        }
        /// <summary>
        /// Runs for one update. It opens the store page through the shell so the system's default
        /// handler takes it, posts "Exit" to the cortex, then clears the flag and idles.
        /// </summary>
        public void State_LaunchBrowser(ref SpriteData data, ref SpriteInstance instance)
        {
            Process.Start(new ProcessStartInfo(@"http://www.game-store.example/buy.aspx") { UseShellExecute = true });
            CortexPostOffice.SendMail("cortex","Controls",1,10,"Exit",null,0,0,0,0);
            bTriggersPressed = false;
            instance.currState = State_Neutral;
            instance.bNewState = true;
        }
        public void CheckForEnterKey(ref SpriteData data, ref SpriteInstance instance)
        {
            if (bTriggersPressed)
            {
                // In fullscreen an extra command goes to the cortex one update before
                // State_LaunchBrowser runs.
                if(CortexGlobals.bFullscreen)
                    CortexPostOffice.SendMail("cortex","buyonline",1,2,null,null,0,0,0,0);
                instance.currState = State_LaunchBrowser;
                instance.bNewState = true;
            }
        }
    }
}
