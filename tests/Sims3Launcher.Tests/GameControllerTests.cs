using System;
using System.IO;
using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    [Collection("Launcher")]
    public class GameControllerTests
    {
        [Fact]
        public void EveryModeStopsAtTheDiscCheck()
        {
            // The native stand-in never finds a disc, so no mode reaches the game.
            GameController gc = GameController.Instance;
            foreach (GameController.GameMode mode in Enum.GetValues(typeof(GameController.GameMode)))
            {
                // The work file written for the game goes when the game is not started.
                string work = Path.GetTempFileName();
                Assert.Equal(GameController.GameLaunchResult.kDiscAuthFailed, gc.LaunchGameMode(work, mode));
                Assert.False(File.Exists(work));
            }
            Assert.Equal(GameController.GameLaunchResult.kDiscAuthFailed, gc.LaunchGame());
            Assert.False(gc.IsWaitingOnResponse);
            Assert.False(gc.HasGameResponse);
        }
    }
}
