using System;
using System.Collections.Generic;

namespace Cortex
{
    public class CortexMessage
    {
        public string sTo;
        public string sFrom;
        public int nMsgType;
        public int nFuncType;
        public string sParamA;
        public string sParamB;
        public int nParamA;
        public int nParamB;
        public float fParamA;
        public float fParamB;
    }

    public class CortexMailbox
    {
        /// <summary>
        /// Null once the box has been removed.
        /// </summary>
        public string sID;
        public List<CortexMessage> Messages = new List<CortexMessage>();
    }

    /// <summary>
    /// Delivers mail between the engine and the brains. Boxes are named, names match without
    /// regard to case, and a box keeps its index for as long as the program runs.
    /// </summary>
    public static class CortexPostOffice
    {
        public static List<CortexMailbox> MailBoxes = new List<CortexMailbox>();
        public static CortexMailbox GlobalMailBox = new CortexMailbox() { sID = "global" };

        private static int FindMailbox(string sID)
        {
            for (int i = 0; i < MailBoxes.Count; i++)
            {
                if (MailBoxes[i].sID != null && string.Compare(MailBoxes[i].sID, sID, true) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the index of the box with this name, making it first if there is none.
        /// </summary>
        public static int RegisterMailbox(string sID)
        {
            int nIndex = FindMailbox(sID);
            if (nIndex != -1) { return nIndex; }

            CortexMailbox newBox = new CortexMailbox();
            newBox.sID = sID;
            MailBoxes.Add(newBox);
            return MailBoxes.Count - 1;
        }

        /// <summary>
        /// The box stays in its place, empty and nameless, so every other index stays valid.
        /// </summary>
        public static void RemoveMailbox(string sID)
        {
            int nIndex = FindMailbox(sID);
            if (nIndex == -1) { return; }

            MailBoxes[nIndex].Messages.Clear();
            MailBoxes[nIndex].sID = null;
        }

        public static void EmptyMailbox(int nMailbox)
        {
            MailBoxes[nMailbox].Messages.Clear();
        }

        /// <summary>
        /// Takes out of the global box what sID sent, so a broadcast stands until its sender's
        /// next turn.
        /// </summary>
        public static void RemoveGlobalMessages(string sID)
        {
            GlobalMailBox.Messages.RemoveAll(msg => string.Compare(msg.sFrom, sID, true) == 0);
        }

        /// <summary>
        /// Mail to "global" goes to the global box; mail to a name no box has is dropped.
        /// </summary>
        public static void SendMail(string sTo, string sFrom, int nMsgType, int nFuncType,
            string sParamA = null, string sParamB = null, int nParamA = 0, int nParamB = 0,
            float fParamA = 0.0f, float fParamB = 0.0f)
        {
            CortexMessage newMessage = new CortexMessage();
            newMessage.sTo = sTo;
            newMessage.sFrom = sFrom;
            newMessage.nMsgType = nMsgType;
            newMessage.nFuncType = nFuncType;
            newMessage.sParamA = sParamA;
            newMessage.sParamB = sParamB;
            newMessage.nParamA = nParamA;
            newMessage.nParamB = nParamB;
            newMessage.fParamA = fParamA;
            newMessage.fParamB = fParamB;

            if (string.Compare(sTo, "global", true) == 0)
            {
                GlobalMailBox.Messages.Add(newMessage);
                return;
            }

            int nIndex = FindMailbox(sTo);
            if (nIndex != -1)
            {
                MailBoxes[nIndex].Messages.Add(newMessage);
            }
        }
    }
}
