using Cortex;

namespace bullets
{
    public class Brains : CortexBrain
    {
        /// <summary>
        /// Subtracted from the frame height to place the vertical origin that many pixels above the
        /// bottom of the frame.
        /// </summary>
        const int nMyHeight = 5;
        /// <summary>
        /// Used twice: as the Y value below which a rising bullet is retired, and as the starting
        /// nFadeTimer of each new bullet.
        /// </summary>
        const int nTopOfScreen = 30;

        public override void Initialize(ref SpriteData data)
        {
        }

        public override void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance)
        {
            // Returns without acting on the message, so a firing or death request that arrives
            // while the menu is up has no effect here.
            if (CortexGlobals.bMenuActive) return;

            if (currMessage.sParamA == "We're firing")
            {
                // The new bullet starts 50 units right of the X carried in fParamA, at the Y
                // carried in fParamB.
                SpriteInstance myNewInst = data.CreateInstance("bullets_inst", currMessage.fParamA + 50, currMessage.fParamB, 0, 0);
                myNewInst.bVisible = true;
                myNewInst.currState = State_Moving_Up;
                // Every currState change in this brain also sets bNewState; keep the two together
                // when adding states.
                myNewInst.bNewState = true;
                myNewInst.fSortDepth = .85f;
                myNewInst.origin.X = 36;
                // For example, a 40-pixel-high frame gives an origin Y of 35.
                myNewInst.origin.Y = data.nFrameHeight - nMyHeight;
                BulletsData animVars = new BulletsData();
                // extra must hold a BulletsData, because State_Moving_Up casts it back to that
                // type on every update.
                myNewInst.extra = animVars;
                ((BulletsData)myNewInst.extra).nFadeTimer = nTopOfScreen;
                ((BulletsData)myNewInst.extra).nBulletsSpawnCol = currMessage.nParamA;
            }
            else if (currMessage.sParamA == "Bullets are dead")
            {
                for (int i = 0; i < data.instances.Count; i++)
                {
                    if (data.instances[i].nID == currMessage.nParamA)
                    {
                        data.instances[i].currState = State_DeadNGone;
                        data.instances[i].bNewState = true;
                    }
                }
            }
            else if (currMessage.sParamA == "I am dead")
            {
                // Final step of the death handshake: removes the instance whose nID matches the ID
                // that State_DeadNGone put in nParamA.
                for (int i = 0; i < data.instances.Count; i++)
                {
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

            // Each state method decides the next state itself by replacing currState.
            instance.currState(ref data, ref instance);
        }

        /// <summary>
        /// Idle state used after the death mail, so a dead bullet sends nothing more while it waits
        /// to be removed.
        /// </summary>
        private void Neutral(ref SpriteData data, ref SpriteInstance instance)
        {
        }

        private void State_Moving_Up(ref SpriteData data, ref SpriteInstance instance)
        {
            // Y shrinks as the bullet rises. From Y = 400 it first drops below 30 on the 124th
            // update (400 - 3 × 124 = 28).
            instance.position.Y -= 3;

            // Sent on every update while moving, with no string parameter: the ID and spawn column
            // as integers, and the current X and Y as floats.
            CortexPostOffice.SendMail("global", data.sID, (int)MessageType.Command, 0, null, null,
                                                        instance.nID, ((BulletsData)instance.extra).nBulletsSpawnCol,
                                                        instance.position.X, instance.position.Y);

            // The bullet is also retired when the player has lost or the wave is complete.
            if ((instance.position.Y < nTopOfScreen) || Megaloptura.GameGuts.bPlayerLost || Megaloptura.GameGuts.bWaveComplete)
            {
                instance.currState = State_DeadNGone;
                instance.bNewState = true;
            }
        }

        private void State_DeadNGone(ref SpriteData data, ref SpriteInstance instance)
        {
            // Hidden at once, so the bullet vanishes on this frame even though removal waits for
            // the mail to come back.
            instance.bVisible = false;

            CortexPostOffice.SendMail("bullets", instance.sInstID, (int)MessageType.Command, 0, "I am dead"
                                                       , null, instance.nID, 0, 0, 0);

            // Leaving this state right away makes the death mail go out only once.
            instance.currState = Neutral;
            instance.bNewState = true;
        }
    }
}
