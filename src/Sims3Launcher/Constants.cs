/*
 * Holds a group name and a file extension as compile-time string constants.
 */
namespace Sims3Launcher
{
	static class Constants
	{
		public const string kGroupName = "SimsMedievalLauncher";
		public const string kSims3PacExt = ".sims3pack";
	}
}
