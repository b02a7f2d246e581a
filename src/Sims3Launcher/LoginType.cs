/*
 * Two login kinds; kExchange is zero, so it is the default.
 */
namespace Sims3Launcher
{
	public enum LoginType
	{
		kExchange = 0,
		kStore = 1
	}
}
