/*
 * Value-type progress snapshot: bytes moved, bytes total and a whole-number percentage.
 */
namespace Sims3Launcher
{
	public struct TransferProgressEventArgs
	{
		public long BytesTransferred;
		public long BytesTotal;
		public int PercentageTransferred;
	}
}
