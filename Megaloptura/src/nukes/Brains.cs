/*
 * Shows the player's remaining nukes as icons and spends or adds them on request. The first nNukes
 * instances are visible. Messages set only the first instance's state, and Update runs only that
 * instance. "Check number of nukes", when any nukes remain, mails "flash and fade" to "flashfade",
 * then on the next update hides the last visible icon and lowers nNukes. "Kill Nukes" hides every
 * icon but leaves the count unchanged.
 */
using Cortex;

namespace nukes
{
    public class Brains : CortexBrain
    {
        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.instances.Count; i++)
            {
                data.instances[i].bVisible = false;
            }

            // There must be at least nNukes instances, or this indexing fails.
            for (int i = 0; i < Megaloptura.GameGuts.nNukes; i++)
            {
                data.instances[i].bVisible = true;
            }

            data.instances[0].currState = State_Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // This means the menu is up, so we want to ignore the message and go back!
            if (CortexGlobals.bMenuActive) return;

            if (currMessage.sParamA == "Check number of nukes")
            {
                data.instances[0].currState = State_CheckNukes;
                data.instances[0].bNewState = true;
            }
            else if (currMessage.sParamA == "Player gets another nuke")
            {
                data.instances[0].currState = State_AddNuke;
                data.instances[0].bNewState = true;
            }
            else if (currMessage.sParamA == "Kill Nukes")
            {
                for (int i = 0; i < data.instances.Count; i++)
                {
                    data.instances[i].bVisible = false;
                }
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_AddNuke(ref SpriteData data, ref SpriteInstance instance)
        {
            // The icon at the old count becomes the new last one; for example, with 2 nukes,
            // instance 2 is shown as the third icon.
            data.instances[Megaloptura.GameGuts.nNukes].bVisible = true;
            Megaloptura.GameGuts.nNukes++;

            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        private void State_CheckNukes(ref SpriteData data, ref SpriteInstance instance)
        {
            if (Megaloptura.GameGuts.nNukes > 0)
            {
                // This starts the flashfade sequence; the icon and count are reduced one update
                // later in State_SubtractNukes.
                CortexPostOffice.SendMail("flashfade", "nukes", 0, 0, "flash and fade", null, 0, 0, 0, 0);

                instance.currState = State_SubtractNukes;
                instance.bNewState = true;
            }
            else if (Megaloptura.GameGuts.nNukes == 0)
            {
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }

        private void State_SubtractNukes(ref SpriteData data, ref SpriteInstance instance)
        {
            // The last visible icon sits at nNukes - 1; for example, 3 nukes hides instance 2 and
            // leaves 2.
            data.instances[Megaloptura.GameGuts.nNukes - 1].bVisible = false;
            Megaloptura.GameGuts.nNukes--;

            instance.currState = State_Neutral;
            instance.bNewState = true;
        }
    }
}
