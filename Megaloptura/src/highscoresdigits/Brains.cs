/*
 * Loads the saved high-score table, inserts the last game's score where it ranks, writes the table
 * back, and then shows the table as rows of six digit sprites addressed through
 * GameGuts.nHighScoresIndex, which advances by six per row. Rows other than the player's are drawn
 * at once in Initialize. The player's row is left unwritten and counted up from zero by
 * State_SpinUp after the fade-in ends. ShowScores draws the current value and, when that value
 * equals the row's score, advances nScoresIndex and nHighScoresIndex together, so the two indices
 * must stay in step. After a hold, the digits fade off, the background is told to fade, and the
 * credits area is loaded.
 */
using System;
using Cortex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Megaloptura;

using System.IO;

namespace highscoresdigits
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Index where the saved score was inserted, or -1 if it ranks below every row. When
        /// nothing was inserted, it is also set later to the first row equal to the saved score.
        /// </summary>
        int nPlaceAtIndex = -1;
        /// <summary>
        /// Number of rows fully shown so far. Once it passes four, State_SpinUp stops counting and
        /// moves to the hold.
        /// </summary>
        int nShowScoresCount;
        uint nTempHighScore = Megaloptura.GameGuts.nScore;
        uint nDigit;
        /// <summary>
        /// These two are static, so every object of this class shares the row being drawn and the
        /// value currently shown for it.
        /// </summary>
        public static int nScoresIndex;
        static uint nDisplayHighScore;
        public override void Initialize(ref SpriteData data)
        {


            // The table lives in a Megaloptura folder under the user's local application data. The
            // folder is created if needed so the later write has somewhere to go.
            string sHighScoresPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            sHighScoresPath += Path.DirectorySeparatorChar + "Megaloptura";

            if (!Directory.Exists(sHighScoresPath))
                Directory.CreateDirectory(sHighScoresPath);

            sHighScoresPath += Path.DirectorySeparatorChar + "megamegamega.duh";

            if (File.Exists(sHighScoresPath))
            {
                try
                {
                    // Reads one unsigned 32-bit value per table row, in row order. A short or
                    // unreadable file throws and the exception is swallowed: rows read before the
                    // failure keep their new values and the rest keep what they had.
                    using (BinaryReader reader = new BinaryReader(File.Open(sHighScoresPath, FileMode.Open)))
                    {
                        for (int i = 0; i < HighGameScores.HighScoresArray.Count; i++)
                        {
                            HighScore readScore = new HighScore();

                            readScore.nHighScore = reader.ReadUInt32();
                            HighGameScores.HighScoresArray[i].nHighScore = readScore.nHighScore;
                        }
                    }
                }
                catch (System.Exception) // errors
                {

                }
            }

            // is there a new highscore?
            for (int i = HighGameScores.HighScoresArray.Count - 1; i >= 0; i--)
            {
                // Walks from the last row upward. The table is expected in descending order, so
                // the walk stops at the first row at least as high as the saved score, and
                // nPlaceAtIndex ends as the highest row the score beats. Example: rows
                // 500,300,100,0,0 and a saved 200 give index 2. A tie never displaces an existing
                // row.
                if (GameGuts.nSavedScore <= HighGameScores.HighScoresArray[i].nHighScore)
                    break;
                else
                {
                    nPlaceAtIndex = i;
                }
            }

            if (nPlaceAtIndex > -1)
            {
                // Shifts rows below the insertion point down by one, dropping the last. The
                // example becomes 500,300,100,100,0, then 500,300,200,100,0 after the assignment
                // below.
                for (int i = HighGameScores.HighScoresArray.Count - 1; i > nPlaceAtIndex; i--)
                {
                    HighGameScores.HighScoresArray[i].nHighScore = HighGameScores.HighScoresArray[i - 1].nHighScore;
                }

                HighGameScores.HighScoresArray[nPlaceAtIndex].nHighScore = GameGuts.nSavedScore;
            }

            // save the highscores
            try
            {
                // FileMode.Create creates or truncates the file, and rows are written in the same
                // order they are read. A failed write is ignored.
                using (BinaryWriter writer = new BinaryWriter(File.Open(sHighScoresPath, FileMode.Create)))
                {
                    for (int i = 0; i < HighGameScores.HighScoresArray.Count; i++)
                    {
                        writer.Write(HighGameScores.HighScoresArray[i].nHighScore);
                    }
                }
            }
            catch (System.Exception) // errors
            {

            }



            // Every digit starts hidden, transparent and fading on. Only instance 0's fade state
            // is checked later, so it paces the whole display.
            for (int i = 0; i < data.instances.Count; i++)
            {
                data.instances[i].SetAlphaTint(0, 0, 0, 0);
                data.instances[i].bVisible = false;
            }

            for (int i = 0; i < data.instances.Count; i++)
            {
                data.instances[i].fFadeState = (int)FadeState.FadeOn;
            }

            data.instances[0].nHealth = 60 * 12;
            nDisplayHighScore = 0;
            nScoresIndex = 0;

            // Each pass handles row nScoresIndex and advances it by exactly one, either inside
            // ShowScores or in the else branch, so the loop visits each row once.
            for (int i = 0; i < HighGameScores.HighScoresArray.Count; i++)
            {
                // Draws the row now unless it is the player's row: the inserted row or, when
                // nothing was inserted, the first row equal to the saved score.
                if (HighGameScores.HighScoresArray[nScoresIndex].nHighScore != GameGuts.nSavedScore || (nPlaceAtIndex != -1 && nScoresIndex != nPlaceAtIndex))
                {
                    nDisplayHighScore = HighGameScores.HighScoresArray[nScoresIndex].nHighScore;
                    ShowScores(ref data);
                    nShowScoresCount++;


                }

                else
                {
                    // The player's row is skipped, leaving its six digit sprites unwritten for
                    // State_SpinUp to count up. The index is recorded here when the score only
                    // tied an existing row.
                    if (nPlaceAtIndex == -1 && HighGameScores.HighScoresArray[nScoresIndex].nHighScore == GameGuts.nSavedScore)
                    {
                        nPlaceAtIndex = nScoresIndex;
                    }
                    nScoresIndex++;
                    GameGuts.nHighScoresIndex += 6;

                }
            }

            // set up the high score for printing properly.

            data.instances[0].nHealth = 60;
            // Counting restarts from zero. Instance 0's nHealth, just set to 60, is the hold that
            // State_Waiting counts down.
            nDisplayHighScore = 0;

            // When more than four rows are already drawn, State_SpinUp goes straight to the hold,
            // and both indices only step back one row. Otherwise both point at the player's row,
            // six sprites per row: row 2 means sprite offset 12.
            if (nShowScoresCount > 4)
            {
                nScoresIndex = 4;
                GameGuts.nHighScoresIndex -= 6;
            }
            else
            {
                nScoresIndex = nPlaceAtIndex;
                GameGuts.nHighScoresIndex = nPlaceAtIndex * 6;
            }
            data.instances[0].currState = State_WaitingToFadeOn;
            data.instances[0].bNewState = true;
        }

        /// <summary>
        /// Messages have no effect here. The digits' timing comes from the fade state set in
        /// Initialize and from State_Waiting.
        /// </summary>
        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive)
                return;
            // Only the first instance steps the state machine. Its states change the frames of
            // every instance through data.
            if (data.instances[0] == instance)
            {
                instance.currState(ref data, ref instance);
            }
        }

        void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {

        }

        void State_WaitingToFadeOn(ref SpriteData data, ref SpriteInstance instance)
        {
            // Counting starts only after instance 0's fade-on has finished.
            if (data.instances[0].fFadeState == (int)FadeState.None)
            {
                instance.currState = State_SpinUp;
                instance.bNewState = true;
            }
        }

        void ShowScores(ref SpriteData data)
        {

            // Writes the value right-aligned into the row's six sprites, with offset +5 holding
            // the units, using repeated % 10 and / 10. Example: 4321 takes the > 999 branch and
            // sets +5 to +2 to 1, 2, 3, 4. Offsets above the leading digit are not written, so
            // they keep their earlier frames.
            if (nDisplayHighScore > 99999)
            {
                nDigit = nDisplayHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 5].nFrame = (int)nDigit;

                nTempHighScore = nDisplayHighScore / 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 4].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 3].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 2].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 1].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                data.instances[GameGuts.nHighScoresIndex].nFrame = (int)(nTempHighScore);

            }
            else if (nDisplayHighScore > 9999)
            {
                nDigit = nDisplayHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 5].nFrame = (int)nDigit;

                nTempHighScore = nDisplayHighScore / 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 4].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 3].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 2].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                data.instances[GameGuts.nHighScoresIndex + 1].nFrame = (int)(nTempHighScore);
            }
            else if (nDisplayHighScore > 999)
            {
                nDigit = nDisplayHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 5].nFrame = (int)nDigit;

                nTempHighScore = nDisplayHighScore / 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 4].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 3].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                data.instances[GameGuts.nHighScoresIndex + 2].nFrame = (int)(nTempHighScore);
            }
            else if (nDisplayHighScore > 99)
            {
                nDigit = nDisplayHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 5].nFrame = (int)nDigit;

                nTempHighScore = nDisplayHighScore / 10;
                nDigit = nTempHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 4].nFrame = (int)nDigit;

                nTempHighScore /= 10;
                data.instances[GameGuts.nHighScoresIndex + 3].nFrame = (int)(nTempHighScore);

            }
            else if (nDisplayHighScore > 9)
            {
                nDigit = nDisplayHighScore % 10;
                data.instances[GameGuts.nHighScoresIndex + 5].nFrame = (int)nDigit;

                nTempHighScore = nDisplayHighScore / 10;
                data.instances[GameGuts.nHighScoresIndex + 4].nFrame = (int)(nTempHighScore);
            }
            else
            {
                data.instances[GameGuts.nHighScoresIndex + 5].nFrame = (int)nDisplayHighScore;
            }

            // A finished row resets the shown value and moves both indices on. This is what lets
            // Initialize and State_SpinUp advance from row to row.
            if (nDisplayHighScore == HighGameScores.HighScoresArray[nScoresIndex].nHighScore)
            {
                nDisplayHighScore = 0;
                nScoresIndex++;
                GameGuts.nHighScoresIndex += 6;
            }

        }

        void State_SpinUp(ref SpriteData data, ref SpriteInstance instance)
        {
            // Once more than four rows are shown there is nothing left to count, so the state
            // moves to the hold.
            if (nShowScoresCount > 4)
            {

                instance.currState = State_Waiting;
                instance.bNewState = true;
            }
            else
            {
                if (nDisplayHighScore <= HighGameScores.HighScoresArray[nScoresIndex].nHighScore)
                {
                    // Only a row whose score is 0 is already reached before counting.
                    if (nDisplayHighScore == HighGameScores.HighScoresArray[nScoresIndex].nHighScore)
                    {
                        nShowScoresCount++;
                        return;
                    }
                    else if (HighGameScores.HighScoresArray[nScoresIndex].nHighScore - nDisplayHighScore >= 100)
                    {
                        // One step per frame: 100 while at least 100 short of the target, then 10,
                        // then 1. Example: a target of 253 shows 100, 200, 210, 220, 230, 240,
                        // 250, 251, 252, 253, ten frames in all.
                        nDisplayHighScore += 100;
                    }
                    else if (HighGameScores.HighScoresArray[nScoresIndex].nHighScore - nDisplayHighScore >= 10)
                    {
                        nDisplayHighScore += 10;
                    }
                    else
                        nDisplayHighScore++;


                    // Reaching the target counts the row as shown before ShowScores draws it and
                    // moves to the next row. Once the count passes four, the next frame goes to
                    // the hold.
                    if (nDisplayHighScore == HighGameScores.HighScoresArray[nScoresIndex].nHighScore)
                        nShowScoresCount++;


                    ShowScores(ref data);

                }
            }
        }

        void State_Waiting(ref SpriteData data, ref SpriteInstance instance)
        {
            // Instance 0's nHealth, set to 60 at the end of Initialize, is the hold: 60
            // decrements, then the fade-off starts on the following frame.
            if (data.instances[0].nHealth > 0)
            {
                data.instances[0].nHealth--;
            }
            else
            {
                // All digits fade together, and the background is told to start its own countdown
                // to fading off.
                for (int i = 0; i < data.instances.Count; i++)
                {
                    data.instances[i].fFadeState = (int)FadeState.FadeOff;
                }
                CortexPostOffice.SendMail("highscore_background", "highscoresdigits", (int)MessageType.Command, 0, "Time to Fade Off");

                instance.currState = State_FadeDigitsOff;
                instance.bNewState = true;
            }
        }

        void State_FadeDigitsOff(ref SpriteData data, ref SpriteInstance instance)
        {
            // Once instance 0 has faded out, every digit is hidden and reset to frame 0 and
            // nHealth 60, and the credits area is requested. The shared row index goes back to 0
            // so a later showing begins at the first row's sprites.
            if (data.instances[0].fFadeState == (int)FadeState.None)
            {
                for (int i = 0; i < data.instances.Count; i++)
                {
                    data.instances[i].bVisible = false;
                    data.instances[i].nFrame = 0;
                    data.instances[i].nHealth = 60;
                }
                CortexPostOffice.SendMail("cortex", "highscoredigits", (int)MessageType.Command, (int)CommandFunc.LoadPlayArea, "credits");
                GameGuts.nHighScoresIndex = 0;
                nDisplayHighScore = 0;
                nDigit = 0;
                instance.currState = State_Neutral;
                instance.bNewState = true;
            }
        }


    }
}
