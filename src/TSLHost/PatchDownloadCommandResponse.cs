namespace TSLHost
{
	/// <summary>
	/// The order sets the values, so new responses go at the end.
	/// </summary>
	public enum PatchDownloadCommandResponse
	{
		kDCR_Unknown,			// Unknown response
		kDCR_Ready,				// Ready
		kDCR_Downloading,		// Already downloading
		kDCR_Started,			// Started downloading
		kDCR_Paused,			// Already paused
		kDCR_Resumed,			// Resumed download
		kDCR_Canceled,			// Canceled download
		kDCR_DiskFullError,		// Download paused due to disk full
		kDCR_FileWriteError,	// Download paused due to error writing to file
		kDCR_NetworkError,		// Download paused due to network failure
		kDCR_Error				// Other type of downloader error
	}
}
