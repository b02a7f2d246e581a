using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Sims3Launcher.Properties;
using Sims3Launcher.UI;

namespace Sims3Launcher
{
    /// <summary>
    /// Owns the main form and starts, runs and shuts down the launcher's managers. Instance is
    /// null until the one AppManager is created.
    /// </summary>
    internal sealed class AppManager : IDisposable
    {
        /// <summary>
        /// Shapes for control regions; each is cut from the opaque pixels of the matching art.
        /// </summary>
        public enum RegionId
        {
            kRegion_MainForm,
            kRegion_CheckBoxOn,
            kRegion_CheckBoxOff,
            kRegion_CheckBoxOver,
            kRegion_SmallCheckBoxOn,
            kRegion_SmallCheckBoxOff,
            kRegion_SmallCheckBoxOver,
            kRegion_NavButtonDefault,
            kRegion_NavButtonChecked,
            kRegion_TableBottomBevel,
            kRegion_TableRowScreen
        }

        #region Constants
        private const string kLogFileName = "Launcher.log";
        private const string kWelcomeUrlEntry = "WelcomeURL";
        private const string kRegisterUrlEntry = "RegisterURL";
        private const string kLoginUrlEntry = "LoginURL";
        private const int kTransferTimerInterval = 1000;
        private const int kConnectionTimerInterval = 100;
        #endregion

        #region Fields
        /// <summary>
        /// One setting for every custom control. Compatible text rendering is also handed to
        /// Application.SetCompatibleTextRenderingDefault in Main, so GDI and GDI+ text never mix.
        /// </summary>
        public static readonly bool UseDoubleBuffering = true;
        public static readonly bool UseCompatibleTextRendering = false;

        private static AppManager sInstance;
        private static CultureInfo sCurrentUICulture = CultureInfo.CurrentUICulture;

        private Sims3LauncherForm mMainForm;
        private IConnectionManager mConnectionMgr;
        private System.Windows.Forms.Timer mTransferTimer = new System.Windows.Forms.Timer();
        private System.Windows.Forms.Timer mConnectionTimer = new System.Windows.Forms.Timer();
        private Queue<CommandMessageData> mCommandQueue = new Queue<CommandMessageData>();
        private Dictionary<RegionId, GraphicsPath> mRegions = new Dictionary<RegionId, GraphicsPath>();
        private FontFamily mAmbientFontFamily = SystemFonts.DefaultFont.FontFamily;
        private string mUserDataPath;
        private string mInputFile = string.Empty;
        private bool mbCompatibilityMode;
        private bool mbUpdatePromptPending;
        private bool mbRunning;
        private bool mbDisposed;
        #endregion

        public AppManager()
        {
            sInstance = this;
            mTransferTimer.Interval = kTransferTimerInterval;
            mTransferTimer.Tick += new EventHandler(OnTransferTimerTick);
            mConnectionTimer.Interval = kConnectionTimerInterval;
            mConnectionTimer.Tick += new EventHandler(OnConnectionTimerTick);
        }

        #region Properties
        internal static AppManager Instance
        {
            get { return sInstance; }
        }

        /// <summary>
        /// The installation's locale once the launcher has started, the system's before.
        /// </summary>
        public static CultureInfo CurrentUICulture
        {
            get { return sCurrentUICulture; }
        }

        /// <summary>
        /// True when the native content manager refused the installation: only Updates works.
        /// </summary>
        public bool IsCompatibilityMode
        {
            get { return mbCompatibilityMode; }
        }

        /// <summary>
        /// True from the end of Init until Dispose; panels run their one-time setup only then.
        /// </summary>
        public bool IsRunning
        {
            get { return mbRunning; }
        }

        public GameController GameCon
        {
            get { return GameController.Instance; }
        }

        /// <summary>
        /// The .Sims3Pack file a command asked to install; the form's InstallInputFile takes it.
        /// </summary>
        public string InputFile
        {
            get { return mInputFile; }
            set { mInputFile = value; }
        }
        #endregion

