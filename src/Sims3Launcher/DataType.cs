/*
 * Five data categories; kCount, valued 5, is one past the last.
 */
namespace Sims3Launcher
{
	public enum DataType
	{
		kMedia = 0,
		kUploads,
		kDownloads,
		kPatches,
		kInstalled,
        kCount
	}
}
