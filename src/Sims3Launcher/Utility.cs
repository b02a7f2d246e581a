/*
 * Static helpers used across the launcher: checks that XML is well-formed, matches http/https
 * URLs, formats locale strings, maps content types to filter groups, cleans up file names, moves
 * files without clobbering existing ones, and waits for background workers. Several of them wrap
 * native calls: CRC64 and header transforms in TSLHost.dll, wininet's connectivity check, and
 * copying and freeing buffers allocated on the native side. Every member is static; the class only
 * groups these functions.
 */
using System;
using System.IO;
using System.Web;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Windows.Forms;

namespace Sims3Launcher
{
    sealed class Utility
    {
        [Flags] private enum InternetGetConnectedStateFlags { INTERNET_CONNECTION_MODEM = 1, INTERNET_CONNECTION_LAN = 2, INTERNET_CONNECTION_PROXY = 4, INTERNET_CONNECTION_RAS_INSTALLED = 16, INTERNET_CONNECTION_OFFLINE = 32, INTERNET_CONNECTION_CONFIGURED = 64 }
        /// <summary>
        /// The native side reads length bytes of the array.
        /// </summary>
        [DllImport( "TSLHost.dll", CallingConvention = CallingConvention.Cdecl )] private static extern ulong ContentManager_CalculateCRC64( [In] byte[] pData, int length, ulong initValue, [In, MarshalAs( UnmanagedType.I1 )] bool bFinalize );
        /// <summary>
        /// The buffer is marshalled [In, Out], so the native call rewrites the header bytes in
        /// place.
        /// </summary>
        [DllImport( "TSLHost.dll", CallingConvention = CallingConvention.Cdecl )][return: MarshalAs( UnmanagedType.I1 )] private static extern bool ContentManager_TransformHeaderData( [In, Out] byte[] pData, int length );
        [DllImport( "wininet.dll", SetLastError = true )][return: MarshalAs( UnmanagedType.Bool )] private static extern bool InternetGetConnectedState( out InternetGetConnectedStateFlags Description, int ReservedValue );

        public static bool VerifyWellFormedXml( string xml )
        {
            // Any exception at all, including ArgumentNullException for a null string, yields
            // false rather than propagating.
            bool isWellFormed = true;
            try
            {
                MemoryStream ms = new MemoryStream( Encoding.UTF8.GetBytes( xml ) );
                XmlDocument doc = new XmlDocument();
                doc.Load( ms );
            }
            catch ( XmlException )
            {
                isWellFormed = false;
            }
            catch ( Exception )
            {
                isWellFormed = false;
            }
            return isWellFormed;
        }

        public static bool IsValidUrl( string url )
        {
            // Null or empty input returns false without building the regex.
            if ( string.IsNullOrEmpty( url ) ) { return false; }

            // WACK -> valid URL should be alpha-numeric that may contain special characters
            // here, at least http:// or https:// string should be present

            // Compiled regex will be faster for evaluation; so we use compiled
            Regex target = new Regex( "^https?://([\\w-]+\\.)+[\\w-]+(:[0-9]+)?(/[\\w-.]+)*\\??(([\\w-.]+=[\\w-.]+)?&?)*$",
                                        RegexOptions.Compiled );

            return target.IsMatch( url );
        }

        public static string GetLocaleJavaString()
        {
            var culture = AppManager.CurrentUICulture;

            var locale = new StringBuilder( culture.Name );
            // Converts the culture name to underscore form, so "en-US" becomes "en_US".
            locale.Replace( '-', '_' );

            return locale.ToString();
        }

        public static bool DoesFilterMatch( ContentType filter, ContentItemBase item ) 
        {
            // kAll matches every item without reading it. For other filters, item must not be
            // null.
            if ( filter == ContentType.kAll ) { return true; }

            bool rtnVal = false;

            // Each filter accepts its own type plus related types, and some kPreset items chosen
            // by SubType. A filter with no case returns false.
            switch ( filter )
            {
                case ContentType.kSim:
                    rtnVal = (ContentType.kSim == item.Type || // can be either a sim content
                                ContentType.kHousehold == item.Type || // household content
                                ContentType.kCASPart == item.Type ||
                                ContentType.kHairColorInfo == item.Type ||
                                ContentType.kSkin == item.Type ||
                                ( ContentType.kPreset == item.Type && 3 == item.SubType ) ); // or a default replacement
                    break;

                case ContentType.kObject:
                    rtnVal = ( ContentType.kObject == item.Type || // can be either a object content
                                ( ContentType.kPreset == item.Type && 1 == item.SubType ) || // or a save game or 
                                ( ContentType.kPreset == item.Type && 2 == item.SubType ) ); // or a room
                    break;

                case ContentType.kPattern:
                    rtnVal = ( ContentType.kPattern == item.Type ||
                                ContentType.kCASColorInfo == item.Type ||
                                ContentType.kObjectColorInfo == item.Type ||
                                ( ContentType.kPreset == item.Type && 0 == item.SubType ) );  // or a color replacement
                    break;

                case ContentType.kLot:
                    rtnVal = ( ContentType.kLot == item.Type || ContentType.kWorld == item.Type );
                    break;

                case ContentType.kScreenShotImage:
                    rtnVal = ( ContentType.kScreenShotImage == item.Type );
                    break;

                case ContentType.kVideo:
                    rtnVal = ( ContentType.kVideo == item.Type );
                    break;

                default:
                    rtnVal = false;
                    break;
            }
            return rtnVal;
        }

        /// <summary>
        /// Verifies whether system is connected to internet.
        /// </summary>
        /// <returns>True if connected to internet, otherwise false.</returns>
        public static bool IsConnectedToInternet()
        {
            // Verify whether internet connectivity is there or not
            InternetGetConnectedStateFlags flags;
            // Only the call's return value is used; the connection-type flags are ignored.
            return InternetGetConnectedState( out flags, 0 );
        }

