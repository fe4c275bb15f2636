/*
 * Plain holder of three public integer fields, nSpawnColumn, nDeathClock and nPausing, with no
 * logic of its own.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Cortex;

namespace pigbug
{
    public class PigBugData
    {
        public int nSpawnColumn;
        public int nDeathClock;
        public int nPausing;
    }
}
