using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Cortex{
    /// <summary>
    /// Drives one sprite group each frame. It registers mailboxes once, applies group messages to
    /// every instance, then handles each instance's own messages, fades and Update. Subclasses
    /// supply setup, per-instance logic and handling for function types that are not a
    /// SpriteCommand.
    /// </summary>
    public abstract class CortexBrain{
        #region -=-=-=-=-=- CONSTRUCTORS -=-=-=-=-=-

        protected CortexBrain(){
        }

        #endregion

        /// <summary>
        /// Called once, on the first Think, after the group and instance mailboxes have been
        /// registered.
        /// </summary>
        public abstract void Initialize(ref SpriteData data);
        /// <summary>
        /// Called only on updates where the instance's TimeToUpdate returns true, after that
        /// update's fade steps have been applied.
        /// </summary>
        public abstract void Update(ref SpriteData data, ref SpriteInstance instance);

        /// <summary>
        /// Receives every message whose function type is not a SpriteCommand. For group-level
        /// messages the instance is null, so overrides must check it before use.
        /// </summary>
        public abstract void ProcessMessage(CortexMessage currMessage, ref SpriteData data, ref SpriteInstance instance);

        #region -=-=-=-=-=- VARIABLES -=-=-=-=-=-

        /// <summary>
        /// Held per brain object, not per SpriteData. Registration and Initialize happen only for
        /// the data passed to the first Think.
        /// </summary>
        private bool bFirstTime = true;

        #endregion

        #region -=-=-=-=-=- METHODS -=-=-=-=-=-

        #region SEEKER (LOOPs the AI logic - "Think" cycle)
        public void Think(ref SpriteData data){
            // first check to see if this is the first seed Think cycle
            if (bFirstTime){ // there should only be a single seed instance
                // register the seed data mailbox
                data.nMailbox = CortexPostOffice.RegisterMailbox(data.sID);

                // register all the instance mailboxes
                for (int i = 0; i < data.instances.Count; i++){
                    // Only instances present on the first Think get a mailbox here. Instances
                    // added later keep whatever nMailbox they already carry.
                    data.instances[i].nMailbox = CortexPostOffice.RegisterMailbox(data.instances[i].sInstID);
                }

                // Cleared before Initialize runs, so if Initialize throws, neither registration
                // nor Initialize is tried again.
                bFirstTime = false;

                // Allow the brain to do its own setup thing
                Initialize(ref data);
            }

            // before we do anything with messages, lets first cull global messages for this seed instance
            CortexPostOffice.RemoveGlobalMessages(data.sID);

            // lets read some mail - SEED must filter down DIRECT messages
            for (int i = 0; i < CortexPostOffice.MailBoxes[data.nMailbox].Messages.Count; i++){
                // Group messages are applied before any instance mailbox is read, so an instance
                // message in the same frame wins. A group hide followed by an instance show leaves
                // that instance visible.
                CortexMessage currMessage = CortexPostOffice.MailBoxes[data.nMailbox].Messages[i];
                switch (currMessage.nFuncType){
                    case (int)SpriteCommand.ShowSprite:
                        for (int j = 0; j < data.instances.Count; j++){
                            data.instances[j].bVisible = true;
                        }
                        break;

                    case (int)SpriteCommand.HideSprite:
                        for (int j = 0; j < data.instances.Count; j++){
                            data.instances[j].bVisible = false;
                        }
                        break;

                    // Case labels are not in numeric order: 3 is fade out, 4 fade in, 5 fade out
                    // black, 6 fade in black.
                    case (int)SpriteCommand.FadeOn:
                        for (int j = 0; j < data.instances.Count; j++){
                            // Only 1 to 255 replaces the step; 0 or a value out of range keeps the
                            // instance's previous nTintStep. Example: a step of 15 from 0 reaches
                            // 255 after 17 updates and ends the fade on the 18th.
                            if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                data.instances[j].nTintStep = currMessage.nParamA;
                            }

                            data.instances[j].fFadeState = (float)FadeState.FadeOn;
                        }
                        break;
                    case (int)SpriteCommand.FadeOff:
                        for (int j = 0; j < data.instances.Count; j++){
                            if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                data.instances[j].nTintStep = currMessage.nParamA;
                            }

                            data.instances[j].fFadeState = (float)FadeState.FadeOff;
                        }
                        break;
                    case (int)SpriteCommand.FadeFromBlack:
                        for (int j = 0; j < data.instances.Count; j++){
                            // check for the tint step and set it if needed
                            if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                data.instances[j].nTintStep = currMessage.nParamA;
                            }

                            data.instances[j].fFadeBlackState = (float)FadeBlackState.FadeFromBlack;
                        }
                        break;
                    case (int)SpriteCommand.FadeToBlack:
                        for (int j = 0; j < data.instances.Count; j++){
                            // check for the tint step and set it if needed
                            if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                data.instances[j].nTintStep = currMessage.nParamA;
                            }

                            data.instances[j].fFadeBlackState = (float)FadeBlackState.FadeToBlack;
                        }
                        break;
                    // Move adds the whole-number nParamA and nParamB to the position. Scale and
                    // sort depth below overwrite their values with the float parameters instead.
                    case (int)SpriteCommand.Move:
                        for (int j = 0; j < data.instances.Count; j++){
                            // perform move
                            data.instances[j].position.X += currMessage.nParamA;
                            data.instances[j].position.Y += currMessage.nParamB;
                        }
                        break;
                    case (int)SpriteCommand.Scale:
                        for (int j = 0; j < data.instances.Count; j++){
                            // perform scale
                            data.instances[j].scale.X = currMessage.fParamA;
                            data.instances[j].scale.Y = currMessage.fParamB;
                        }
                        break;
                    case (int)SpriteCommand.ChangeDepth:
                        for (int j = 0; j < data.instances.Count; j++){
                            // perform sort
                            data.instances[j].fSortDepth = currMessage.fParamA;
                        }
                        break;
                    default:
                        // send this to the instance processor

                        // SPECIAL NOTE:  At this level we are only dealing with direct messages
                        //                our other option is to pass in a blank sprite instance
                        SpriteInstance tempInstance = null;
                        ProcessMessage(currMessage, ref data, ref tempInstance);
                        break;
                }
            }

            // now clear the mailbox
            CortexPostOffice.EmptyMailbox(data.nMailbox);

            // lets process the instances - loop through all instances
            for (int i = 0; i < data.instances.Count; i++){
                SpriteInstance spriteInstance = data.instances[i];

                // also first cut out global messages so they are not in the instance mailbox
                CortexPostOffice.RemoveGlobalMessages(spriteInstance.sInstID);

                // first lets go through the instance mailbox
                if (spriteInstance.nMailbox != -1){
                    // lets read the mail
                    for (int j = 0; j < CortexPostOffice.MailBoxes[spriteInstance.nMailbox].Messages.Count; j++){
                        CortexMessage currMessage = CortexPostOffice.MailBoxes[spriteInstance.nMailbox].Messages[j];
                        switch (currMessage.nFuncType){
                            case (int)SpriteCommand.ShowSprite:
                                spriteInstance.bVisible = true;
                                break;

                            case (int)SpriteCommand.HideSprite:
                                spriteInstance.bVisible = false;
                                break;

                            case (int)SpriteCommand.FadeOn:
                                // check for the tint step and set it if needed
                                if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                    // ProcessMessage may reassign spriteInstance through ref. This
                                    // write goes to the list entry, while the rest of the frame
                                    // uses spriteInstance.
                                    data.instances[i].nTintStep = currMessage.nParamA;
                                }

                                spriteInstance.fFadeState = (float)FadeState.FadeOn;
                                break;
                            case (int)SpriteCommand.FadeOff:
                                // check for the tint step and set it if needed
                                if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                    data.instances[i].nTintStep = currMessage.nParamA;
                                }

                                spriteInstance.fFadeState = (float)FadeState.FadeOff;
                                break;
                            case (int)SpriteCommand.FadeFromBlack:
                                // check for the tint step and set it if needed
                                if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                    data.instances[i].nTintStep = currMessage.nParamA;
                                }

                                spriteInstance.fFadeBlackState = (float)FadeBlackState.FadeFromBlack;
                                break;
                            case (int)SpriteCommand.FadeToBlack:
                                // check for the tint step and set it if needed
                                if (currMessage.nParamA > 0 && currMessage.nParamA < 256){
                                    data.instances[i].nTintStep = currMessage.nParamA;
                                }

                                spriteInstance.fFadeBlackState = (float)FadeBlackState.FadeToBlack;
                                break;
                            case (int)SpriteCommand.Move:
                                // perform move
                                spriteInstance.position.X += currMessage.nParamA;
                                spriteInstance.position.Y += currMessage.nParamB;
                                break;
                            case (int)SpriteCommand.Scale:
                                // perform scale
                                spriteInstance.scale.X = currMessage.fParamA;
                                spriteInstance.scale.Y = currMessage.fParamB;
                                break;
                            case (int)SpriteCommand.ChangeDepth:
                                // perform sort
                                spriteInstance.fSortDepth = currMessage.fParamA;
                                break;
                            default:
                                // send this to the instance processor
                                ProcessMessage(currMessage, ref data, ref spriteInstance);
                                break;
                        }
                    }

                    // now clear the mailbox
                    CortexPostOffice.EmptyMailbox(spriteInstance.nMailbox);
                }

                // now do logic processing for this instance
                // check if we need to run the update logic for this instance - according to the elapsed game time
                if (spriteInstance.TimeToUpdate((float)data.gameTime.ElapsedGameTime.TotalSeconds)){
                    // first see if we need to do any fading
                    if (spriteInstance.fFadeState != (float)FadeState.None){
                        // Fades advance once per timed update, not once per frame, so fade length
                        // depends on the update interval. If both fade states are set, red, green
                        // and blue move two steps per update.
                        Fading(ref data, ref spriteInstance);
                    }
                    
                    // then see if we need to do any black fading
                    if (spriteInstance.fFadeBlackState != (float)FadeBlackState.None){
                        BlackFading(ref data, ref spriteInstance);
                    }
                    
                    // process the instance
                    Update(ref data, ref spriteInstance);
                }
            }
        }
        #endregion

        #region FADING
        public void Fading(ref SpriteData data, ref SpriteInstance instance){
            if (instance.fFadeState == (float)FadeState.FadeOn){
                // make sure were visible
                instance.bVisible = true;

                // increment the red,green,blue tint
                instance.nRedTint   += instance.nTintStep;
                instance.nGreenTint += instance.nTintStep;
                instance.nBlueTint  += instance.nTintStep;
                instance.nAlphaTint += instance.nTintStep;

                // now see if tint is greater than 255
                if (instance.nAlphaTint > 255){
                    // Only alpha is tested, and the byte casts below keep only the low 8 bits.
                    // Red, green or blue starting above alpha could pass 255 and wrap before this
                    // clamp is reached.
                    instance.nRedTint   = 255;
                    instance.nGreenTint = 255;
                    instance.nBlueTint  = 255;
                    instance.nAlphaTint = 255;
                    instance.fFadeState = (float)FadeState.None;
                }

                // now update the instance tint values
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }else if (instance.fFadeState == (float)FadeState.FadeOff){
                // decrement the red,green,blue tint
                instance.nRedTint -= instance.nTintStep;
                instance.nGreenTint -= instance.nTintStep;
                instance.nBlueTint -= instance.nTintStep;
                instance.nAlphaTint -= instance.nTintStep;

                // now see if tint is less than 0
                if (instance.nAlphaTint < 0){
                    // Example: a step of 15 from 255 reaches 0 after 17 updates. The 18th goes to
                    // -15, which hides the sprite and ends the fade.
                    instance.bVisible = false;

                    instance.nRedTint = 0;
                    instance.nGreenTint = 0;
                    instance.nBlueTint = 0;
                    instance.nAlphaTint = 0;
                    instance.fFadeState = (float)FadeState.None;
                }

                // now update the instance tint values
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }
        }
        #endregion

        #region BLACK FADING
        public void BlackFading(ref SpriteData data, ref SpriteInstance instance){
            // Black fades change only red, green and blue. Alpha is kept, so the sprite darkens or
            // brightens without becoming transparent.
            if (instance.fFadeBlackState == (float)FadeBlackState.FadeFromBlack){
                // make sure were visible
                instance.bVisible = true;

                // increment the red,green,blue tint
                instance.nRedTint += instance.nTintStep;
                instance.nGreenTint += instance.nTintStep;
                instance.nBlueTint += instance.nTintStep;

                // now see if tint is greater than 255
                if (instance.nRedTint > 255){
                    // Keyed on red alone; green and blue are set to the same end value.
                    instance.nRedTint = 255;
                    instance.nGreenTint = 255;
                    instance.nBlueTint = 255;
                    instance.fFadeBlackState = (float)FadeBlackState.None;
                }

                // now update the instance tint values
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }else if (instance.fFadeBlackState == (float)FadeBlackState.FadeToBlack){
                // decrement the red,green,blue tint
                instance.nRedTint -= instance.nTintStep;
                instance.nGreenTint -= instance.nTintStep;
                instance.nBlueTint -= instance.nTintStep;

                // now see if tint is less than 0
                if (instance.nRedTint < 0){
                    instance.nRedTint = 0;
                    instance.nGreenTint = 0;
                    instance.nBlueTint = 0;
                    instance.fFadeBlackState = (float)FadeBlackState.None;

                    // Finishing a black fade out also hides the sprite, even though its alpha was
                    // never lowered.
                    instance.bVisible = false;
                }

                // now update the instance tint values
                instance.SetAlphaTint((byte)instance.nRedTint, (byte)instance.nGreenTint, (byte)instance.nBlueTint, (byte)instance.nAlphaTint);
            }
        }
        #endregion

        #endregion
    }
}