        public static bool ContainsInvalidFilenameChars( string filename )
        {
            // Null or empty names count as invalid.
            if ( null == filename || string.Empty == filename )
            {
                return true;
            }

            return ( -1 != filename.IndexOfAny(Path.GetInvalidFileNameChars()) ) ;
        }

        public static string GenerateValidFilenameFromInvalid( string filename )
        {
            // Removes every character in Path.GetInvalidFileNameChars: "a:b?" becomes "ab". A null
            // filename throws here.
            StringBuilder rtnValue = new StringBuilder( filename.Length );

            foreach ( char c in filename.ToCharArray() )
            {
                bool bMatchFound = false;

                foreach ( char invalidc in Path.GetInvalidFileNameChars() )
                {
                    if ( c == invalidc )
                    {
                        bMatchFound = true;
                        break;
                    }
                }

                if ( !bMatchFound )
                {
                    rtnValue.Append( c );
                }
            }

            string strRtn = rtnValue.ToString();
            // If every character was removed, as with "::", the result is "_" so the name is never
            // empty.
            if ( null == strRtn || string.Empty == strRtn )
            {
                strRtn = "_"; // put something there:
            }

            return strRtn;
        }

        internal static bool MoveFile( string src, string dst, bool bOverWrite )
        {
            try
            {
                if ( !File.Exists( src ) )
                {
                    Log.LogMessage( "Cannot Move file {0}, it doesn't exist", src );
                    return false;
                }

                if ( string.IsNullOrEmpty( dst ) )
                {
                    Log.LogMessage( "Invalid dst" );
                    return false;
                }

                // A case-insensitive match of src and dst counts as success without touching the
                // file.
                if ( string.Compare( src, dst, true ) == 0 )
                {
                    return true;
                }

                string dstDir = Path.GetDirectoryName( dst );
                if ( !Directory.Exists( dstDir ) )
                {
                    // Missing destination folders are created before the move.
                    Directory.CreateDirectory( dstDir );
                }

                string dstFile = dst;
                if ( File.Exists( dstFile ) )
                {
                    if ( bOverWrite )
                    {
                        File.Delete( dstFile );
                    }
                    else
                    {
                        // Without overwrite, a number is appended before the extension until a
                        // free name is found: if "x.txt" exists, "x0.txt" is tried, then "x1.txt",
                        // and so on.
                        uint toAdd = 0;
                        string format = Path.GetFileNameWithoutExtension( dstFile ) + "{0}" + Path.GetExtension( dstFile );
                        string newName;
                        do
                        {
                            newName = string.Format( format, toAdd++ );
                            dstFile = Path.Combine( dstDir, newName );
                        }
                        while ( File.Exists( dstFile ) );
                    }
                }

                File.Move( src, dstFile );

                return true;
            }
            catch ( Exception e )
            {
                // Every failure is logged and returned as false; no exception reaches the caller.
                Log.LogMessage( string.Format( "Error moving file {0} to {1}", src, dst ), e );
                return false;
            }
        }

        // for Unmanaged call
        public static ulong CalculateCRC64( byte[] dataBuffer, int numBytes, ulong initVal, bool bFinalize )
        {
            // Copies exactly numBytes into a fresh array, so the native side, which reads length
            // bytes, never sees bytes past numBytes. numBytes must not exceed dataBuffer.Length.
            byte[] dataToSend = new byte[numBytes];
            for ( int i = 0; i < numBytes; i++ )
            {
                dataToSend[i] = dataBuffer[i];
            }

            // initVal and bFinalize are passed through unchanged to the native function.
            return ContentManager_CalculateCRC64( dataToSend, dataToSend.Length, initVal, bFinalize );
        }

        public static bool TransformPackageHeader( byte[] headerDataBuffer )
        {
            // The whole buffer is passed, and the transformed bytes replace its contents.
            return ContentManager_TransformHeaderData( headerDataBuffer, headerDataBuffer.Length );
        }

        // for Unmanaged call: copies size bytes of a buffer the native side allocated, then frees it
        public static byte[] TakeNativeBytes( IntPtr data, int size )
        {
            // A null pointer yields null, and nothing is freed.
            if ( IntPtr.Zero == data )
            {
                return null;
            }

            byte[] bytes = new byte[size];
            Marshal.Copy( data, bytes, 0, size );
            // The native block is freed right after copying, so the caller must not use the
            // pointer again; the returned array is managed.
            Marshal.FreeCoTaskMem( data );
            return bytes;
        }

        public static void WaitForBackgroundWorkerToShutdown( BackgroundWorker worker )
        {
            if ( null != worker && worker.IsBusy )
            {
                // CancelAsync only requests cancellation; the worker has to observe it. DoEvents
                // keeps the UI thread processing messages so completion can run and IsBusy can
                // clear, and the loop lasts until the worker finishes.
                worker.CancelAsync();

                while ( worker.IsBusy )
                {
                    Application.DoEvents();
                }
            }
        }

        public static bool ShowFile( string file )
        {
            try
            {
                // Returns false for empty names or files that do not exist, without starting a
                // process.
                if ( string.IsNullOrEmpty( file ) || !File.Exists( Path.GetFullPath( file) ))
                {
                    return false;
                }

                // Opens an Explorer window with the file selected; the full path is quoted so
                // spaces survive.
                System.Diagnostics.Process.Start( "explorer.exe", "/select,\"" + Path.GetFullPath( file ) + "\"" );
                return true;
            }
            catch (Exception e)
            {
                Log.LogMessage( "Error opening explorer to show file: " + file, e );
                return false;
            }
        }
    }
}
