/*
 * Error sources; the zero default is InitializationError, not UnknownError.
 */
namespace TSLHost
{
	public enum ErrorType
	{
		InitializationError,
		ConnectionError,
		FileTransferError,
		TelemetryError,
		ContentInstallError,
		ContentDownloadError,
		ContentUploadError,
		UnknownError
	}
}
