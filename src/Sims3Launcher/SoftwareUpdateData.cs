namespace Sims3Launcher
{
	/// <summary>
	/// One patch the update manager offers. The description is either a URL or plain text.
	/// </summary>
	public class SoftwareUpdateData
	{
		public string displayName;
		public string description;
		public bool isGameClientUpdate;
	}
}
