/*
 * Checks the mailbox registry kept in CortexPostOffice's static state. Names resolve without
 * regard to case, both when registering and when sending. Mail to an unknown name goes nowhere,
 * and mail to "global" waits in one shared box until its sender's messages are removed. Removed
 * boxes keep their slots, so other indices stay valid.
 */
using Cortex;
using Xunit;

namespace Cortex.Tests
{
    public class PostOfficeTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the static boxes are reset before every
        /// one.
        /// </summary>
        public PostOfficeTests() { TestState.Reset(); }

        [Fact]
        public void NamesMatchWithoutRegardToCase()
        {
            int nBox = CortexPostOffice.RegisterMailbox("cortex");
            Assert.Equal(nBox, CortexPostOffice.RegisterMailbox("Cortex"));

            // The mail is addressed to "CORTEX" yet lands in the box registered as "cortex", so
            // lookup at send time ignores case as well.
            CortexPostOffice.SendMail("CORTEX", "Logo", 1, 1, null, null, 1);
            Assert.Single(CortexPostOffice.MailBoxes[nBox].Messages);
            Assert.Equal(1, CortexPostOffice.MailBoxes[nBox].Messages[0].nParamA);
        }

        [Fact]
        public void GlobalMailStandsUntilItsSendersNextTurn()
        {
            int nBox = CortexPostOffice.RegisterMailbox("beetle");
            // Mail addressed to "global" goes to GlobalMailBox and never to a registered box such
            // as "beetle".
            CortexPostOffice.SendMail("global", "flashfade", 1, 0, "kaboom");
            CortexPostOffice.SendMail("global", "bullets", 1, 0, null);

            Assert.Empty(CortexPostOffice.MailBoxes[nBox].Messages);
            Assert.Equal(2, CortexPostOffice.GlobalMailBox.Messages.Count);

            // Removal matches the sender, not a recipient, so "beetle" removes nothing and
            // "flashfade" removes only its own message.
            CortexPostOffice.RemoveGlobalMessages("beetle");
            Assert.Equal(2, CortexPostOffice.GlobalMailBox.Messages.Count);
            CortexPostOffice.RemoveGlobalMessages("flashfade");
            Assert.Single(CortexPostOffice.GlobalMailBox.Messages);
            Assert.Equal("bullets", CortexPostOffice.GlobalMailBox.Messages[0].sFrom);
        }

        [Fact]
        public void MailToAnUnknownNameIsDropped()
        {
            int nBox = CortexPostOffice.RegisterMailbox("pusher");
            // "pushers" differs from the registered "pusher" by one letter, so the mail reaches
            // neither that box nor the global box.
            CortexPostOffice.SendMail("pushers", "megabug", 1, 0, "We hit a bug");
            Assert.Empty(CortexPostOffice.MailBoxes[nBox].Messages);
            Assert.Empty(CortexPostOffice.GlobalMailBox.Messages);
        }

        [Fact]
        public void RemovalKeepsOtherIndicesAndEmptyClearsOneBox()
        {
            int nFirst = CortexPostOffice.RegisterMailbox("tinter");
            int nGone = CortexPostOffice.RegisterMailbox("soundfx_inst");
            int nLast = CortexPostOffice.RegisterMailbox("music_inst");

            CortexPostOffice.SendMail("soundfx_inst", "Controls", 0, 0, "x");
            CortexPostOffice.RemoveMailbox("soundfx_inst");
            // After removal the name no longer delivers, and the removed slot also holds none of
            // the mail sent before it was removed.
            CortexPostOffice.SendMail("soundfx_inst", "Controls", 0, 0, "y");
            CortexPostOffice.SendMail("music_inst", "Controls", 0, 0, "z");
            CortexPostOffice.SendMail("tinter", "Controls", 0, 0, "w");

            // The removed slot can still be indexed, and "music_inst" keeps its original index.
            Assert.Empty(CortexPostOffice.MailBoxes[nGone].Messages);
            Assert.Equal("z", CortexPostOffice.MailBoxes[nLast].Messages[0].sParamA);
            Assert.Equal(nFirst, CortexPostOffice.RegisterMailbox("TINTER"));

            // Registering the name again makes a new box, and the old index stays unused.
            int nAgain = CortexPostOffice.RegisterMailbox("soundfx_inst");
            Assert.NotEqual(nGone, nAgain);

            // EmptyMailbox works by index and clears only that box, so the "z" in music_inst
            // remains.
            CortexPostOffice.EmptyMailbox(nFirst);
            Assert.Empty(CortexPostOffice.MailBoxes[nFirst].Messages);
            Assert.Single(CortexPostOffice.MailBoxes[nLast].Messages);
        }
    }
}
