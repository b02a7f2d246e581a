/*
 * Parameterless callback types for game start, game exit and install exit.
 */
namespace Sims3Launcher
{
	public delegate void GameProcessStartedDelegate();

	public delegate void GameProcessExitedDelegate();

	public delegate void InstallExitedDelegate();

}
