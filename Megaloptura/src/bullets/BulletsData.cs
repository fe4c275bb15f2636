/*
 * Per-bullet values kept in each bullet instance's extra field.
 */
namespace bullets
{
    public class BulletsData
    {
        public int nFadeTimer;
        public int nBulletsSpawnCol;
    }
}