        #region Start and exit
        /// <summary>
        /// Creates the main form and starts the managers. The native content manager's init result
        /// decides compatibility mode, which starts no transfers.
        /// </summary>
        internal void Init(string[] args)
        {
            Log.LogFilePath = Path.Combine(GetUserDataPath(), kLogFileName);

            string locale = InstallationInfo.LocaleString;
            Log.LogMessage("AppManager", "Starting, locale " + locale);
            try
            {
                sCurrentUICulture = new CultureInfo(locale);
            }
            catch (ArgumentException e)
            {
                Log.LogMessage("AppManager", "Unknown locale, keeping the system's", e);
            }
            Thread.CurrentThread.CurrentUICulture = sCurrentUICulture;

            mMainForm = new Sims3LauncherForm();
            // The content manager posts its callbacks to the form, which needs a window for that.
            GetMainWindowHandle();

            ContentManager contentMan = ContentManager.Instance;
            mbCompatibilityMode = !contentMan.Init(mMainForm);
            ContentManager.ContentManager_SetInstalledWorldFilesPath(contentMan.GetInstalledWorldsPath());

            if (!mbCompatibilityMode)
            {
                DownloadManager downloadMan = DownloadManager.Instance;
                if (downloadMan.Init(locale, GameCon.GameVersion, Application.ProductVersion))
                {
                    downloadMan.DownloadsPath = contentMan.ImportsFolder;
                    mTransferTimer.Start();
                }

                try
                {
                    MediaManager.Instance.Init();
                }
                catch (Exception e)
                {
                    Log.LogMessage("AppManager", "Media manager not started", e);
                }
            }
            else
            {
                Log.LogMessage("AppManager", "Content manager init failed: compatibility mode");
            }

            mConnectionMgr = ConnectionMgrFactory.GetConnectionMgr(ConnectionMgrFactory.MgrType.kDirtysock);
            if (null != mConnectionMgr)
            {
                mConnectionMgr.ErrorEvent += new ErrorEventHandler(OnConnectionError);
                if (mConnectionMgr.Init(locale))
                {
                    mConnectionTimer.Start();
                }
            }

            DrmController.Instance.UpdateStatus();

            PatchManager patchMan = PatchManager.Instance;
            if (null != patchMan)
            {
                patchMan.OnPatchListChanged += new PatchManager.PatchListChangeHandler(OnPatchListChanged);
            }

            mMainForm.SetContentUrl(Config.GetEntry(Constants.kGroupName, kWelcomeUrlEntry, string.Empty),
                Config.GetEntry(Constants.kGroupName, kRegisterUrlEntry, string.Empty));
            mMainForm.SetLoginUrl(Config.GetEntry(Constants.kGroupName, kLoginUrlEntry, string.Empty));

            mbRunning = true;

            CommandMessageData cmd = new CommandMessageData(args);
            mMainForm.Init(cmd.LaunchedFromGame);
            AddCommandToQueue(cmd);

            // With prompting on, a game client update found now is offered through the form.
            if (null != patchMan && !mbCompatibilityMode && SoftwareUpdateMode.kPrompt == AppSettings.Instance.UpdateMode
                && (patchMan.IsConnected() || patchMan.Connect()))
            {
                mbUpdatePromptPending = true;
                patchMan.RefreshAvailableUpdates();
            }
        }

        /// <summary>
        /// Runs the form's message loop until the form closes.
        /// </summary>
        internal void Run()
        {
            Application.Run(mMainForm);
        }

        /// <summary>
        /// Closes the main form; its closing handler disposes this manager.
        /// </summary>
        public void ExitApp()
        {
            if (null != mMainForm)
            {
                mMainForm.Close();
            }
        }

