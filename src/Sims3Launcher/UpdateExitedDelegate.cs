/*
 * Parameterless callback type for the exit of an update.
 */
namespace Sims3Launcher
{
	public delegate void UpdateExitedDelegate();
}
