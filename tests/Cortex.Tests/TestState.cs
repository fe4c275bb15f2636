using Cortex;
using Xunit;

// The engine keeps its state in static classes, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cortex.Tests
{
    /// <summary>
    /// Puts the engine's shared state back as a fresh program has it.
    /// </summary>
    public static class TestState
    {
        public static void Reset()
        {
            CortexGlobals.PlayAreas.Clear();
            CortexGlobals.AudioZones.Clear();
            CortexGlobals.Cameras.Clear();
            CortexGlobals.FuncLists.Clear();
            CortexGlobals.nPlayIndex = 0;
            CortexGlobals.bMenuActive = false;
            CortexGlobals.bAcceptingInput = true;
            CortexGlobals.sGameFile = "game.mind";
            CortexPostOffice.MailBoxes.Clear();
            CortexPostOffice.GlobalMailBox.Messages.Clear();
            CortexError.bError = false;
            CortexError.sErrorText = "";
        }
    }
}
