using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Sims3Launcher
{
    /// <summary>
    /// Singleton that starts the game to play, to install or uninstall content, or to enable and
    /// disable content, and tracks the started process. Every launch runs the disc check first
    /// and stops with kDiscAuthFailed when it fails. The content modes hand the game a file
    /// listing the work; the game writes one line per item back into that file ("1 &lt;path or
    /// id&gt;" done, "0 &lt;reason&gt;" failed), which is read into GameResponse when it exits.
    /// The update manager's install process is tracked here too, so that the game is not started
    /// while patches are applied.
    /// </summary>
    internal sealed class GameController
    {
        // FIELDS
        private static readonly GameController sInstance = new GameController();

        /// <summary>
        /// Process names are matched without ".exe".
        /// </summary>
        private const string kGameProcessName = @"Game";
        private const string kVersionGroup = @"Version";
        private const string kGameVersionKey = @"GameVersion";
        private const string kDefVersion = @"0.0.0.0";

        private const string kEnableArg = @"-enable";
        private const string kInstallArg = @"-install";
        private const string kUnInstallArg = @"-uninstall";

        private Process mGameProcess;
        private GameMode mGameMode = GameMode.kRunGame;
        private string mTempFile;
        private string[] mGameResponse;
        private Process mUpdateProcess;

        /// <summary>
        /// Taken from the launching (UI) thread, so the exit events are raised there.
        /// </summary>
        private SynchronizationContext mSyncContext;

        public enum GameLaunchResult
        {
            kSuccess,
            kDiscAuthFailed,
            kGameIsAlreadyRunning,
            kPatchingInProgress,
            kGameLaunchFailed,
        }

        public enum GameMode
        {
            kRunGame,
            kEnable,
            kInstall,
            kUnInstall,
        }

        // EVENTS
        public event GameProcessStartedDelegate GameProcessStartedEvent;
        public event GameProcessExitedDelegate GameProcessExitedEvent;
        public event InstallExitedDelegate InstallExitedEvent;
        public event UnInstallExitedDelegate UnInstallExitedEvent;
        public event UpdateExitedDelegate UpdateExitedEvent;

        // PROPERTIES
        internal static GameController Instance { get { return sInstance; } }

        /// <summary>
        /// Read from the launcher's config (Default.ini in the game's folder, beside the launcher).
        /// "0.0.0.0" when unknown.
        /// </summary>
        public string GameVersion
        {
            get { return Config.GetEntry(kVersionGroup, kGameVersionKey, kDefVersion); }
        }

        public string GameProcessName { get { return kGameProcessName; } }

        /// <summary>
        /// True while the game runs, whether this launcher started it or not.
        /// </summary>
        public bool IsGameLaunched { get { return (null != GetGameProcess()); } }

        /// <summary>
        /// True while an install or uninstall started here runs; its results come back on exit.
        /// </summary>
        public bool IsWaitingOnResponse
        {
            get { return (null != mGameProcess && (GameMode.kInstall == mGameMode || GameMode.kUnInstall == mGameMode)); }
        }

        public bool HasGameResponse { get { return (null != mGameResponse && mGameResponse.Length > 0); } }

        public string[] GameResponse { get { return mGameResponse; } }

        // METHODS
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Brings the running game's window to the front; false when it has no window.
        /// </summary>
        public bool SwitchToGame()
        {
            Process game = GetGameProcess();
            if (null == game || IntPtr.Zero == game.MainWindowHandle)
            {
                return false;
            }

            return (0 != SetForegroundWindow(game.MainWindowHandle));
        }

        private static GameLaunchResult NotStarted(string tempFile, GameLaunchResult result)
        {
            if (!string.IsNullOrEmpty(tempFile))
            {
                File.Delete(tempFile);
            }
            return result;
        }

        public GameLaunchResult LaunchGame()
        {
            return LaunchGameMode(null, GameMode.kRunGame);
        }

        /// <summary>
        /// tempFile lists the work for every mode but kRunGame; once the game is started with it,
        /// the controller deletes it when the game exits, and at once when the game is not started.
        /// </summary>
        public GameLaunchResult LaunchGameMode(string tempFile, GameMode mode)
        {
            if (!DrmController.Instance.CheckDisk())
            {
                return NotStarted(tempFile, GameLaunchResult.kDiscAuthFailed);
            }

            if (IsGameLaunched)
            {
                return NotStarted(tempFile, GameLaunchResult.kGameIsAlreadyRunning);
            }

            if (null != mUpdateProcess)
            {
                return NotStarted(tempFile, GameLaunchResult.kPatchingInProgress);
            }

            try
            {
                string gameDir = ToLocalPath(InstallationInfo.InstalledProducts[0].InstallDir);

                ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(gameDir, kGameProcessName + @".exe"));
                startInfo.WorkingDirectory = gameDir;
                startInfo.UseShellExecute = false;
                switch (mode)
                {
                    case GameMode.kEnable:
                        startInfo.Arguments = string.Format("{0} \"{1}\"", kEnableArg, tempFile);
                        break;
                    case GameMode.kInstall:
                        startInfo.Arguments = string.Format("{0} \"{1}\"", kInstallArg, tempFile);
                        break;
                    case GameMode.kUnInstall:
                        startInfo.Arguments = string.Format("{0} \"{1}\"", kUnInstallArg, tempFile);
                        break;
                }

                Process game = new Process();
                game.StartInfo = startInfo;
                game.EnableRaisingEvents = true;
                game.Exited += new EventHandler(OnGameProcessExited);

                mSyncContext = SynchronizationContext.Current;
                mGameMode = mode;
                mTempFile = tempFile;
                mGameResponse = null;
                mGameProcess = game;

                game.Start();
            }
            catch (Exception ex)
            {
                Log.LogMessage("GameController: could not start the game", ex);
                mGameProcess = null;
                mTempFile = null;
                return NotStarted(tempFile, GameLaunchResult.kGameLaunchFailed);
            }

            if (null != GameProcessStartedEvent)
            {
                GameProcessStartedEvent();
            }

            return GameLaunchResult.kSuccess;
        }

        /// <summary>
        /// Starts the update manager's install; UpdateExitedEvent follows when it exits. Returns
        /// null when it cannot start.
        /// </summary>
        internal Process StartUpdateProcess(ProcessStartInfo startInfo)
        {
            try
            {
                Process update = new Process();
                update.StartInfo = startInfo;
                update.EnableRaisingEvents = true;
                update.Exited += new EventHandler(OnUpdateProcessExited);

                mSyncContext = SynchronizationContext.Current;
                mUpdateProcess = update;
                update.Start();
                return update;
            }
            catch (Exception ex)
            {
                Log.LogMessage("GameController: could not start the update", ex);
                mUpdateProcess = null;
                return null;
            }
        }

        /// <summary>
        /// The process started here while it runs, else any running process of the game.
        /// </summary>
        private Process GetGameProcess()
        {
            if (null != mGameProcess)
            {
                return mGameProcess;
            }

            Process[] games = Process.GetProcessesByName(kGameProcessName);
            if (games != null && games.Length > 0)
            {
                return games[0];
            }

            return null;
        }

        /// <summary>
        /// Reads the game's response lines (off the UI thread), then clears the state and raises
        /// the mode's exit event on the UI thread.
        /// </summary>
        private void OnGameProcessExited(object sender, EventArgs e)
        {
            string[] response = null;
            if (!string.IsNullOrEmpty(mTempFile))
            {
                try
                {
                    if (GameMode.kInstall == mGameMode || GameMode.kUnInstall == mGameMode)
                    {
                        response = ReadGameResponse(mTempFile);
                    }
                    File.Delete(mTempFile);
                }
                catch (Exception ex)
                {
                    Log.LogMessage("GameController: could not read the game response", ex);
                }
            }

            RaiseOnUIThread(delegate(object state)
            {
                GameMode mode = mGameMode;
                mGameResponse = response;
                mTempFile = null;
                mGameProcess = null;

                switch (mode)
                {
                    case GameMode.kInstall:
                        if (null != InstallExitedEvent)
                        {
                            InstallExitedEvent();
                        }
                        break;
                    case GameMode.kUnInstall:
                        if (null != UnInstallExitedEvent)
                        {
                            UnInstallExitedEvent();
                        }
                        break;
                    default:
                        if (null != GameProcessExitedEvent)
                        {
                            GameProcessExitedEvent();
                        }
                        break;
                }
            });
        }

        private void OnUpdateProcessExited(object sender, EventArgs e)
        {
            RaiseOnUIThread(delegate(object state)
            {
                mUpdateProcess = null;
                if (null != UpdateExitedEvent)
                {
                    UpdateExitedEvent();
                }
            });
        }

        /// <summary>
        /// The lines the game wrote back into the file it was handed.
        /// </summary>
        internal static string[] ReadGameResponse(string file)
        {
            return File.ReadAllLines(file);
        }

        private void RaiseOnUIThread(SendOrPostCallback callback)
        {
            if (null != mSyncContext)
            {
                mSyncContext.Post(callback, null);
            }
            else
            {
                callback(null);
            }
        }

        /// <summary>
        /// Registry paths use '\'; this maps them to the platform's separator.
        /// </summary>
        internal static string ToLocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        // CTORS
        private GameController()
        {
        }
    }
}
