/*
 * Failure codes numbered implicitly from Success = 0 in declaration order. Inserting a member
 * shifts every later value, so any value saved under the old numbering would then read as a
 * different code.
 */
namespace TSLHost
{
	public enum ErrorCode
	{
		Success = 0,
		InvalidPlatform,
		InvalidExePath,
		InvalidUserDataPath,
		InvalidConnectionManagerHost,
		InitSims3ServicesFail,
		HeapCreationFail,
		ResolveDataPathsFail,
		IncompatibleVersion,
		InvalidInstallation,
		BaseGameNotInstalled,
		DirtysockConnectionFail,
		InitDirtysockServicesFail,
		InvalidTitleParams,
		InvalidServiceRegistrar,
		InvalidHttpService,
		InvalidConnInstance,
		InvalidServiceHub,
		InvalidTelemetryManager,
		HttpServiceRegistration,
		InvalidContentManager,
		InvalidContentInfo,
		InvalidContentManifest,
		ContentReadFail,
		InstallContentFail,
		InvalidHttpURL,
		InvalidHttpURLLength,
		InvalidHttpTransactor,
		WriteToFileFail,
		InvalidSims3TelemetryManager,
		LogTelemetryEventFail,
		TelemetryDataReadFail,
		TelemetryFileSizeExceedsLimit,
		InvalidTelemetryFile,
		GameProcessNotFound,
		GameProcessCouldNotStart,
		/// <summary>
		/// ForwardExeError, ForwardExe_Permission and ForwardExe_FileNotFound are 36, 37 and 38;
		/// Unknown, last, is 40.
		/// </summary>
		ForwardExeError,
		ForwardExe_Permission,
		ForwardExe_FileNotFound,
		InitFail_Patching,
		Unknown
	}
}
