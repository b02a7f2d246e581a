using System.Runtime.InteropServices;

namespace Sims3Launcher
{
  /// <summary>
  /// Raised with a copy of the error, because ErrorInfo is a struct.
  /// </summary>
  public delegate void ErrorEventHandler(ErrorInfo mssg);



  /************  ErrorEventHandler declarations and ErrorInfo  ***************/

	// ErrorInfo
	public struct ErrorInfo
	{
    // A type value that represents the source of the error
		public TSLHost.ErrorType mType;

    // The code number of the error
		public TSLHost.ErrorCode mCode;

    //  The error description
		[MarshalAs(UnmanagedType.LPStr)]
		public string mErrString;
	};

  /*****************************************************************************/
}
