namespace Sims3Launcher
{
	/// <summary>
	/// The result of a refresh of the available patches. ErrorCode is 0 on success; otherwise it
	/// is the update manager's exit code, or -1 when it could not be reached.
	/// </summary>
	public class PatchListChangeEventArgs
	{
		public bool IsGameClientUpdate;
		public int ErrorCode;

		public PatchListChangeEventArgs(bool bGameClientUpdate, int errorCode)
		{
			IsGameClientUpdate = bGameClientUpdate;
			ErrorCode = errorCode;
		}
	}
}
