/*
 * Shows the player's spare lives as a row of icons and handles losing or gaining a life. With
 * nLives lives, the first nLives - 1 instances are visible; for example, 3 lives shows instances 0
 * and 1. Messages only change the first instance's state, and Update runs states for that instance
 * alone. Those states change the icons and the shared nLives, and on a loss they either end the
 * game or wait 30 updates before mailing the wave displays.
 */
using Cortex;

namespace lives
{
    public class Brains : CortexBrain
    {
        int nTempLives = 0;
        int nWaitTime = 0;

        public override void Initialize(ref SpriteData data)
        {
            nTempLives = Megaloptura.GameGuts.nLives - 1;

            for (int i = 0; i < data.instances.Count; i++)
            {
                data.instances[i].bVisible = false;
            }

            // There must be at least nLives - 1 instances, or the indexing fails.
            for (int i = 0; i < nTempLives; i++)
            {
                data.instances[i].bVisible = true;
            }

            // Only the first instance ever gets a state, because Update runs no other instance.
            data.instances[0].currState = State_Neutral;
            data.instances[0].bNewState = true;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            if (currMessage.sParamA == "Player lost a life")
            {
                data.instances[0].currState = State_SubtractLife;
                data.instances[0].bNewState = true;
            }
            else if (currMessage.sParamA == "Player gets another life")
            {
                data.instances[0].currState = State_AddLife;
                data.instances[0].bNewState = true;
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

        private void State_SubtractLife(ref SpriteData data, ref SpriteInstance instance)
        {
            nWaitTime = 30;
            // Index of the icon to hide. For example, with 3 lives this is 1; nLives becomes 2,
            // and instance 0 stays as the single spare.
            nTempLives = Megaloptura.GameGuts.nLives - 2;
            Megaloptura.GameGuts.nLives--;

            // When the last life is lost, the icon step is skipped; the index would be -1.
            if (Megaloptura.GameGuts.nLives == 0)
            {
                Megaloptura.GameGuts.bGamesOver = true;
                CortexPostOffice.SendMail("gameover", "lives", (int)MessageType.Command, 0, "Game has ended", null, 0, 0, 0, 0);

                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
            else
            {
                data.instances[nTempLives].bVisible = false;
                // This brain sets bWaitState but does not clear it.
                Megaloptura.GameGuts.bWaitState = true;

                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
        }

        private void State_AddLife(ref SpriteData data, ref SpriteInstance instance)
        {
            Megaloptura.GameGuts.nLives++;
            // For example, going from 2 to 3 lives shows instance 1.
            nTempLives = Megaloptura.GameGuts.nLives - 2;
            data.instances[nTempLives].bVisible = true;

            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        private void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counts 30 updates down to 0; the wave displays are mailed on the update after that.
            if (nWaitTime > 0)
            {
                nWaitTime--;
            }
            else
            {
                CortexPostOffice.SendMail("wave", "lives", (int)MessageType.Command, 0, "Show Wave", null, 0, 0, 0, 0);
                CortexPostOffice.SendMail("wavedigits", "lives", (int)MessageType.Command, 0, "Show Wave Digits", null, 0, 0, 0, 0);

                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }
    }
}
