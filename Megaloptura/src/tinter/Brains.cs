using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;

namespace tinter
{
    // Tinter Brain implementation
    public class Brains : CortexBrain
    {
        /// <summary>
        /// These banks stay null if a sound ID is missing, and then ProcessMessage throws when it
        /// plays that cue.
        /// </summary>
        private SoundBank SoundChangeBeep;
        private SoundBank MenuSelectionBeep;
        private SoundBank MenuActivationBeep;

        /// <summary>
        /// This collects the three menu sound banks, tints every instance, and takes away the
        /// instances' own mailboxes.
        /// </summary>
        public override void Initialize(ref SpriteData data)
        {
            //Here we grab the sound banks so we can play the menu
            //beeps later on
            //Count through the sounds and when we find each one, grab it
            for (int i = 0; i < data.sounds.Count; i++)
            {
                // The three loops scan the list separately. In each one, the last matching ID
                // wins.
                if (data.sounds[i].sID == "soundchange")
                {
                    //Grab the path from the sounds list
                    SoundChangeBeep = data.sounds[i].CortexSoundBank;
                }
            }

            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "menuselectchange")
                {
                    //Grab the path from the sounds list
                    MenuSelectionBeep = data.sounds[i].CortexSoundBank;
                }
            }

            for (int i = 0; i < data.sounds.Count; i++)
            {
                if (data.sounds[i].sID == "menuactivation")
                {
                    //Grab the path from the sounds list
                    MenuActivationBeep = data.sounds[i].CortexSoundBank;
                }
            }

            //For some reason I didn't do this in initial sprite data
            //set tints throught here
            for (int i = 0; i < data.instances.Count; i++)
            {
                // The tint is applied here at startup to every instance, at 200 on all four
                // channels.
                data.instances[i].SetAlphaTint(200, 200, 200, 200);
            }

            // Setting nMailbox to -1 after removing the mailbox marks the instance as having no
            // mailbox of its own.
            for (int i = 0; i < data.instances.Count; i++)
            {
                //Get rid of any instance specific mailboxes
                CortexPostOffice.RemoveMailbox(data.instances[i].sInstID);

                //Flag mailbox number as false, so we don't do any outgoing
                //mail boxes
                data.instances[i].nMailbox = -1;
            }

        }//public override void Initialize(ref SpriteData data)

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Each text message plays one cue. Any text that matches none of them is ignored.
            if (currMessage.sParamA == "play beep")
            {
                SoundChangeBeep.PlayCue("SoundChange");
            }

            if (currMessage.sParamA == "changed selection")
            {
                MenuSelectionBeep.PlayCue("MenuSelectChange");
            }

            if (currMessage.sParamA == "activated menu")
            {
                MenuActivationBeep.PlayCue("MenuActivation");
            }

        }//public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            // Only the instance with ID 0 drives the shared pulse, so it advances once per frame
            // no matter how many tinter instances exist.
            if (instance.nID == 0)
                MenuSystem.Menu.Throbber();
        }//public override void Update(ref SpriteData data, ref SpriteInstance instance)

    }//public class Brains : CortexBrain
}//namespace tinter