        public void Dispose()
        {
            if (mbDisposed)
            {
                return;
            }
            mbDisposed = true;
            mbRunning = false;

            mTransferTimer.Dispose();
            mConnectionTimer.Dispose();

            PatchManager patchMan = PatchManager.Instance;
            if (null != patchMan && patchMan.IsConnected())
            {
                patchMan.Disconnect();
            }

            if (null != mConnectionMgr)
            {
                mConnectionMgr.Shutdown();
            }

            // Its worker is a foreground thread, so the process would not end while it waits.
            ContentManager.Instance.ShutdownWatcherEventProcessor();
            Log.LogMessage("AppManager", "Stopped");
        }
        #endregion

        #region Commands
        /// <summary>
        /// Queues a command line's command. Once the form has a window the command is handled
        /// after the current message, so a sending launcher is not kept waiting; before that the
        /// form's Shown handler handles it.
        /// </summary>
        public void AddCommandToQueue(CommandMessageData cmd)
        {
            mCommandQueue.Enqueue(cmd);
            if (null != mMainForm && mMainForm.IsHandleCreated)
            {
                mMainForm.BeginInvoke(new MethodInvoker(HandleCommandMessageData));
            }
        }

        /// <summary>
        /// Queues the asked downloads and shows the Downloads panel (errors show on the item), and
        /// hands a pack file to the form to install. Compatibility mode drops the commands.
        /// </summary>
        public void HandleCommandMessageData()
        {
            while (mCommandQueue.Count > 0)
            {
                CommandMessageData cmd = mCommandQueue.Dequeue();
                if (mbCompatibilityMode)
                {
                    continue;
                }

                if (DownloadType.kUnspecified != cmd.DlType)
                {
                    // The panel is shown first, so it is listening when a refused download's
                    // error comes.
                    mMainForm.DoDownload();
                    TransferResult res = DownloadManager.Instance.QueueForDownload(cmd.DownloadId, cmd.DlType, cmd.StoreToken);
                    if (TransferResultCode.kSuccess != res.errorCode)
                    {
                        Log.LogMessage("AppManager", "Download " + cmd.DownloadId + " not queued: " + res.errorCode);
                    }
                }

                if (!string.IsNullOrEmpty(cmd.InputFile))
                {
                    mInputFile = cmd.InputFile;
                    Utils.Forms.InvokeMethod(mMainForm, "InstallInputFile");
                }
            }
        }

        public void DoLogin()
        {
            mMainForm.DoLogin();
        }
        #endregion

        #region Managers
        /// <summary>
        /// Sends the telemetry the connection manager holds, when the player has allowed it.
        /// </summary>
        public void HandleTelemetryData()
        {
            if (null != mConnectionMgr &&
                TSLHost.TelemetryPermissionSetting.kTelemetryPermission_Always == mConnectionMgr.TelemetryPermissions)
            {
                mConnectionMgr.LogTelemetryData();
            }
        }

        /// <summary>
        /// The user data folder from the native content manager, asked once it gives one.
        /// </summary>
        public string GetUserDataPath()
        {
            if (string.IsNullOrEmpty(mUserDataPath))
            {
                string exportsFolder = null;
                string importsFolder = null;
                string teleFileName = null;
                mUserDataPath = ContentManager.Instance.GetUserDataPath(ref exportsFolder, ref importsFolder, ref teleFileName);
            }
            return mUserDataPath;
        }

        private void OnTransferTimerTick(object sender, EventArgs e)
        {
            try
            {
                DownloadManager.Instance.ProcessDownloadQueue();
                DownloadManager.Instance.ProcessUploadQueue();
            }
            catch (Exception ex)
            {
                Log.LogMessage("AppManager", "Error processing the transfer queues", ex);
            }
        }

        private void OnConnectionTimerTick(object sender, EventArgs e)
        {
            mConnectionMgr.Update();
        }

        private void OnConnectionError(ErrorInfo info)
        {
            Log.LogMessage("ConnectionManager", info.mType + " " + info.mCode + " " + info.mErrString);
        }

