/*
 * Decides which authentication mode the launcher runs under, then either checks for the game disc
 * or starts the helper executable to deauthorize. UpdateStatus sets the mode from whether the
 * online-auth DLL exists beside the launcher, and DeAuthenticate relies on that cached mode.
 * LaunchHelper starts the helper through the shell, elevated when required, and appends the game
 * executable name. CheckDisk skips all disc work when security is off in Config or either auth DLL
 * is present; otherwise it calls the native host library to find the disc and remembers the drive
 * found. One instance is created at type load and shared through Instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using Sims3Launcher;

namespace Sims3Launcher
{
    internal sealed class DrmController
    {
        // FIELDS
        private static readonly string kPaulFilename_OnlineAuth = Path.Combine(Application.StartupPath, @"paul.dll");
        private static readonly string kPRFilename_PreviewAuth = Path.Combine(Application.StartupPath, @"pr.dll");

        /// <summary>
        /// Built by the static initializer; the constructor is private, so this is the only
        /// instance created here.
        /// </summary>
        private static readonly DrmController sInstance = new DrmController();

        /// <summary>
        /// Starts as disc-based until UpdateStatus runs; AuthenticationType reports this cached
        /// value, not the file state at the moment it is read.
        /// </summary>
        private AuthType mAuthType = AuthType.kDiscBased;

        #region Helper app
        private static readonly string kHelperProcessName = @"TSLHelper";
        private static readonly string kHelperExeName = kHelperProcessName + @".exe";
        /// <summary>
        /// The running check looks the helper up by process name without the .exe suffix, and
        /// LaunchHelper starts it from this full path in the launcher's folder.
        /// </summary>
        private static readonly string kHelperExeFullPath = Path.Combine(Application.StartupPath, kHelperExeName);
        #endregion Helper app

        private const string kSecurityConfigGrp = @"Config";
        private const string kSecurityConfigKey = @"Security";

        /// <summary>
        /// Exit codes the helper can return; LaunchHelper singles out only kNotAdmin, and every
        /// other nonzero code maps to kFileSystemError.
        /// </summary>
        private enum TSLHelperError
        {
            kSuccess = 0,
            kFailed = 1,
            kInvalidParam = 2,
            kNotAdmin = 3,
        }

        /// <summary>
        /// kSuccess is 0 and the remaining values count up from 100, so kFileSystemError is 101 and
        /// kUnknownError is 106.
        /// </summary>
        public enum Error
        {
            kSuccess,
            kPermissionError = 100,    // The user doesn't have permission to do something
            kFileSystemError,    // Something went wrong actually reading/writing a file
            kInvalidOperation,   // This command doesn't even make sense in the current state
            kGameAlreadyRunning, // Self explanatory
            kGameLaunchFailed,   // Something went wrong trying to launch the game
            kHelperAlreadyRunning,  // TSLHelper is already running
            kUnknownError,       // Something went wrong, but we couldn't tell what
        }

        // PROPERTIES
        public AuthType AuthenticationType
        {
            get { return mAuthType; }
        }

        // METHODS
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool AppManager_EnableDiscAuthentication();

        /// <summary>
        /// Native lookup of the game disc; the drive found comes back as an ANSI string through
        /// drive, and driveHint passes the last remembered drive.
        /// </summary>
        [DllImport("TSLHost.dll", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        private static extern bool AppManager_FindDisc([MarshalAs(UnmanagedType.LPStr)] out string drive, 
            [MarshalAs(UnmanagedType.LPStr)] string driveHint);

        internal static DrmController Instance { get { return sInstance; } }

        public enum AuthType
        {
            kUnknown,
            kDiscBased,
            kOnlineBased,
        }

        /// <summary>
        /// Returns true in both branches, so the result carries no failure information; the only
        /// effect is the update to mAuthType.
        /// </summary>
        public bool UpdateStatus()
        {
            if (File.Exists(kPaulFilename_OnlineAuth))
            {
                mAuthType = AuthType.kOnlineBased;
            }
            else
            {
                mAuthType = AuthType.kDiscBased;
            }

            return true;
        }

        public bool IsBusy { get { return IsHelperRunning(); } }
        /// <summary>
        /// True when either the preview or the online auth DLL exists; CheckDisk takes that to mean
        /// no disc check is needed.
        /// </summary>
        public bool IsDrmPresent { get { return (File.Exists(kPRFilename_PreviewAuth) || File.Exists(kPaulFilename_OnlineAuth));  } }
        /// <summary>
        /// Reads the Security entry of the Config group and defaults to true when the entry is
        /// absent, so disc checks stay on unless explicitly disabled.
        /// </summary>
        public bool IsSecurityEnabled { get { return Config.GetEntryAsBool(kSecurityConfigGrp, kSecurityConfigKey, true); } }

        /// <summary>
        /// Valid only in online mode while the DLL is still present. The helper is started with -d
        /// without waiting, so success means it started, not that it finished. A launch exception
        /// (kUnknownError) is reported as kGameLaunchFailed.
        /// </summary>
        public Error DeAuthenticate()
        {
            if (AuthType.kOnlineBased != mAuthType || !File.Exists(kPaulFilename_OnlineAuth))
            {
                return Error.kInvalidOperation;
            }

            // Check if the helper process is already running
            if (IsHelperRunning())
            {
                // A running helper is reported with the game-running code here, so callers never
                // get kHelperAlreadyRunning from this path.
                return Error.kGameAlreadyRunning;
            }

            Error result = LaunchHelper(@"-d", /*bWaitForProcess=*/false);

            if (Error.kUnknownError == result)
            {
                result = Error.kGameLaunchFailed;
            }

            return result;
        }

        private Process GetHelperProcess()
        {
            // Matches by process name; if several processes match, the first one returned is used.
            Process[] helperProcesses = Process.GetProcessesByName(kHelperProcessName);
            if (helperProcesses != null && helperProcesses.Length > 0)
            {
                return helperProcesses[0];
            }

            return null;
        }

        private bool IsHelperRunning()
        {
            Process helperProcess = GetHelperProcess();
            return (null != helperProcess);
        }

        private bool IsVista()
        {
           // Any major version of 6 or higher is treated as Vista or later.
           return Environment.OSVersion.Version.Major >= 6;
        }

        private bool IsAnAdministrator()
        {
            System.Security.Principal.WindowsPrincipal principal = new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent());
            return principal.IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Returns kHelperAlreadyRunning rather than starting a second copy. When bWaitForProcess
        /// is false, success only means Start did not throw; exit codes are examined only when
        /// waiting.
        /// </summary>
        private Error LaunchHelper(string args, bool bWaitForProcess)
        {
            if (IsHelperRunning())
            {
                return Error.kHelperAlreadyRunning;
            }

            FileInfo dllInfo = new FileInfo(kHelperExeFullPath);

            // The path is wrapped in quotes so that a launcher folder containing spaces stays a
            // single file name.
            string path = "\"" + kHelperExeFullPath + "\"";
            ProcessStartInfo startInfo = new ProcessStartInfo(path);
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.ErrorDialog = false;

            // If you don't do this, then parent app will wait until the helper app exits before it starts up
            startInfo.UseShellExecute = true; 
            // The working directory is the helper's own folder; FileInfo only parses the path here
            // and does not require the file to exist.
            startInfo.WorkingDirectory = dllInfo.DirectoryName;

            if (IsVista() || !IsAnAdministrator())
            {
				// invoking elevated privileges on xp will pop one off and we don't want that
                startInfo.Verb = "runas";
            }

			// specify the game exe name
			if (!string.IsNullOrEmpty(args))
			{
				startInfo.Arguments = args;
			}

			// With args "-d" the final command line is "-d -gameExe <GameProcessName>.exe"; with
			// no args the unset Arguments is empty, which leaves a leading space.
			startInfo.Arguments = startInfo.Arguments + " -gameExe " + GameController.Instance.GameProcessName + ".exe";

            try
            {

                Process helperProc = new Process();
                helperProc.StartInfo = startInfo;
                helperProc.Start();

                if (bWaitForProcess)
                {
                    helperProc.WaitForExit();

                    // Example: exit code 3 maps to kPermissionError, while exit code 1 or 2 maps
                    // to kFileSystemError.
                    if (0 != helperProc.ExitCode)
                    {
                        Log.LogMessage("Helper app returned: " + helperProc.ExitCode);

                        if ((int)TSLHelperError.kNotAdmin == helperProc.ExitCode)
                        {
                            return Error.kPermissionError;
                        }
                        else
                        {
                            return Error.kFileSystemError;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures to start the process, such as a missing executable or a declined
                // elevation prompt, end up here.
                Log.LogMessage("Exception occurred calling TSLHelper", ex);

                return Error.kUnknownError;
            }

            return Error.kSuccess;
        }

        public Error ConvertToOnlineAuth()
        {
            return Error.kSuccess;
        }

        // CTORS
        private DrmController()
        {
            Init();
        }

        private void Init()
        {
        }

        public bool CheckDisk()
        {
            if (!IsSecurityEnabled || IsDrmPresent)
            {
                // nothing to do if no security or online-based authentication
                return true;
            }

            // The result is only logged; the disc search below runs whether or not enabling
            // succeeded.
            bool ret = AppManager_EnableDiscAuthentication();
            Log.LogMessage("DrmController: Disc Auth enabled: {0}", ret);

            AppSettings settings = AppSettings.Instance;

            string drivePath = settings.DiscAuthDrive;
            string foundPath = string.Empty;
            if (AppManager_FindDisc(out foundPath, drivePath))
            {
                // The comparison ignores case, so "d:\" against "D:\" leaves the setting alone; a
                // different drive is saved as the next hint.
                if (0 != String.Compare(foundPath, drivePath, true))
                {
                    settings.DiscAuthDrive = foundPath;
                }

                return true;
            }

            return false;
        }
    }
}
