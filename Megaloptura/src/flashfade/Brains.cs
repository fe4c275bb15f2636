/*
 * Runs the nuke's screen flash and a spread of explosions around each bug still alive. A "flash
 * and fade" message puts every instance into State_SetupExplosion. There the first instance plays
 * the nuke cue, starts a 180-frame timer and mails "kaboom" to "global". "Here we are" messages
 * supply bug coordinates, which go into the static BugLocationsArray. In State_NukeExplodes the
 * instances fade their tint, while the first instance counts down; once every coordinate is in, it
 * mails one to five "Explode" requests per bug to "nuke_explosion" every fifth frame. When the
 * timer runs out, the first instance clears the nuke flag and plays one of four phrases, and
 * State_Reset clears the shared state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Audio;
using Cortex;

namespace flashfade
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// GetPosition draws radii with Next(0, 51), so explosions land 0 to 50 units from a bug.
        /// </summary>
        const int nMaxExplodeRadius = 51;

        /// <summary>
        /// These banks are looked up by sound ID in Initialize. Any bank with no matching sound
        /// stays null, and playing a cue from it would throw a NullReferenceException.
        /// </summary>
        SoundBank NukePhrase1;
        SoundBank NukePhrase2;
        SoundBank NukePhrase3;
        SoundBank NukePhrase4;
        SoundBank NukeSoundBank;
        /// <summary>
        /// Shared by all instances. It starts true, so no fade runs before the first setup, and the
        /// first instance whose red tint reaches 0 stops the fade for every instance.
        /// </summary>
        bool bFadedRed = true;
        bool bGotAllCoords;
        /// <summary>
        /// Decremented only by the first instance, but every instance reads it to know when to
        /// reset.
        /// </summary>
        int nNukeTimer;
        /// <summary>
        /// Cosine and sine for each whole degree, 0 to 359, filled in Initialize and indexed by the
        /// angle drawn in GetPosition.
        /// </summary>
        double[] dCosArray = new double[360];
        double[] dSinArray = new double[360];

        public class BugLocations
        {
            public float fXLocation;
            public float fYLocation;
        }

        /// <summary>
        /// Static, so the list is shared across all Brains objects of this class. It is emptied in
        /// State_Reset.
        /// </summary>
        public static List<BugLocations> BugLocationsArray = new List<BugLocations>();

        public override void Initialize(ref SpriteData data)
        {
            for (int i = 0; i < data.instances.Count; i++)
            {
                CortexPostOffice.RemoveMailbox(data.instances[i].sInstID);
                data.instances[i].nMailbox = -1;
                data.instances[i].currState = State_Neutral;
                data.instances[i].bNewState = true;
            }

            for (int x = 0; x < 360; x++)
            {
                // Converts degrees to radians; x = 90 gives cos ≈ 0 and sin = 1.
                dCosArray[x] = Math.Cos(x * Math.PI / 180.0);
                dSinArray[x] = Math.Sin(x * Math.PI / 180.0);
            }

            for (int i = 0; i < data.sounds.Count; i++)
            {
                // If two sounds share an ID, the later one in the list wins.
                if (data.sounds[i].sID == "nuke")
                {
                    NukeSoundBank = data.sounds[i].CortexSoundBank;
                }

                if (data.sounds[i].sID == "nukephrase1")
                {
                    NukePhrase1 = data.sounds[i].CortexSoundBank;
                }

                if (data.sounds[i].sID == "nukephrase2")
                {
                    NukePhrase2 = data.sounds[i].CortexSoundBank;
                }

                if (data.sounds[i].sID == "nukephrase3")
                {
                    NukePhrase3 = data.sounds[i].CortexSoundBank;
                }

                if (data.sounds[i].sID == "nukephrase4")
                {
                    NukePhrase4 = data.sounds[i].CortexSoundBank;
                }
            }

            for (int i = 0; i < data.instances.Count; i++)
            {
                // Every instance gets its own FlashFadeData, and every instance is set to
                // State_Neutral a second time.
                data.instances[i].extra = new FlashFadeData();
                data.instances[i].currState = State_Neutral;
                data.instances[i].bNewState = true;
            }
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            if (currMessage.sParamA == "flash and fade")
            {
                for (int i = 0; i < data.instances.Count; i++)
                {
                    data.instances[i].currState = State_SetupExplosion;
                    data.instances[i].bNewState = true;
                }
            }
            else if (currMessage.sParamA == "Here we are")
            {
                // The expected report count is the number of live bugs; for example, 20 bugs with
                // 12 killed expects 8. Count is at least 1 after the Add, so with no live bugs
                // bGotAllCoords never becomes true and no explosions are sent.
                int nTempBugs = Megaloptura.GameGuts.nBugCount - Megaloptura.GameGuts.nKilledBugs;
                BugLocations myLocations = new BugLocations();
                myLocations.fXLocation = currMessage.fParamA;
                myLocations.fYLocation = currMessage.fParamB;
                BugLocationsArray.Add(myLocations);

                if (BugLocationsArray.Count == nTempBugs)
                {
                    bGotAllCoords = true;
                }
            }
        }

        public override void Update(ref SpriteData data, ref SpriteInstance instance)
        {
            if (CortexGlobals.bMenuActive) return;

            instance.currState(ref data, ref instance);
        }

        private void State_Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_SetupExplosion(ref SpriteData data, ref SpriteInstance instance)
        {
            // Only the first instance does the one-time work, so the cue, the timer start and the
            // mail happen once per nuke.
            if (instance == data.instances[0])
            {
                NukeSoundBank.PlayCue("Nuke");
                Megaloptura.GameGuts.bNukeExploding = true;
                nNukeTimer = 180;
                // Starts the fade and drops any earlier "all coordinates in" state before new
                // reports arrive.
                bFadedRed = false;
                bGotAllCoords = false;

                CortexPostOffice.SendMail("global", data.sID, (int)MessageType.Command, 0, "kaboom", null, 0, 0, 0, 0);
            }

            instance.bVisible = true;
            instance.currState = State_NukeExplodes;
            instance.bNewState = true;
        }

        private void State_NukeExplodes(ref SpriteData data, ref SpriteInstance instance)
        {
            // Keeps fading until some instance's red tint reaches 0 and sets the shared flag.
            if (!bFadedRed) FadeToRed(ref data, ref instance);

            float fTempX;
            float fTempY;
            int nTempAngle;

            if (instance == data.instances[0])
            {
                // The timer runs 179 down to 0, so multiples of 5 come up 36 times (175, 170, …
                // 0). An explosion wave goes out on each of those frames once all coordinates are
                // in.
                --nNukeTimer;

                if (bGotAllCoords)
                {
                    if ((nNukeTimer % 5) == 0)
                    {
                        fTempX = 0;
                        fTempY = 0;
                        nTempAngle = 0;

                        for (int z = 0; z < BugLocationsArray.Count; z++)
                        {
                            Megaloptura.GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());

                            // Next(1, 6) returns 1 to 5 explosions for this bug.
                            int nRandomExplodeCount = Megaloptura.GameGuts.nRandom.Next(1, 6);
                            for (int y = 0; y < nRandomExplodeCount; y++)
                            {
                                // GetPosition returns a polar offset around the origin plus the
                                // angle it used. The bug's position is then added, and the angle
                                // is raised by 45 before sending, giving values from 45 to 404.
                                GetPosition(ref fTempX, ref fTempY, ref nTempAngle);

                                fTempX += BugLocationsArray[z].fXLocation;
                                fTempY += BugLocationsArray[z].fYLocation;
                                nTempAngle += 45;

                                CortexPostOffice.SendMail("nuke_explosion", "flashfade", (int)MessageType.Command, 0, "Explode", null, nTempAngle, 0, fTempX, fTempY);
                            }
                        }
                    }
                }
            }

            // Checked by every instance, so all of them move to State_Reset once the first
            // instance's countdown reaches 0.
            if (nNukeTimer <= 0)
            {
                instance.currState = State_Reset;
                instance.bNewState = true;

                if (data.instances[0] == instance)
                {
                    Megaloptura.GameGuts.bNukeExploding = false;

                    Megaloptura.GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());

                    // Next(0, 4) returns 0 to 3, one value per phrase.
                    int nTempPhrase = Megaloptura.GameGuts.nRandom.Next(0, 4);

                    if (nTempPhrase == 0)
                    {
                        NukePhrase1.PlayCue("NukePhrase1");
                    }
                    else if (nTempPhrase == 1)
                    {
                        NukePhrase2.PlayCue("NukePhrase2");
                    }
                    else if (nTempPhrase == 2)
                    {
                        NukePhrase3.PlayCue("NukePhrase3");
                    }
                    else
                    {
                        NukePhrase4.PlayCue("NukePhrase4");
                    }
                }
            }
        }

        private void State_Reset(ref SpriteData data, ref SpriteInstance instance)
        {
            bFadedRed = false;
            bGotAllCoords = false;
            instance.bVisible = false;
            // Restores the full tint that FadeToRed starts from on the next nuke.
            instance.SetAlphaTint(255,255,255,255);

            // Removes every entry from the back. Because the list is shared, the first instance to
            // reset empties it and later ones find it empty.
            for (int x = BugLocationsArray.Count - 1; x >= 0; x--)
            {
                BugLocationsArray.RemoveAt(x);
            }

            instance.currState = State_Neutral;
            instance.bNewState = true;
        }

        private void FadeToRed(ref SpriteData data, ref SpriteInstance instance)
        {
            // Each call lowers blue by 7 (clamped at 0) and red by 5. From a tint of 255, blue
            // reaches 0 on call 37 and red on call 51. When red reaches 0, the instance is hidden
            // and its tint restored.
            int nTempBlue = (byte)instance.nBlueTint;
            int nTempRed = (byte)instance.nRedTint;
            nTempBlue -= 7;
            if (nTempBlue <= 0) nTempBlue = 0;
            nTempRed -= 5;

            if (nTempRed <= 0)
            {
                nTempRed = 0;
                instance.bVisible = false;
                instance.SetAlphaTint(255, 255, 255, 255);
                bFadedRed = true;
            }
            else
            {
                // The red value goes first and the blue value fills the other three arguments.
                instance.SetAlphaTint((byte)nTempRed, (byte)nTempBlue, (byte)nTempBlue, (byte)nTempBlue);
            }
        }

        /// <summary>
        /// Picks a random radius (0 to 50) and a random whole-degree angle, then converts them to
        /// an x/y offset with the lookup tables. For example, radius 50 at angle 90 gives about (0,
        /// 50).
        /// </summary>
        private void GetPosition(ref float fTempX, ref float fTempY, ref int nTempAngle)
        {
            Megaloptura.GameGuts.nRandom = new Random(Guid.NewGuid().GetHashCode());

            float fTempRadius = Megaloptura.GameGuts.nRandom.Next(0, nMaxExplodeRadius);
            nTempAngle = Megaloptura.GameGuts.nRandom.Next(0, 360);

            fTempX = (float)(fTempRadius * dCosArray[nTempAngle]);
            fTempY = (float)(fTempRadius * dSinArray[nTempAngle]);
        }
    }
}
