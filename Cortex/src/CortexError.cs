using System;

namespace Cortex
{
    /// <summary>
    /// Collects error messages and shows them when the engine gives up.
    /// </summary>
    public static class CortexError
    {
        public static bool bError = false;
        public static string sErrorText = "";

        public static void Post(string sMessage)
        {
            sErrorText += sMessage + Environment.NewLine;
            bError = true;
        }

        /// <summary>
        /// Shows the posted messages on standard error and ends the program.
        /// </summary>
        public static void DisplayError()
        {
            Console.Error.Write(" Cortex error:" + Environment.NewLine + sErrorText);
            Environment.Exit(1);
        }

        public static void DisplayError(Exception ex)
        {
            Console.Error.Write(" Cortex error:" + Environment.NewLine + sErrorText + ex.ToString() + Environment.NewLine);
            Environment.Exit(1);
        }
    }
}