        /// <summary>
        /// May come off the UI thread. Lights the Updates button when patches are listed and lets
        /// the form offer a game client update found by the start-up refresh only.
        /// </summary>
        private void OnPatchListChanged(object sender, PatchListChangeEventArgs args)
        {
            if (0 == args.ErrorCode && PatchManager.Instance.PatchList.Count > 0)
            {
                mMainForm.BeginInvoke(mMainForm.mNewDataFoundCallback, DataType.kPatches);
            }
            if (mbUpdatePromptPending)
            {
                mbUpdatePromptPending = false;
                Utils.Forms.InvokeMethod(mMainForm, "PatchListChanges_AsyncCallback", args);
            }
        }
        #endregion

        #region Window and look
        public IntPtr GetMainWindowHandle()
        {
            return (null != mMainForm) ? mMainForm.Handle : IntPtr.Zero;
        }

        /// <summary>
        /// The shape of the art a region is named for, or null when the art has no opaque pixel.
        /// </summary>
        public GraphicsPath GetRegion(RegionId regionId)
        {
            GraphicsPath path;
            if (!mRegions.TryGetValue(regionId, out path))
            {
                // The art is not disposed: a resource image may be shared with the controls.
                path = CreatePathFromOpaquePixels(GetRegionArt(regionId));
                mRegions[regionId] = path;
            }
            return path;
        }

        /// <summary>
        /// Gives the control and all its children one font family, the system's default UI font,
        /// keeping each font's size and style.
        /// </summary>
        public void SetAmbientFont(Control control)
        {
            Font font = control.Font;
            if (font.FontFamily.Name != mAmbientFontFamily.Name)
            {
                control.Font = new Font(mAmbientFontFamily, font.Size, font.Style, font.Unit);
            }
            foreach (Control child in control.Controls)
            {
                SetAmbientFont(child);
            }
        }

        private static Image GetRegionArt(RegionId regionId)
        {
            switch (regionId)
            {
                case RegionId.kRegion_MainForm:
                    return Resources.launcher_bk_outer;
                case RegionId.kRegion_CheckBoxOn:
                    return Resources.launcher_check_on;
                case RegionId.kRegion_CheckBoxOff:
                    return Resources.launcher_check_off;
                case RegionId.kRegion_CheckBoxOver:
                    return Resources.launcher_check_over;
                case RegionId.kRegion_SmallCheckBoxOn:
                    return Resources.launcher_smallcheck_on;
                case RegionId.kRegion_SmallCheckBoxOff:
                    return Resources.launcher_smallcheck_off;
                case RegionId.kRegion_SmallCheckBoxOver:
                    return Resources.launcher_smallcheck_over;
                case RegionId.kRegion_NavButtonDefault:
                    return Resources.launcher_leftpanel_btn_section;
                case RegionId.kRegion_NavButtonChecked:
                    return Resources.launcher_leftpanel_btn_section_outline;
                case RegionId.kRegion_TableBottomBevel:
                    return Resources.launcher_table_bottombevel;
                case RegionId.kRegion_TableRowScreen:
                    return Resources.placeholder_thumbnail;
                default:
                    return null;
            }
        }

        /// <summary>
        /// One rectangle per run of pixels with any alpha in each row.
        /// </summary>
        private static GraphicsPath CreatePathFromOpaquePixels(Image art)
        {
            if (null == art)
            {
                return null;
            }

            GraphicsPath path = new GraphicsPath();
            using (Bitmap bmp = new Bitmap(art))
            {
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int[] row = new int[bmp.Width];
                for (int y = 0; y < bmp.Height; y++)
                {
                    Marshal.Copy(data.Scan0 + y * data.Stride, row, 0, bmp.Width);
                    int x = 0;
                    while (x < bmp.Width)
                    {
                        int start = x;
                        while (x < bmp.Width && 0 != ((uint)row[x] >> 24))
                        {
                            x++;
                        }
                        if (x > start)
                        {
                            path.AddRectangle(new Rectangle(start, y, x - start, 1));
                        }
                        x++;
                    }
                }
                bmp.UnlockBits(data);
            }

            if (0 == path.PointCount)
            {
                path.Dispose();
                return null;
            }
            return path;
        }
        #endregion
    }
}
