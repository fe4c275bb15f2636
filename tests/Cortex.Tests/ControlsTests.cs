/*
 * Checks how CortexControls dispatches input, without the engine. A recording subclass registers
 * two pad functions and logs the names that ProcessInput activates instead of acting on them. The
 * constructor resets the global state and adds function lists for players one and two, so
 * ProcessInput has a current player's list to read.
 */
using System.Collections.Generic;
using Cortex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Cortex.Tests
{
    public class ControlsTests
    {
        class RecordingControls : CortexControls
        {
            public List<string> Activated = new List<string>();
            public override void DefaultControls()
            {
                CortexGlobals.AddFunction(Fired("Fire", true));
                CortexGlobals.AddFunction(Fired("Disabled", false));
            }
            public override void ActivateFunc(string sFuncName) { Activated.Add(sFuncName); }
        }

        /// <summary>
        /// A pad function with no inputs mapped counts as fired on every check.
        /// </summary>
        static GameFunction Fired(string sName, bool bAvailable)
        {
            GameFunction function = new GameFunction(sName, bAvailable, false, false);
            function.Mapping.bUsesGamePad = true;
            return function;
        }

        public ControlsTests()
        {
            TestState.Reset();
            foreach (PlayerIndex index in new[] { PlayerIndex.One, PlayerIndex.Two })
            {
                CortexGlobals.FuncLists.Add(new FunctionList() { nPlayerIndex = index });
            }
        }

        [Fact]
        public void ProcessInputActivatesTheCurrentPlayersFiredFunctions()
        {
            RecordingControls controls = new RecordingControls();
            controls.Initialize();
            // This function goes into player two's list and also counts as fired, yet it is not
            // activated while the first list is current.
            CortexGlobals.FuncLists[1].Functions.Add(Fired("Player two", true));

            controls.ProcessInput();
            // Disabled counts as fired but was registered as unavailable, so Fire is the only
            // function activated.
            Assert.Equal(new[] { "Fire" }, controls.Activated);

            // While bAcceptingInput is false, ProcessInput activates nothing, so the log keeps its
            // single entry.
            CortexGlobals.bAcceptingInput = false;
            controls.ProcessInput();
            Assert.Single(controls.Activated);
        }

        [Fact]
        public void KeysAndTriggersWithNothingPressedDoNotFire()
        {
            GameFunction trigger = new GameFunction("Right Trigger", true, false, false);
            trigger.MapXBoxButton(XBoxButtons.Trigger_Right, false);
            GameFunction space = new GameFunction("SpaceBar Input", true, false, false);
            space.MapToKey(Microsoft.Xna.Framework.Input.Keys.Space, false);
            // No key or trigger is held in the test process, so neither mapping reports
            // activation.
            Assert.False(trigger.CheckForActivation());
            Assert.False(space.CheckForActivation());
        }
    }
}
