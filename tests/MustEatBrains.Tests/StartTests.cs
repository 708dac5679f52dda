/*
 * Checks that a fresh game reaches the title menu within five steps with its title font loaded.
 */
using MustEatBrains;
using Xunit;

namespace MustEatBrains.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartsAtTheTitleMenu()
        {
            using (var harness = new GameHarness())
            {
                harness.Step(5);
                Assert.Equal(GameState.TitleMenu, harness.Game.GameState);
                Assert.NotNull(harness.Game.GameContent.TitleFont);
            }
        }
    }
}
