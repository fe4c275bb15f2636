namespace Cortex
{
    /// <summary>
    /// The base of the game's Controls.Brains. The engine calls Initialize once and ProcessInput
    /// every active frame; the game binds its functions in DefaultControls and acts on them in
    /// ActivateFunc.
    /// </summary>
    public abstract class CortexControls
    {
        public abstract void DefaultControls();
        public abstract void ActivateFunc(string sFuncName);

        public void Initialize()
        {
            DefaultControls();
        }

        /// <summary>
        /// Activates each function of the current player whose input fired this frame.
        /// </summary>
        public void ProcessInput()
        {
            if (!CortexGlobals.bAcceptingInput) { return; }

            for (int i = 0; i < CortexGlobals.FuncLists.Count; i++)
            {
                if (CortexGlobals.FuncLists[i].nPlayerIndex != CortexGlobals.nPlayerIndex) { continue; }

                for (int f = 0; f < CortexGlobals.FuncLists[i].Functions.Count; f++)
                {
                    GameFunction function = CortexGlobals.FuncLists[i].Functions[f];
                    if (function.CheckForActivation())
                    {
                        ActivateFunc(function.sFunction);
                    }
                }
            }
        }
    }
}
