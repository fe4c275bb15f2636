/*
 * Drives the first instance of a sprite from commands in that instance's mailbox. The first call
 * registers mailboxes and starts the instance transparent and fading on. Every call then applies
 * each queued command to instance 0 in arrival order, empties the mailbox, and advances any
 * running fade when the instance's update timer allows. Fading changes alpha together with colour,
 * BlackFading changes only colour, and each one resets its own state to None when it reaches its
 * limit.
 */
namespace Cortex
{
    /// <summary>
    /// A general brain that acts on the commands in its mailbox:
    /// show, hide, fades, move, resize and sort depth
    /// </summary>
    static class SpookBrain
    {
        /// <summary>
        /// Static, so the setup runs on the first call only, whichever SpriteData is passed; later
        /// calls with other data skip registration.
        /// </summary>
        static bool bFirstTime = true;

        /// <summary>
        /// Think
        /// </summary>
        public static void Think(ref SpriteData data)
        {
            if (bFirstTime)
            {
                //register moi
                data.nMailbox = CortexPostOffice.RegisterMailbox(data.sID);
                // The command loop reads from this per-instance mailbox, not from data.nMailbox,
                // so commands must be addressed to the instance ID.
                data.instances[0].nMailbox = CortexPostOffice.RegisterMailbox(data.instances[0].sInstID);
                // Setting tint and fade state here makes the sprite fade in from fully
                // transparent. With a step of 2 it reaches full opacity after 128 timed updates.
                data.instances[0].SetAlphaTint(0, 0, 0, 0);
                // Fade states are stored as floats, so every comparison below casts the enum value
                // to float.
                data.instances[0].fFadeState = (float)FadeState.FadeOn;
                data.instances[0].nTintStep = 2;
                bFirstTime = false;

            }

            SpriteInstance inst = data.instances[0];

            //remove the global mail
            CortexPostOffice.RemoveGlobalMessages(inst.sInstID);

            //the messages go here...

            for (int i = 0; i < CortexPostOffice.MailBoxes[inst.nMailbox].Messages.Count; i++)
            {
                // Messages are applied in queue order. When several messages set the same field,
                // the last one wins, but Move offsets add up.
                CortexMessage message = CortexPostOffice.MailBoxes[inst.nMailbox].Messages[i];

                if (message.nFuncType == (int)SpriteCommand.ShowSprite)
                {
                    inst.bVisible = true;
                }
                else if (message.nFuncType == (int)SpriteCommand.HideSprite)
                {
                    inst.bVisible = false;
                }
                else if (message.nFuncType == (int)SpriteCommand.FadeOn)
                {
                    inst.fFadeState = (float)FadeState.FadeOn;
                }
                else if (message.nFuncType == (int)SpriteCommand.FadeOff)
                {
                    inst.fFadeState = (float)FadeState.FadeOff;
                }
                else if (message.nFuncType == (int)SpriteCommand.FadeFromBlack)
                {
                    inst.fFadeBlackState = (float)FadeBlackState.FadeFromBlack;
                }
                else if (message.nFuncType == (int)SpriteCommand.FadeToBlack)
                {
                    inst.fFadeBlackState = (float)FadeBlackState.FadeToBlack;
                }
                else if (message.nFuncType == (int)SpriteCommand.Move)
                {
                    // Move is relative: parameters A=5 and B=-3 shift the instance 5 right and 3
                    // up from where it is.
                    inst.position.X += message.nParamA;
                    inst.position.Y += message.nParamB;
                }
                else if (message.nFuncType == (int)SpriteCommand.Scale)
                {
                    // Scale is absolute. It replaces the current scale with the float parameters
                    // instead of multiplying it.
                    inst.scale.X = message.fParamA;
                    inst.scale.Y = message.fParamB;
                }
                else if (message.nFuncType == (int)SpriteCommand.ChangeDepth)
                {
                    inst.fSortDepth = message.fParamA;
                }
            }

            //empty the mailbox for another go around
            CortexPostOffice.EmptyMailbox(inst.nMailbox);

            //and do the fade if stuff needs fading
            if (inst.TimeToUpdate((float)data.gameTime.ElapsedGameTime.TotalSeconds))
            {
                // Fading runs before BlackFading. Both change the RGB tints, so when both are
                // active in the same update, the colour steps add together.
                if (inst.fFadeState != (float)FadeState.None)
                {
                    Fading(ref data, ref inst);
                }

                if (inst.fFadeBlackState != (float)FadeBlackState.None)
                {
                    BlackFading(ref data, ref inst);
                }
            }
        }

