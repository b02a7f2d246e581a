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
                Assert.Equal(GameController.GameLaunchResult.kDiscAuthFailed, gc.LaunchGameMode(Path.GetTempFileName(), mode));
            }
            Assert.Equal(GameController.GameLaunchResult.kDiscAuthFailed, gc.LaunchGame());
            Assert.False(gc.IsWaitingOnResponse);
            Assert.False(gc.HasGameResponse);
        }

        [Fact]
        public void ReadsTheResponseTheGameWroteBack()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new string[] { "1 /my files/a.Sims3Pack", "0 file could not be opened" });

            string[] response = GameController.ReadGameResponse(file);
            File.Delete(file);

            // The panels split each line once: the flag, then a path that may hold spaces.
            Assert.Equal(2, response.Length);
            Assert.Equal(new string[] { "1", "/my files/a.Sims3Pack" }, response[0].Split(new char[] { ' ' }, 2));
            Assert.StartsWith("0 ", response[1]);
        }
    }
}
