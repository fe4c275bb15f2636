/*
 * Shows the score on six digit sprites and rolls the displayed value up toward the real score.
 * Initialize splits nDisplayScore into six decimal digits, with the most significant in instance
 * 0, and uses each digit as that sprite's frame number. Update acts only for the instance named
 * "digit1". It steps nDisplayScore toward nScore, then redraws all six digits, so the other digit
 * instances do nothing on their own updates.
 */
using Cortex;

namespace score
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Scratch values shared by the digit breakdowns in Initialize and Update.
        /// </summary>
        uint nDigit = 0, nNewScore = 0;

        public override void Initialize(ref SpriteData data)
        {
            // For example, 123456 splits into 1, 2, 3, 4, 5, 6. A score of 1,000,000 or more gives
            // a first value above 9.
            nDigit = Megaloptura.GameGuts.nDisplayScore / 100000;
            nNewScore = Megaloptura.GameGuts.nDisplayScore - (100000 * nDigit);
            data.instances[0].nFrame = (int)nDigit;

            nDigit = nNewScore / 10000;
            nNewScore = nNewScore - (10000 * nDigit);
            data.instances[1].nFrame = (int)nDigit;

            nDigit = nNewScore / 1000;
            nNewScore = nNewScore - (1000 * nDigit);
            data.instances[2].nFrame = (int)nDigit;

            nDigit = nNewScore / 100;
            nNewScore = nNewScore - (100 * nDigit);
            data.instances[3].nFrame = (int)nDigit;

            nDigit = nNewScore / 10;
            nNewScore = nNewScore - (10 * nDigit);
            data.instances[4].nFrame = (int)nDigit;

            data.instances[5].nFrame = (int)nNewScore;
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {

            if (CortexGlobals.bMenuActive) return;

        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            uint nDif = 0;

            if (CortexGlobals.bMenuActive) return;

            // Unsigned subtraction: if the display is ahead, this wraps to a large value. That
            // value is never applied, because the branch below only runs when the display is below
            // the score.
            nDif = Megaloptura.GameGuts.nScore - Megaloptura.GameGuts.nDisplayScore;

            if (instance.sInstID == "digit1")
            {
                if (Megaloptura.GameGuts.nDisplayScore < Megaloptura.GameGuts.nScore)
                {
                    // A gap over 999 closes in one step; for example, 0 jumps to 1500.
                    if (nDif > 999)
                    {
                        Megaloptura.GameGuts.nDisplayScore += nDif;
                    }
                    else
                    {
                        // Smaller gaps roll up by 5 while the display is under 100 or the gap is
                        // under 50, and by 10 otherwise. For example, display 200 with score 500
                        // adds 10.
                        if ((Megaloptura.GameGuts.nDisplayScore < 100) || nDif < 50)
                        {
                            Megaloptura.GameGuts.nDisplayScore += 5;
                        }
                        else
                        {
                            Megaloptura.GameGuts.nDisplayScore += 10;
                        }
                    }
                }
                else
                {
                    // Once caught up, the digits are not recomputed.
                    return;
                }

                // The same six-digit breakdown as in Initialize, applied to the new display value.
                nDigit = Megaloptura.GameGuts.nDisplayScore / 100000;
                nNewScore = Megaloptura.GameGuts.nDisplayScore - (100000 * nDigit);
                data.instances[0].nFrame = (int)nDigit;
                nDigit = nNewScore / 10000;
                nNewScore = nNewScore - (10000 * nDigit);
                data.instances[1].nFrame = (int)nDigit;
                nDigit = nNewScore / 1000;
                nNewScore = nNewScore - (1000 * nDigit);
                data.instances[2].nFrame = (int)nDigit;
                nDigit = nNewScore / 100;
                nNewScore = nNewScore - (100 * nDigit);
                data.instances[3].nFrame = (int)nDigit;
                nDigit = nNewScore / 10;
                nNewScore = nNewScore - (10 * nDigit);
                data.instances[4].nFrame = (int)nDigit;
                data.instances[5].nFrame = (int)nNewScore;
            }
        }
    }
}
