namespace TSLHost
{
	/// <summary>
	/// kIR_Error is 0, so a default value reads as an error.
	/// </summary>
	public enum PatchInstallResponse
	{
		kIR_Error,			// Unknown Response
		kIR_Ready,			// Installer is ready
		kIR_Started,		// Already initialized, start installing
		kIR_Waiting			// Waiting for download to complete
	}
}
