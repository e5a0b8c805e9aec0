/*
 * Runs the Examples scene and checks its tween targets by their printed positions, rotations and
 * scales at two moments: 0.8 s after the load and 1 s after that.
 */
using Xunit;

namespace Program.Tests
{
    /// <summary>The tween examples move, rotate and scale their targets.</summary>
    public class ExamplesTests : PlayerTest
    {
        [Fact]
        public void TweenExamples_MoveRotateAndScaleTheirTargets()
        {
            Start();
            string half = Play("load Examples", "wait 0.8");
            Assert.Contains("Examples/CubeA: sprite cube at (-5, 2, 0)", half);
            Assert.Contains("Examples/CubeB: sprite cube at (-3, 2, 0)", half);
            Assert.Contains("Examples/Target: sprite cube at (4, 2, 0) rotation (0, 135, 0) scale (1, 1, 1)", half);
            // One second on, Target has moved from x 4 to x 5 and its y scale has dropped to 0.2,
            // while its rotation is unchanged.
            Assert.Contains("Examples/Target: sprite cube at (5, 2, 0) rotation (0, 135, 0) scale (1, 0.2, 1)", Play("wait 1"));
        }
    }
}