        /// <summary>
        /// Fading
        /// </summary>
        public static void Fading(ref SpriteData data, ref SpriteInstance instance)
        {
            if (instance.fFadeState == (float)FadeState.FadeOn)
            {
                //increment the alpha tint
                instance.bVisible = true;
                // Colour rises with alpha, so a fade-on also brightens from black.
                instance.nRedTint += instance.nTintStep;
                instance.nGreenTint += instance.nTintStep;
                instance.nBlueTint += instance.nTintStep;
                instance.nAlphaTint += instance.nTintStep;

                //clamp it
                if (instance.nAlphaTint > 255)
                {
                    // The check uses > 255, not >= 255. Starting at 0 with a step of 2, alpha goes
                    // 254 then 256 and is clamped to 255 on the 128th update.
                    instance.nRedTint = 255;
                    instance.nGreenTint = 255;
                    instance.nBlueTint = 255;
                    instance.nAlphaTint = 255;
                    instance.fFadeState = (float)FadeState.None;
                }

                //and set it
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }
            else if (instance.fFadeState == (float)FadeState.FadeOff)
            {
                //decrement the alpha tint
                instance.nRedTint -= instance.nTintStep;
                instance.nGreenTint -= instance.nTintStep;
                instance.nBlueTint -= instance.nTintStep;
                instance.nAlphaTint -= instance.nTintStep;

                //clamp it
                if (instance.nAlphaTint < 0)
                {
                    // From 255 with a step of 2, alpha goes 1 then -1. It is clamped to 0 and the
                    // sprite is hidden, so a finished fade-off no longer draws.
                    instance.bVisible = false;
                    instance.nRedTint = 0;
                    instance.nGreenTint = 0;
                    instance.nBlueTint = 0;
                    instance.nAlphaTint = 0;
                    instance.fFadeState = (float)FadeState.None;
                }

                //and set it
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }

        }

        /// <summary>
        /// Black Fading
        /// </summary>
        public static void BlackFading(ref SpriteData data, ref SpriteInstance instance)
        {
            // Only the colour channels change here, and alpha stays as it is. An opaque sprite
            // therefore darkens or brightens instead of becoming transparent.
            if (instance.fFadeBlackState == (float)FadeBlackState.FadeFromBlack)
            {
                //increment the colour tint
                instance.bVisible = true;
                instance.nRedTint += instance.nTintStep;
                instance.nGreenTint += instance.nTintStep;
                instance.nBlueTint += instance.nTintStep;

                //clamp it
                if (instance.nRedTint > 255)
                {
                    // Red alone decides when the fade stops, and green and blue are forced to the
                    // same end value.
                    instance.nRedTint = 255;
                    instance.nGreenTint = 255;
                    instance.nBlueTint = 255;
                    instance.fFadeBlackState = (float)FadeBlackState.None;
                }

                //and set it
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }
            else if (instance.fFadeBlackState == (float)FadeBlackState.FadeToBlack)
            {
                //decrement the colour tint
                instance.nRedTint -= instance.nTintStep;
                instance.nGreenTint -= instance.nTintStep;
                instance.nBlueTint -= instance.nTintStep;

                //clamp it
                if (instance.nRedTint < 0)
                {
                    instance.nRedTint = 0;
                    instance.nGreenTint = 0;
                    instance.nBlueTint = 0;
                    instance.fFadeBlackState = (float)FadeBlackState.None;
                    // Reaching black also hides the sprite, just as a finished fade-off does.
                    instance.bVisible = false;
                }

                //and set it
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }

        }
    }
}
