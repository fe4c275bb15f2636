/*
 * Exercises sprite instances and animation: creating and removing instances through SpriteData,
 * fades driven by a brain, and how frame sequences advance under each animation style. Play builds
 * a sequence over frames 2 to 4 at 10 frames a second and advances it 0.1 s at a time, so each
 * step is one frame period. The returned array holds the start frame followed by the frame after
 * every step.
 */
using Cortex;
using Microsoft.Xna.Framework;
using Xunit;

namespace Cortex.Tests
{
    public class SpriteTests
    {
        [Fact]
        public void CreatedInstancesFollowTheFilesNumbersAndRemoveByIdOrIndex()
        {
            CortexSprite sprite = new CortexSprite();
            sprite.data.sID = "bullets";
            sprite.data.nFramesPerSec = 40;
            sprite.AddInstance(new SpriteInstance());
            sprite.AddInstance(new SpriteInstance());
            // The two instances added before Initialize get ids 0 and 1, so the created ones
            // follow with 2 and 3.
            sprite.Initialize();

            SpriteData data = sprite.data;
            // A created instance takes its rate from the data (40), sits at the given position,
            // starts visible and has no mailbox (-1).
            SpriteInstance a = data.CreateInstance("bullets_inst", 10, 20, 0, 0);
            SpriteInstance b = data.CreateInstance("bullets_inst", 30, 40, 0, 0);
            Assert.Equal(new[] { 0, 1, 2, 3 }, data.instances.ConvertAll(i => i.nID));
            Assert.Equal(new Vector2(10, 20), a.position);
            Assert.True(a.bVisible);
            Assert.Equal(-1, a.nMailbox);
            Assert.Equal(40, a.nFramesPerSec);

            data.RemoveInstance(a.nID);
            Assert.DoesNotContain(a, data.instances);
            // An id that matches no instance changes nothing, and the count stays at 3.
            data.RemoveInstance(99);
            Assert.Equal(3, data.instances.Count);
            // This goes by list position, not id: index 0 holds id 0, leaving ids 1 and 3 with b
            // at index 1.
            data.RemoveInstanceAt(0);
            Assert.Equal(new[] { 1, 3 }, data.instances.ConvertAll(i => i.nID));
            Assert.Same(b, data.instances[1]);
        }

        [Fact]
        public void FadesStartedWithoutAStepEnd()
        {
            SpriteInstance inst = new SpriteInstance();
            SpriteData data = new SpriteData();
            CortexBrain brain = new bonus.Brains();

            // A zero alpha tint gives the fade no step, and the loop stops after 100 calls in case
            // the fade never ends.
            inst.SetAlphaTint(0, 0, 0, 0);
            inst.fFadeState = 1;
            for (int i = 0; i < 100 && inst.fFadeState != 0; i++) { brain.Fading(ref data, ref inst); }
            Assert.Equal(0, inst.fFadeState);
            Assert.Equal(Color.White, inst.tint);

            inst.fFadeState = 2;
            for (int i = 0; i < 100 && inst.fFadeState != 0; i++) { brain.Fading(ref data, ref inst); }
            Assert.Equal(0, inst.fFadeState);
            Assert.False(inst.bVisible);
            Assert.Equal(0, inst.nAlphaTint);
        }

        static int[] Play(int nStyle, int nDirection, int nDelay, int nSteps)
        {
            SpriteSequence seq = new SpriteSequence() { sID = "walk", nStartFrame = 2, nEndFrame = 4,
                nAnimDirection = nDirection, nAnimationStyle = nStyle, nDelay = nDelay, nFramesPerSec = 10 };
            SpriteInstance inst = new SpriteInstance();
            inst.StartSequence(seq);
            int[] frames = new int[nSteps + 1];
            frames[0] = inst.nFrame;
            for (int i = 1; i <= nSteps; i++)
            {
                inst.Animate(0.1f);
                frames[i] = inst.nFrame;
            }
            return frames;
        }

        [Fact]
        public void SequencesPlayInTheirStyle()
        {
            // The group style stays on the start frame.
            Assert.Equal(new[] { 2, 2, 2 }, Play((int)AnimaStyles.group, 1, 0, 2));
            Assert.Equal(new[] { 2, 3, 4, 2, 3, 4, 2 }, Play((int)AnimaStyles.repeat, 1, 0, 6));
            // Direction 2 starts at the end frame, counts down and wraps back to 4.
            Assert.Equal(new[] { 4, 3, 2, 4, 3 }, Play((int)AnimaStyles.repeat, 2, 0, 4));
            // Pingpong turns at each end without showing the end frame twice.
            Assert.Equal(new[] { 2, 3, 4, 3, 2, 3, 4 }, Play((int)AnimaStyles.pingpong, 1, 0, 6));
            Assert.Equal(new[] { 2, 3, 4, 4, 4 }, Play((int)AnimaStyles.playonce, 1, 0, 4));
            // A delay of 200 ms at 10 frames a second holds the last frame for two more steps.
            Assert.Equal(new[] { 2, 3, 4, 2, 2, 2, 3 }, Play((int)AnimaStyles.timed_repeat, 1, 200, 6));
            // Here the hold falls after the turn at 4: frame 3 shows for three steps before the
            // sequence descends to 2.
            Assert.Equal(new[] { 2, 3, 4, 3, 3, 3, 2 }, Play((int)AnimaStyles.timed_pingpong, 1, 200, 6));
        }
    }
}
