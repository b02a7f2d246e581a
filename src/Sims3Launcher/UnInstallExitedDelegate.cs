/*
 * Parameterless callback type for the exit of an uninstall.
 */
namespace Sims3Launcher
{
	public delegate void UnInstallExitedDelegate();
}
