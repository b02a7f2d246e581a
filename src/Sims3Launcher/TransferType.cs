/*
 * Enums that describe transfers: their direction, the events raised during them and their states,
 * plus result codes paired with text in TransferResult.
 */
namespace Sims3Launcher
{
	public enum TransferType : short
	{
		kUnspecified = 0,
		kDownload,
		kUpload,
		kMedia
	}

	public enum TransferEventType
	{
		kQueued = 0,
		kStarted,
		kProgress,
		kCompleted,
		kCancelled,
		kError
	}

	/// <summary>
	/// Starts at 1, so the default value 0 matches no member.
	/// </summary>
	public enum UpdateEventType : short
	{
		kAdded = 1,
		kRemoved,
		kUpdated,
		kAddedFromWatcher,
		kUpdating
	}

	/// <summary>
	/// States run 0 to 18 in declaration order, with kUndetermined as the default.
	/// </summary>
	public enum TransferState : short
	{
		kUndetermined = 0,
		kDownloading,
		kUploading,
		kReadyToInstall,
		kReadyToUpload,
		kReadyToDownload,
		kUploaded,
		kReadyToProcessMedia,
		kMediaQueued,
		kProcessingMedia,
		kMediaProcessed,
		kMediaProcessingFailed,
		kInstalled,
		kCancelled,
		kTransferError,
		kInstallError,
		kQueuedForUpload,
		kQueuedForDownload,
		kAwaitingMediaUpload
	}

	/// <summary>
	/// kSuccess is 0 and kCancelled is 1; every other code lies in 0x100 to 0x117, so code &gt;=
	/// kUnknownError separates failures from those two outcomes.
	/// </summary>
	public enum TransferResultCode : uint
	{
		kSuccess = 0,
		kCancelled = 1,
		kUnknownError = 0x100,
		kNetworkError = 0x101,
		kServerError = 0x102,
		kQuotaError = 0x103,
		kClientError = 0x104,
		kAlreadyUploaded = 0x105,
		kAuthenticationFailed = 0x106,
		kOpenArchiveError = 0x107,
		kUploadNetworkError = 0x108,
		kUploadServerError = 0x109,
		kUploadUnknownError = 0x10a,
		kMediaProcessingFailed = 0x10b,
		kAlreadyInstalled = 0x10c,
		kUnsupportedTypeDownload = 0x10d,
		kAssetNotFound = 0x10e,
		kAlreadyDownloaded = 0x10f,
		kTransferInProgress = 0x110,
		kUnknown = 0x111,
		kInfoZipFailed = 0x112,
		kDownloadNetworkError = 0x113,
		kDownloadSecurityError = 0x114,
		kDownloadServerError = 0x115,
		kDownloadUnknownError = 0x116,
		kFilesystemFull = 0x117
	}

	public struct TransferResult
	{
		public TransferResultCode errorCode;
		public string errorString;
	}
}
