using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Sims3Launcher
{
    /// <summary>
    /// Singleton that talks to the external update manager (VELVAREN), the program installed at
    /// InstallationInfo.EADMExePath. Each request runs it with a command:
    ///   -connect                              exits 0 when the manager can serve updates;
    ///   -list                                 writes one line per patch, "&lt;0|1&gt;\t&lt;name&gt;\t&lt;description&gt;"
    ///                                         (1 = game client update), and exits 0;
    ///   -install -restart &lt;cmd&gt; &lt;name&gt;...   writes its PatchInstallResponse without the "kIR_"
    ///                                         prefix on the first line, then installs; the
    ///                                         launcher exits and the manager runs cmd when done.
    /// </summary>
    internal sealed class PatchManager
    {
        // FIELDS
        private static readonly PatchManager sInstance = new PatchManager(InstallationInfo.EADMExePath);

        private const int kConnectTimeout = 10000;
        private const string kConnectArg = @"-connect";
        private const string kListArg = @"-list";
        private const string kInstallArg = @"-install -restart";
        private const string kResponsePrefix = @"kIR_";

        private readonly string mExePath;
        private bool mbConnected;
        private List<SoftwareUpdateData> mPatchList = new List<SoftwareUpdateData>();

        // EVENTS
        public delegate void PatchListChangeHandler(object sender, PatchListChangeEventArgs args);

        /// <summary>
        /// Raised from a worker thread when a refresh ends.
        /// </summary>
        public event PatchListChangeHandler OnPatchListChanged;

        // PROPERTIES
        internal static PatchManager Instance { get { return sInstance; } }

        /// <summary>
        /// The patches of the last successful refresh; empty until then, never null.
        /// </summary>
        public List<SoftwareUpdateData> PatchList { get { return mPatchList; } }

        // METHODS
        public static bool IsVELVARENInstalled()
        {
            string path = InstallationInfo.EADMExePath;
            return (!string.IsNullOrEmpty(path) && File.Exists(GameController.ToLocalPath(path)));
        }

        public bool IsConnected()
        {
            return mbConnected;
        }

        public bool Connect()
        {
            mbConnected = false;
            try
            {
                using (Process manager = Process.Start(CreateStartInfo(kConnectArg)))
                {
                    mbConnected = manager.WaitForExit(kConnectTimeout) && (0 == manager.ExitCode);
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("PatchManager: could not reach the update manager", ex);
            }

            return mbConnected;
        }

        public void Disconnect()
        {
            mbConnected = false;
        }

        /// <summary>
        /// Asks the manager for its patches on a worker thread; the result comes through
        /// OnPatchListChanged, and PatchList changes only on success.
        /// </summary>
        public void RefreshAvailableUpdates()
        {
            ThreadPool.QueueUserWorkItem(delegate(object state)
            {
                int errorCode = -1;
                List<SoftwareUpdateData> patches = new List<SoftwareUpdateData>();
                try
                {
                    ProcessStartInfo startInfo = CreateStartInfo(kListArg);
                    startInfo.RedirectStandardOutput = true;
                    using (Process manager = Process.Start(startInfo))
                    {
                        string line;
                        while (null != (line = manager.StandardOutput.ReadLine()))
                        {
                            string[] fields = line.Split(new char[] { '\t' }, 3);
                            if (fields.Length == 3)
                            {
                                SoftwareUpdateData patch = new SoftwareUpdateData();
                                patch.isGameClientUpdate = ("1" == fields[0]);
                                patch.displayName = fields[1];
                                patch.description = fields[2];
                                patches.Add(patch);
                            }
                        }
                        manager.WaitForExit();
                        errorCode = manager.ExitCode;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogMessage("PatchManager: could not get the available updates", ex);
                }

                bool bGameClientUpdate = false;
                if (0 == errorCode)
                {
                    mPatchList = patches;
                    bGameClientUpdate = patches.Exists(delegate(SoftwareUpdateData patch) { return patch.isGameClientUpdate; });
                }

                PatchListChangeHandler handler = OnPatchListChanged;
                if (null != handler)
                {
                    handler(this, new PatchListChangeEventArgs(bGameClientUpdate, errorCode));
                }
            });
        }

        /// <summary>
        /// Hands the patches and the launcher's restart command to the manager. True when it
        /// accepted them; the caller then exits so they can be installed.
        /// </summary>
        public bool InstallPatches(List<SoftwareUpdateData> patches, out TSLHost.PatchInstallResponse response, string restartCmdLine)
        {
            response = TSLHost.PatchInstallResponse.kIR_Error;

            string args = kInstallArg + " " + QuoteArg(restartCmdLine);
            foreach (SoftwareUpdateData patch in patches)
            {
                args += " " + QuoteArg(patch.displayName);
            }

            ProcessStartInfo startInfo = CreateStartInfo(args);
            startInfo.RedirectStandardOutput = true;
            Process manager = GameController.Instance.StartUpdateProcess(startInfo);
            if (null == manager)
            {
                return false;
            }

            try
            {
                string line = manager.StandardOutput.ReadLine();
                if (null != line)
                {
                    response = (TSLHost.PatchInstallResponse)Enum.Parse(typeof(TSLHost.PatchInstallResponse), kResponsePrefix + line.Trim());
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("PatchManager: bad install response", ex);
            }

            return (TSLHost.PatchInstallResponse.kIR_Error != response);
        }

        /// <summary>
        /// Installs the game client updates of the current list.
        /// </summary>
        public bool InstallGamePatches(out TSLHost.PatchInstallResponse response, string restartCmdLine)
        {
            List<SoftwareUpdateData> gamePatches = mPatchList.FindAll(delegate(SoftwareUpdateData patch) { return patch.isGameClientUpdate; });
            if (gamePatches.Count == 0)
            {
                response = TSLHost.PatchInstallResponse.kIR_Error;
                return false;
            }

            return InstallPatches(gamePatches, out response, restartCmdLine);
        }

        private ProcessStartInfo CreateStartInfo(string args)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(mExePath, args);
            startInfo.WorkingDirectory = Path.GetDirectoryName(mExePath);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            return startInfo;
        }

        /// <summary>
        /// One command-line argument; inner quotes are escaped.
        /// </summary>
        private static string QuoteArg(string arg)
        {
            return "\"" + arg.Replace("\"", "\\\"") + "\"";
        }

        // CTORS
        internal PatchManager(string exePath)
        {
            mExePath = string.IsNullOrEmpty(exePath) ? string.Empty : GameController.ToLocalPath(exePath);
        }
    }
}
