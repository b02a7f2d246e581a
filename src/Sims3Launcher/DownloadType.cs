/*
 * Kinds of id a download can carry; kUnspecified is zero, the default.
 */
namespace Sims3Launcher
{
	public enum DownloadType
	{
		kUnspecified = 0,
		kAssetId,
		kOfbId
	}
}
