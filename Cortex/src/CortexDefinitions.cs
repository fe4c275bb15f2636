using System.Linq;
using Microsoft.Xna.Framework;

namespace Cortex
{
    /// <summary>
    /// a state function taking data and an instance by reference
    /// </summary>
    public delegate void AtomataState<T1, T2>(ref T1 data, ref T2 Instance);

    /// <summary>
    /// Horizontal alignment
    /// </summary>
    public enum horzAlign
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of zero matches no alignment.
        /// </summary>
        left = 1,
        center,
        right
    }

    /// <summary>
    /// Vertical alignment
    /// </summary>
    public enum vertAlign
    {
        top = 1,
        center,
        bottom
    }

    /// <summary>
    /// fading
    /// </summary>
    public enum FadeState
    {
        /// <summary>
        /// Zero is None so that a newly created instance does no fading; brains store these values
        /// as floats and compare them after a cast.
        /// </summary>
        None = 0,
        FadeOn,
        FadeOff
    }

    /// <summary>
    /// fading to and from black
    /// </summary>
    public enum FadeBlackState
    {
        None = 0,
        FadeFromBlack,
        FadeToBlack
    }
}
