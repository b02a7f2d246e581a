using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Sims3Launcher
{
    // This is the managed wrapper around the native interface to create a connection manager.  Only one of these
    // should be created per program using it.  The point of having this is to make use of the DirtysockConnectionManager easier.
    //
    public class DirtysockConnectionManager : IConnectionManager
    {
        // The singleton instance of this class
        private static DirtysockConnectionManager sConnectionManager;
        /// <summary>
        /// Kept in a field so the delegate given to the native side stays reachable and is not
        /// garbage collected while native code can still call it.
        /// </summary>
        private ErrorEventHandler mConnectionEventHandler;
        private bool mbInited;
        private List<byte> mHttpBuffer = new List<byte>();
        /// <summary>
        /// Stays Undetermined until Init succeeds. After that it is only ever Always or Never.
        /// </summary>
        private TSLHost.TelemetryPermissionSetting mTelemetryPermissions = TSLHost.TelemetryPermissionSetting.kTelemetryPermission_Undetermined;


        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public bool sTestServerForTelemetryCountries = false;

        // Only let the 1 connection manager be created, and make it singleton for ease of access
        private DirtysockConnectionManager()
        {
            // Created once per instance and handed to native code in Init. The same delegate
            // object must be used for the whole native session.
            mConnectionEventHandler = new ErrorEventHandler(this.OnErrorEvent);
        }

        // Singleton-access to the connection manager
        internal static DirtysockConnectionManager Instance
        {
            get
            {
                // Created lazily on first access. Every caller after that gets the same instance.
                if (sConnectionManager == null)
                {
                    // Create the singleton
                    sConnectionManager = new DirtysockConnectionManager();
                }

                return sConnectionManager;
            }
        }

        #region EventHandling

        // The error event
        private event ErrorEventHandler ErrorEvent;

        event ErrorEventHandler IConnectionManager.ErrorEvent
        {
            // The explicit interface event forwards to the private event, so subscribers through
            // IConnectionManager receive the same notifications as ReportError raises.
            add { ErrorEvent += value; }
            remove { ErrorEvent -= value; }
        }

        #endregion

        #region Functions

        // Reads the stored telemetry permission from the native options.
        private void CheckTelemetryPermissions()
        {
            // The native option maps only to Always or Never. Undetermined is never produced here.
            if (Options_GetTelemetryPermission())
            {
                mTelemetryPermissions = TSLHost.TelemetryPermissionSetting.kTelemetryPermission_Always;
            } else {
                mTelemetryPermissions = TSLHost.TelemetryPermissionSetting.kTelemetryPermission_Never;
            }

        }

        // Open up the connection manager
        public bool Init(string localeString)
        {
            Log.LogMessage("Initializing ConnectionManager: " + localeString);

            // Remove any unwanted characters
            localeString = localeString.Replace("-", "");
            // The locale is passed with hyphens removed, e.g. "en-US" becomes "enUS".
            TSLHost.ErrorCode errCode = Dirtysock_Init(mConnectionEventHandler, localeString);
            if (errCode != TSLHost.ErrorCode.Success)
            {
                // On failure mbInited stays false, so Shutdown and LogTelemetryData do nothing and
                // TelemetryPermissions stays Undetermined.
                ReportError(TSLHost.ErrorType.InitializationError, errCode, string.Empty);
                return false;
            }

            // Permissions are read only after native init succeeds, because the native options are
            // not queried before then.
            CheckTelemetryPermissions();
            mbInited = true;
            Log.LogMessage("ConnectionManager initialized: " + mbInited.ToString());
            return true;
        }

        // Lets the native connection manager process pending work
        public void Update()
        {
            Dirtysock_Update();
        }

        // Shut down the connection manager 
        public void Shutdown()
        {
            // This does nothing unless Init succeeded. A second call also does nothing, because
            // mbInited is cleared.
            if (mbInited)
            {
                mConnectionEventHandler = null;
                Dirtysock_Shutdown();

                mbInited = false;
            }
        }

        // Attempt to log telemetry data
        public void LogTelemetryData()
        {
            if (!mbInited)
            {
                Log.LogMessage("LogTelemetryData", "Connection Manager is not Initialized");
                return;
            }

            // Telemetry failures are only logged. They are never raised through ErrorEvent.
            TSLHost.ErrorCode err = Dirtysock_LogTelemetryData();
            if (err != TSLHost.ErrorCode.Success)
            {                
                Log.LogMessage(TSLHost.ErrorType.TelemetryError.ToString(), err.ToString());
            }
        }

        // Returns the current telemetry permissions
        public TSLHost.TelemetryPermissionSetting TelemetryPermissions
        {
            get { return this.mTelemetryPermissions; }
        }

        #region DirtyConnectionInterface

        // The error event handler interface
        private void OnErrorEvent(ErrorInfo mssg)
        {
            // Errors raised by native code go through the same path as errors reported from
            // managed code.
            ReportError(mssg);
        }

        // This will report an error to whomever is registered with the error event.
        // This one reports it manually
        private void ReportError(TSLHost.ErrorType errtype, TSLHost.ErrorCode errCode, string mssg)
        {
            // With no subscriber the error is dropped without being logged.
            if (ErrorEvent != null)
            {
                ErrorInfo info = new ErrorInfo();
                info.mErrString = mssg;
                info.mType = errtype;
                info.mCode = errCode;

                ErrorEvent(info);
            }
        }

        // This will report an error to whomever is registered with the error event.
        // This one reports it automatically
        private void ReportError(ErrorInfo errInfo)
        {
            // The native ErrorInfo is forwarded unchanged.
            if (ErrorEvent != null)
            {
                ErrorEvent(errInfo);
            }
        }

        #region Dirtysock Native calls
        // Initialize the connectionmanager
        // ErrorCode DIRTY_API Dirtysock_Init(ErrorEventHandler callBack, wchar_t* localeString)
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern TSLHost.ErrorCode Dirtysock_Init(ErrorEventHandler callBack, [In, MarshalAs(UnmanagedType.LPWStr)] string localeString);
        
        // void Dirtysock_Update();
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl,
                   CharSet = CharSet.Ansi)]
        private static extern void Dirtysock_Update();

        // void Dirtysock_Shutdown();
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl,
                   CharSet = CharSet.Ansi)]
        private static extern void Dirtysock_Shutdown();

        // ErrorCode DIRTY_API Dirtysock_LogTelemetryData();
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern TSLHost.ErrorCode Dirtysock_LogTelemetryData();

        // bool DIRTY_API Options_GetTelemetryPermission();
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool Options_GetTelemetryPermission();

        #endregion

        #endregion

        #endregion
    }


}
