/*
 * Runs the launcher's borderless main window. A left-side column of navigation buttons, each
 * paired with a pointer label, decides which of five panel views fills the central panel, and a
 * tray icon with a context menu hides and restores the window. The constructor builds the views
 * hidden; Init must run afterwards, because it assigns mAppManager (which most handlers read),
 * selects the first panel, hooks the login, download and game-process events, and fills the
 * version label. Messages from other processes arrive in WndProc, which deserializes copied
 * command data through a type-limiting binder and queues it on the app manager. Game start and
 * exit events lock and unlock the navigation buttons, and the remembered enabled flags let exit
 * keep buttons that data discovery switched on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Services.Protocols;
using System.Windows.Forms;
                 
using Sims3Launcher.Localization;
using Sims3Launcher.Properties;
using Sims3Launcher.UI.Controls;
using System.ComponentModel;

namespace Sims3Launcher.UI
{
    /// <summary>
    /// Only one panel view is visible at a time. mSelectedPanelIndex records which one, and
    /// SelectPanel, through ShowPanel, is the path in this class that changes it.
    /// </summary>
    public class Sims3LauncherForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Delegate types for the two public callback fields. The constructor points them at
        /// NewDataEventHandler and DataFoundEventHandler, so other code can report data by its
        /// DataType.
        /// </summary>
        public delegate void NewDataFoundCallback(DataType type);
        public delegate void DataFoundCallback(DataType type);
        private const Int32 kBalloonTipTime = 1500; //1.5 seconds
        /// <summary>
        /// These three flags remember whether the content, content manager and upload buttons may
        /// be enabled. OnGameExited restores those buttons from the flags instead of forcing true,
        /// and DataFoundEventHandler sets the flags to true. All three start true.
        /// </summary>
        private bool mContentButtonEnabled = true;
        private bool mContentManagerButtonEnabled = true;
        private bool mUploadButtonEnabled = true;
        /// <summary>
        /// Panel to return to once a login completes. DoLogin stores the panel shown at that
        /// moment, and HandleLoginEvent uses it and then resets it to the main panel.
        /// </summary>
        PanelIndices mPostLoginTab = PanelIndices.kMainPanel;

        /// <summary>
        /// Win32 window-style and class-style bits combined in CreateParams; kShowWindowRestore is
        /// the ShowWindow command used when the tray icon is double-clicked on a Normal window.
        /// </summary>
        private const int WS_CLIPCHILDREN = 0x02000000;
        private const int WS_MINIMIZEBOX = 0x00020000;
        private const int WS_SYSMENU = 0x00080000;
        private const int CS_DBLCLKS = 8;
        private const int kShowWindowRestore = 9;

        #region fields
        /// <summary>
        /// Container owning the tray icon, its context menu and the tooltip, so Dispose releases
        /// all three together.
        /// </summary>
        private IContainer components;
        private TSLPlayButtonControl mGameButton;
        private NotifyIcon mNotifyIcon;
        private TSLLabelControl mGameVersionLabel;
        private CustomToolTip mToolTip;
        private Panel mPanelsViewPanel;
        private Panel mLogoPanel;
        private ContextMenuStrip trayContextMenu;
        private ToolStripMenuItem exitToolStripMenuItem;
        private ToolStripMenuItem restoreToolStripMenuItem;
        private ToolStripMenuItem minimizeToolStripMenuItem;
        private NavButtonControl mUpdatesButton;
        private NavButtonControl mContentManagerButton;
        private NavButtonControl mWelcomeButton;
        private NavButtonControl mContentButton;
        private NavButtonControl mUploadButton;
        private TSLLabelControl mCloseButton;
        private TSLLabelControl mMinimizeButton;
        private TSLLabelControl mTitleLabel;
        private TSLLabelControl mUpdatesPointer;
        private TSLLabelControl mContentManagerPointer;
        private TSLLabelControl mUploadPointer;
        private TSLLabelControl mContentPointer;
        private TSLLabelControl mWelcomePointer;

        /// <summary>
        /// Assigned in Init, not in the constructor; handlers that read it, such as OnFormShutdown
        /// and OnPLayBtnClick, depend on Init having run.
        /// </summary>
        private AppManager mAppManager;
        private Uri mContentUrl;
        private Uri mLoginUrl;
        /// <summary>
        /// Address the main browser showed when the window was hidden to the tray. HideinTaskBar
        /// sets it, and OnResize loads it again and clears it when the window returns to Normal.
        /// </summary>
        private Uri mUrlToRestore;
        private MainPanelView mMainPanelView;
        private ContentPanelView mContentPanelView;
        private DownloadPanelView mDownloadPanelView;
        private UploadPanelView mUploadPanelView;
        private UpdatesPanelView mUpdatesPanelView;
        /// <summary>
        /// Starts at kUnknown, the enum's first value, so the first SelectPanel call with any real
        /// panel always shows it.
        /// </summary>
        private PanelIndices mSelectedPanelIndex;
        public NewDataFoundCallback mNewDataFoundCallback;
        public DataFoundCallback mDataFoundCallback;
        #endregion

        /// <summary>
        /// The five panel views are created hidden and added to the central panel; none becomes
        /// visible until Init calls SelectPanel. The final three assignments apply the enabled
        /// flags, which are all true at this point.
        /// </summary>
        public Sims3LauncherForm()
        {
            DoubleBuffered = AppManager.UseDoubleBuffering;
            InitializeComponent();

            // The tray icon text was loaded from the form's resources by InitializeComponent, so
            // the title label shows the same localized text.
            mTitleLabel.Text = mNotifyIcon.Text;

            mNewDataFoundCallback = NewDataEventHandler;
            mDataFoundCallback = DataFoundEventHandler;

            mMainPanelView = new MainPanelView();
            mMainPanelView.Visible = false;
            mPanelsViewPanel.Controls.Add(mMainPanelView);

            mDownloadPanelView = new DownloadPanelView();
            mDownloadPanelView.Visible = false;
            mPanelsViewPanel.Controls.Add(mDownloadPanelView);

            mUploadPanelView   = new UploadPanelView();
            mUploadPanelView.Visible = false;
            mPanelsViewPanel.Controls.Add(mUploadPanelView);

            mContentPanelView = new ContentPanelView();
            mContentPanelView.Visible = false;
            mPanelsViewPanel.Controls.Add(mContentPanelView);

            mUpdatesPanelView = new UpdatesPanelView();
            mUpdatesPanelView.Visible = false;
            mPanelsViewPanel.Controls.Add(mUpdatesPanelView);

            Utils.SetRegion(this, AppManager.RegionId.kRegion_MainForm);
            SetLogo();
            mContentButton.Enabled = mContentButtonEnabled;
            mContentManagerButton.Enabled = mContentManagerButtonEnabled;
            mUploadButton.Enabled = mUploadButtonEnabled;
        }

        /// <summary>
        /// components holds the tray icon, tray menu and tooltip; they are disposed only on an
        /// explicit dispose, not when finalizing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && null != components)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region designer layout
        /// <summary>
        /// Creates every control and applies localized layout from the form's resources after
        /// setting the fixed colours and images. Most labels route MouseDown to
        /// OnClientPanelMouseDown, the close and minimize labels swap images on hover and press,
        /// and the form itself is borderless, cannot maximize and is kept off the taskbar. The tray
        /// menu item texts set here are replaced from Strings each time the menu opens.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            TSLLabelControl labelVersion;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Sims3LauncherForm));
            mLogoPanel = new Panel();
            mNotifyIcon = new NotifyIcon(components);
            trayContextMenu = new ContextMenuStrip(components);
            restoreToolStripMenuItem = new ToolStripMenuItem();
            minimizeToolStripMenuItem = new ToolStripMenuItem();
            exitToolStripMenuItem = new ToolStripMenuItem();
            mPanelsViewPanel = new Panel();
            mUpdatesPointer = new TSLLabelControl();
            mContentManagerPointer = new TSLLabelControl();
            mUploadPointer = new TSLLabelControl();
            mContentPointer = new TSLLabelControl();
            mWelcomePointer = new TSLLabelControl();
            mTitleLabel = new TSLLabelControl();
            mGameVersionLabel = new TSLLabelControl();
            mUpdatesButton = new NavButtonControl();
            mCloseButton = new TSLLabelControl();
            mMinimizeButton = new TSLLabelControl();
            mGameButton = new TSLPlayButtonControl();
            mWelcomeButton = new NavButtonControl();
            mContentManagerButton = new NavButtonControl();
            mContentButton = new NavButtonControl();
            mUploadButton = new NavButtonControl();
            mToolTip = new CustomToolTip(components);
            labelVersion = new TSLLabelControl();
            trayContextMenu.SuspendLayout();
            this.SuspendLayout();
            //
            // labelVersion
            //
            resources.ApplyResources(labelVersion, "labelVersion");
            labelVersion.AutoEllipsis = true;
            labelVersion.BackColor = Color.Transparent;
            labelVersion.ForeColor = Color.FromArgb(132, 88, 59);
            labelVersion.Name = "labelVersion";
            mToolTip.SetToolTip(labelVersion, resources.GetString("labelVersion.ToolTip"));
            labelVersion.UseMnemonic = false;
            labelVersion.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mLogoPanel
            //
            mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_en;
            resources.ApplyResources(mLogoPanel, "mLogoPanel");
            mLogoPanel.Name = "mLogoPanel";
            mLogoPanel.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mNotifyIcon
            //
            mNotifyIcon.BalloonTipIcon = ToolTipIcon.Info;
            mNotifyIcon.ContextMenuStrip = trayContextMenu;
            resources.ApplyResources(mNotifyIcon, "mNotifyIcon");
            mNotifyIcon.MouseDoubleClick += new MouseEventHandler(OnNotifyIconDoubleClick);
            //
            // trayContextMenu
            //
            trayContextMenu.Items.AddRange(new ToolStripItem[] {
                restoreToolStripMenuItem,
                minimizeToolStripMenuItem,
                exitToolStripMenuItem});
            trayContextMenu.Name = "trayContextMenu";
            resources.ApplyResources(trayContextMenu, "trayContextMenu");
            trayContextMenu.Opening += new CancelEventHandler(trayContextMenu_Opening);
            //
            // restoreToolStripMenuItem
            //
            restoreToolStripMenuItem.DisplayStyle = ToolStripItemDisplayStyle.Text;
            restoreToolStripMenuItem.Name = "restoreToolStripMenuItem";
            resources.ApplyResources(restoreToolStripMenuItem, "restoreToolStripMenuItem");
            restoreToolStripMenuItem.Click += new EventHandler(restoreToolStripMenuItem_Click);
            //
            // minimizeToolStripMenuItem
            //
            minimizeToolStripMenuItem.Name = "minimizeToolStripMenuItem";
            resources.ApplyResources(minimizeToolStripMenuItem, "minimizeToolStripMenuItem");
            minimizeToolStripMenuItem.Click += new EventHandler(minimizeToolStripMenuItem_Click);
            //
            // exitToolStripMenuItem
            //
            exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(exitToolStripMenuItem, "exitToolStripMenuItem");
            exitToolStripMenuItem.Click += new EventHandler(exitToolStripMenuItem_Click);
            //
            // mPanelsViewPanel
            //
            mPanelsViewPanel.BackColor = Color.Transparent;
            resources.ApplyResources(mPanelsViewPanel, "mPanelsViewPanel");
            mPanelsViewPanel.Name = "mPanelsViewPanel";
            //
            // mUpdatesPointer
            //
            resources.ApplyResources(mUpdatesPointer, "mUpdatesPointer");
            mUpdatesPointer.AutoEllipsis = true;
            mUpdatesPointer.BackColor = Color.Transparent;
            mUpdatesPointer.ForeColor = Color.White;
            mUpdatesPointer.Image = Resources.launcher_leftpanel_section_pointer;
            mUpdatesPointer.Name = "mUpdatesPointer";
            mUpdatesPointer.UseMnemonic = false;
            mUpdatesPointer.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mContentManagerPointer
            //
            resources.ApplyResources(mContentManagerPointer, "mContentManagerPointer");
            mContentManagerPointer.AutoEllipsis = true;
            mContentManagerPointer.BackColor = Color.Transparent;
            mContentManagerPointer.ForeColor = Color.White;
            mContentManagerPointer.Image = Resources.launcher_leftpanel_section_pointer;
            mContentManagerPointer.Name = "mContentManagerPointer";
            mContentManagerPointer.UseMnemonic = false;
            mContentManagerPointer.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mUploadPointer
            //
            resources.ApplyResources(mUploadPointer, "mUploadPointer");
            mUploadPointer.AutoEllipsis = true;
            mUploadPointer.BackColor = Color.Transparent;
            mUploadPointer.ForeColor = Color.White;
            mUploadPointer.Image = Resources.launcher_leftpanel_section_pointer;
            mUploadPointer.Name = "mUploadPointer";
            mUploadPointer.UseMnemonic = false;
            mUploadPointer.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mContentPointer
            //
            resources.ApplyResources(mContentPointer, "mContentPointer");
            mContentPointer.AutoEllipsis = true;
            mContentPointer.BackColor = Color.Transparent;
            mContentPointer.ForeColor = Color.White;
            mContentPointer.Image = Resources.launcher_leftpanel_section_pointer;
            mContentPointer.Name = "mContentPointer";
            mContentPointer.UseMnemonic = false;
            mContentPointer.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mWelcomePointer
            //
            resources.ApplyResources(mWelcomePointer, "mWelcomePointer");
            mWelcomePointer.AutoEllipsis = true;
            mWelcomePointer.BackColor = Color.Transparent;
            mWelcomePointer.FlatStyle = FlatStyle.Flat;
            mWelcomePointer.ForeColor = Color.White;
            mWelcomePointer.Image = Resources.launcher_leftpanel_section_pointer;
            mWelcomePointer.Name = "mWelcomePointer";
            mWelcomePointer.UseMnemonic = false;
            mWelcomePointer.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mTitleLabel
            //
            mTitleLabel.AutoEllipsis = true;
            mTitleLabel.BackColor = Color.Transparent;
            resources.ApplyResources(mTitleLabel, "mTitleLabel");
            mTitleLabel.ForeColor = Color.FromArgb(79, 25, 0);
            mTitleLabel.Name = "mTitleLabel";
            mTitleLabel.UseMnemonic = false;
            mTitleLabel.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mGameVersionLabel
            //
            mGameVersionLabel.AutoEllipsis = true;
            mGameVersionLabel.BackColor = Color.Transparent;
            resources.ApplyResources(mGameVersionLabel, "mGameVersionLabel");
            mGameVersionLabel.ForeColor = Color.FromArgb(132, 88, 59);
            mGameVersionLabel.Name = "mGameVersionLabel";
            mGameVersionLabel.UseMnemonic = false;
            mGameVersionLabel.MouseDown += new MouseEventHandler(OnClientPanelMouseDown);
            //
            // mUpdatesButton
            //
            mUpdatesButton.AutoEllipsis = true;
            mUpdatesButton.BackColor = Color.Transparent;
            resources.ApplyResources(mUpdatesButton, "mUpdatesButton");
            mUpdatesButton.Checked = false;
            mUpdatesButton.FlatStyle = FlatStyle.Flat;
            mUpdatesButton.ForeColor = Color.FromArgb(79, 25, 0);
            mUpdatesButton.Image = Resources.launcher_leftpanel_btn_section;
            mUpdatesButton.Name = "mUpdatesButton";
            mUpdatesButton.TabStop = true;
            mToolTip.SetToolTip(mUpdatesButton, resources.GetString("mUpdatesButton.ToolTip"));
            mUpdatesButton.Click += new EventHandler(mUpdatesButton_Click);
            //
            // mCloseButton
            //
            mCloseButton.AutoEllipsis = true;
            mCloseButton.BackColor = Color.Transparent;
            resources.ApplyResources(mCloseButton, "mCloseButton");
            mCloseButton.FlatStyle = FlatStyle.Flat;
            mCloseButton.ForeColor = Color.FromArgb(0, 75, 112);
            mCloseButton.Image = Resources.launcher_btn_close;
            mCloseButton.Name = "mCloseButton";
            mToolTip.SetToolTip(mCloseButton, resources.GetString("mCloseButton.ToolTip"));
            mCloseButton.UseMnemonic = false;
            mCloseButton.Click += new EventHandler(mCloseButton_Click);
            mCloseButton.MouseDown += new MouseEventHandler(mCloseButton_MouseDown);
            mCloseButton.MouseEnter += new EventHandler(mCloseButton_MouseEnter);
            mCloseButton.MouseLeave += new EventHandler(mCloseButton_MouseLeave);
            //
            // mMinimizeButton
            //
            mMinimizeButton.AutoEllipsis = true;
            mMinimizeButton.BackColor = Color.Transparent;
            resources.ApplyResources(mMinimizeButton, "mMinimizeButton");
            mMinimizeButton.FlatStyle = FlatStyle.Flat;
            mMinimizeButton.ForeColor = Color.FromArgb(0, 75, 112);
            mMinimizeButton.Image = Resources.launcher_btn_minimize;
            mMinimizeButton.Name = "mMinimizeButton";
            mToolTip.SetToolTip(mMinimizeButton, resources.GetString("mMinimizeButton.ToolTip"));
            mMinimizeButton.UseMnemonic = false;
            mMinimizeButton.Click += new EventHandler(mMinimizeButton_Click);
            mMinimizeButton.MouseDown += new MouseEventHandler(mMinimizeButton_MouseDown);
            mMinimizeButton.MouseEnter += new EventHandler(mMinimizeButton_MouseEnter);
            mMinimizeButton.MouseLeave += new EventHandler(mMinimizeButton_MouseLeave);
            //
            // mGameButton
            //
            mGameButton.AutoEllipsis = true;
            mGameButton.BackColor = Color.Transparent;
            resources.ApplyResources(mGameButton, "mGameButton");
            mGameButton.FlatStyle = FlatStyle.Flat;
            mGameButton.Image = Resources.launcher_leftpanel_btn_play;
            mGameButton.Name = "mGameButton";
            mToolTip.SetToolTip(mGameButton, resources.GetString("mGameButton.ToolTip"));
            mGameButton.Click += new EventHandler(OnPLayBtnClick);
            //
            // mWelcomeButton
            //
            mWelcomeButton.AutoEllipsis = true;
            mWelcomeButton.BackColor = Color.Transparent;
            resources.ApplyResources(mWelcomeButton, "mWelcomeButton");
            mWelcomeButton.Checked = false;
            mWelcomeButton.FlatStyle = FlatStyle.Flat;
            mWelcomeButton.ForeColor = Color.FromArgb(79, 25, 0);
            mWelcomeButton.Image = Resources.launcher_leftpanel_btn_section;
            mWelcomeButton.Name = "mWelcomeButton";
            mToolTip.SetToolTip(mWelcomeButton, resources.GetString("mWelcomeButton.ToolTip"));
            mWelcomeButton.Click += new EventHandler(mWelcomeButton_Click);
            //
            // mContentManagerButton
            //
            mContentManagerButton.AutoEllipsis = true;
            mContentManagerButton.BackColor = Color.Transparent;
            resources.ApplyResources(mContentManagerButton, "mContentManagerButton");
            mContentManagerButton.Checked = false;
            mContentManagerButton.FlatStyle = FlatStyle.Flat;
            mContentManagerButton.ForeColor = Color.FromArgb(0, 34, 102);
            mContentManagerButton.Name = "mContentManagerButton";
            mContentManagerButton.TabStop = true;
            mToolTip.SetToolTip(mContentManagerButton, resources.GetString("mContentManagerButton.ToolTip"));
            mContentManagerButton.Click += new EventHandler(mContentManagerButton_Click);
            //
            // mContentButton
            //
            mContentButton.AutoEllipsis = true;
            mContentButton.BackColor = Color.Transparent;
            resources.ApplyResources(mContentButton, "mContentButton");
            mContentButton.Checked = false;
            mContentButton.FlatStyle = FlatStyle.Flat;
            mContentButton.ForeColor = Color.FromArgb(0, 34, 102);
            mContentButton.Name = "mContentButton";
            mContentButton.TabStop = true;
            mToolTip.SetToolTip(mContentButton, resources.GetString("mContentButton.ToolTip"));
            mContentButton.Click += new EventHandler(OnContentBtnClick);
            //
            // mUploadButton
            //
            mUploadButton.AutoEllipsis = true;
            mUploadButton.BackColor = Color.Transparent;
            resources.ApplyResources(mUploadButton, "mUploadButton");
            mUploadButton.Checked = false;
            mUploadButton.FlatStyle = FlatStyle.Flat;
            mUploadButton.ForeColor = Color.FromArgb(0, 34, 102);
            mUploadButton.Name = "mUploadButton";
            mUploadButton.TabStop = true;
            mToolTip.SetToolTip(mUploadButton, resources.GetString("mUploadButton.ToolTip"));
            mUploadButton.Click += new EventHandler(OnUploadClick);
            //
            // Sims3LauncherForm
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = SystemColors.Control;
            this.BackgroundImage = Resources.launcher_bk_outer;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(mUpdatesPointer);
            this.Controls.Add(mContentManagerPointer);
            this.Controls.Add(mUploadPointer);
            this.Controls.Add(mContentPointer);
            this.Controls.Add(mWelcomePointer);
            this.Controls.Add(mTitleLabel);
            this.Controls.Add(mGameVersionLabel);
            this.Controls.Add(mUpdatesButton);
            this.Controls.Add(labelVersion);
            this.Controls.Add(mCloseButton);
            this.Controls.Add(mMinimizeButton);
            this.Controls.Add(mPanelsViewPanel);
            this.Controls.Add(mGameButton);
            this.Controls.Add(mWelcomeButton);
            this.Controls.Add(mContentManagerButton);
            this.Controls.Add(mLogoPanel);
            this.Controls.Add(mContentButton);
            this.Controls.Add(mUploadButton);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            this.Name = "Sims3LauncherForm";
            ShowInTaskbar = false;
            FormClosing += new FormClosingEventHandler(OnFormShutdown);
            Shown += new EventHandler(OnFormShown);
            this.MouseWheel += new MouseEventHandler(Sims3LauncherForm_MouseWheel);
            this.Resize += new EventHandler(OnResize);
            trayContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Acts only when the patch list is non-empty, the change is a game client update and the
        /// update mode is prompt; a missing PatchManager or any other case returns with no effect.
        /// If the user accepts, installation starts with the restart command line, then the manager
        /// disconnects and the app exits. If the install cannot start, an error is shown and the
        /// launcher keeps running. Declining the prompt leaves everything as it was.
        /// </summary>
        public void PatchListChanges_AsyncCallback(PatchListChangeEventArgs args)
        {
            // handle the case where updates are available
            PatchManager pm = PatchManager.Instance;
            if (null == pm)
            {
                return;
            }

            List<SoftwareUpdateData> patches = pm.PatchList;
            if (patches.Count > 0 && args.IsGameClientUpdate &&
                 AppSettings.Instance.UpdateMode == SoftwareUpdateMode.kPrompt)
            {
                DialogResult dr = ModalDialog.ShowDialog(Strings.kPrompt_PromptToUpdate,
                    Strings.kPrompt_UpdateAvailable);

                if (DialogResult.OK == dr)
                {
                    TSLHost.PatchInstallResponse response;
                    bool result = pm.InstallGamePatches(out response, Utils.RestartCmdLine);
                    if (!result)
                    {
                        // Should never happen, but in case it does, because the user
                        // has apparently indicated that they want
                        // to apply the update, notify them that we're not going to install
                        // (can't start process) and let them know they can run the launcher and
                        // get the update some other way.
                        Utils.DisplayError(Strings.kError_PatchInstallStartError);
                        return;
                    }

                    // no return from this method.  TSL will be terminating these apps
                    // and installing updates.
                    pm.Disconnect();
                    AppManager.Instance.ExitApp();
                }
            }
        }

        /// <summary>
        /// Hides the form, shows a tray balloon, then saves the browser's current address and
        /// replaces the page with about:blank. The saved address is what OnResize reloads when the
        /// window is Normal again, so it must be captured before the blank page is loaded.
        /// </summary>
        internal void HideinTaskBar()
        {
            Hide();
            DisplayNotification(Strings.kNotify_RunningInTray);

            mUrlToRestore = mMainPanelView.MainBrowser.Url;
            mMainPanelView.MainBrowser.Url = new Uri("about:blank");
        }

        /// <summary>
        /// When the window was minimized, setting Normal raises Resize, and OnResize then reloads
        /// the page saved by HideinTaskBar. Telemetry is handled on every display, not just the
        /// first.
        /// </summary>
        internal void Display()
        {
            Show();

            WindowState = FormWindowState.Normal;

            // handle the telemetry data
            mAppManager.HandleTelemetryData();
        }

        /// <summary>
        /// kBalloonTipTime is passed as the balloon timeout in milliseconds.
        /// </summary>
        internal void DisplayNotification(String mssg)
        {
            mNotifyIcon.BalloonTipText = mssg;
            mNotifyIcon.ShowBalloonTip(kBalloonTipTime);
        }

        /// <summary>
        /// Picks the first panel in priority order: compatibility mode shows updates, launch from
        /// the game shows upload, anything else shows main. For example, bLaunchedFromGame true
        /// outside compatibility mode selects the upload panel and, further down, checks the upload
        /// button. Script, download and game-process events are hooked only outside compatibility
        /// mode.
        /// </summary>
        internal void Init(Boolean bLaunchedFromGame)
        {
            mAppManager = AppManager.Instance;

            if (mAppManager.IsCompatibilityMode)
            {
                SelectPanel(PanelIndices.kUpdatesPanel);
                mUpdatesPanelView.Refresh();
            }
            else if (bLaunchedFromGame)
            {
                SelectPanel(PanelIndices.kUploadPanel);
            }
            else
            {
                SelectPanel(PanelIndices.kMainPanel);
            }
    
            if (!mAppManager.IsCompatibilityMode)
            {
                // Login, logout and homepage requests from the page script, and transfer updates
                // from the DownloadManager, all come back to handlers in this form.
                ScriptMethods.Instance.OnLogin += new ScriptMethods.LoginHandler(HandleLoginEvent);
                ScriptMethods.Instance.OnLogout += new ScriptMethods.LogoutHandler(HandleLogoutEvent);
                ScriptMethods.Instance.OnDisplayHomepage +=
                    new ScriptMethods.DisplayHomepageHandler(HandleDisplayHomePageEvent);
                DownloadManager.Instance.OnTransferUpdate += new DownloadManager.TransferUpdateHandler(OnTransferError);
            }

            mNotifyIcon.Icon = Resources.Sims3;
            mNotifyIcon.Visible = true;

            // set custom font.
            Win32.SetProp(Handle, "D5A92EB8-CC65-47c5-9B87-2B6876C65D85", (int)Handle);
            // The line before reads Handle, which creates the form's window if it does not yet
            // exist, so the window property is in place before the ambient font is applied.
            mAppManager.SetAmbientFont(this);

            GameController gc = GameController.Instance;

            // With no GameController the game events stay unhooked and the version label keeps its
            // designer text.
            if (null != gc)
            {
                gc.GameProcessExitedEvent += new GameProcessExitedDelegate(OnGameExited);
                // Install and uninstall exits share OnGameExited, so the buttons are unlocked
                // after any of the three processes ends.
                gc.InstallExitedEvent += new InstallExitedDelegate(OnGameExited);
                gc.UnInstallExitedEvent += new UnInstallExitedDelegate(OnGameExited);
                gc.GameProcessStartedEvent += new GameProcessStartedDelegate(OnGameStarted);

                mGameVersionLabel.Text = gc.GameVersion;
                if (0 == mGameVersionLabel.Text.CompareTo("0.0.0.0"))
                {
                    try
                    {
                        string filepath = System.IO.Path.Combine(Application.StartupPath, "properties.txt");
                        if (System.IO.File.Exists(filepath))
                        {
                            using (System.IO.FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read))
                            using (System.IO.StreamReader sr = new StreamReader(fs))
                            {
                                string buf = sr.ReadToEnd();
                                Log.LogMessage(buf);
                                mGameVersionLabel.Text =
                                    buf.Split(new Char[] { ' ', ' ' })[1];
                            }
                        }
                        else
                        {
                            mGameVersionLabel.Text = "Localbuild.Release";
                        }
                    }
                    catch (Exception exp)
                    {
                    }
                }
            }

            // In compatibility mode every navigation button but updates, and the play button, is
            // disabled, and updates is checked to match the panel chosen above.
            if (mAppManager.IsCompatibilityMode)
            {
                mWelcomeButton.Enabled = false;
                mUploadButton.Enabled = false;
                mGameButton.Enabled = false;
                mContentManagerButton.Enabled = false;
                mContentButton.Enabled = false;

                mUpdatesButton.Checked = true;
            }
            else
            {
                if (bLaunchedFromGame)
                {
                    mUploadButton.Checked = true;
                }
                else
                {
                    mWelcomeButton.Checked = true;
                }
            }
        }

        /// <summary>
        /// An empty url leaves the browser and mContentUrl as they were. On first run a non-empty
        /// registration url is loaded in place of the content url, and IsFirstRun is cleared so
        /// only that first call shows it. For example, first run with both urls shows the
        /// registration page; a later call loads the content url.
        /// </summary>
        internal void SetContentUrl(String url, String registerUrl)
        {
            if (!string.IsNullOrEmpty(url))
            {
                mContentUrl = new System.Uri(url);
                if (AppSettings.Instance.IsFirstRun)
                {
                    if (!string.IsNullOrEmpty(registerUrl))
                    {
                        mMainPanelView.MainBrowser.Url = new System.Uri(registerUrl);   
                    }
                    else
                    {
                        mMainPanelView.MainBrowser.Url = mContentUrl;
                    }
                    AppSettings.Instance.IsFirstRun = false;
                }
                else
                {
                    mMainPanelView.MainBrowser.Url = mContentUrl;
                }
            }
        }

        /// <summary>
        /// An empty url keeps the previous mLoginUrl, which is what DoLogin loads.
        /// </summary>
        internal void SetLoginUrl(String url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                mLoginUrl = new System.Uri(url);
            }
        }

        /// <summary>
        /// Chooses the logo by substring tests on the lowercase UI culture name, and the first test
        /// that matches wins. Traces: "fr-ca" gives the French logo, "es-mx" and "pt-br" give the
        /// English one, "zh-tw" the tw logo and "zh-cn" the ch logo, "sv-se" reaches the se branch,
        /// and a culture matching no test gets English.
        /// </summary>
        void SetLogo()
        {
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentUICulture;

            String CurrentCultureLanguageId = ci.Name.ToLower();

            if (CurrentCultureLanguageId.Contains("fr"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_fr;
            }
            else if (CurrentCultureLanguageId.Contains("de"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_de;
            }
            else if (CurrentCultureLanguageId.Contains("es"))
            {
                if (CurrentCultureLanguageId.Contains("mx"))
                {
                    mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_en; //Spanish (Mexico)
                }
                else
                {
                    mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_es;
                }
            }
            else if (CurrentCultureLanguageId.Contains("nl"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_nl;
            }
            else if (CurrentCultureLanguageId.Contains("pl"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_pl;
            }
            else if (CurrentCultureLanguageId.Contains("pt"))
            {
                if (CurrentCultureLanguageId.Contains("br"))
                {
                    mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_en; //Portuguese (Brazil)
                }
                else
                {
                    mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_pr;
                }
            }
            else if (CurrentCultureLanguageId.Contains("zh"))
            {
                if (CurrentCultureLanguageId.Contains("tw"))
                {
                    mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_tw;
                }
                else
                {
                    mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_ch;
                }
            }
            else if (CurrentCultureLanguageId.Contains("ja"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_jp;
            }
            else if (CurrentCultureLanguageId.Contains("se"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_se;
            }
            else if (CurrentCultureLanguageId.Contains("th"))
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_th;
            }
            else
            {
                mLogoPanel.BackgroundImage = Resources.launcher_leftpanel_logo_en;
            }
        }

        /// <summary>
        /// Returns at once when no input file is pending. The stored name is cleared before
        /// installing, so a later call from OnFormShown or the install message finds it empty. The
        /// download panel is shown first, then asked to install the file.
        /// </summary>
        void InstallInputFile()
        {
            string inputFile = mAppManager.InputFile;
            if (String.IsNullOrEmpty(inputFile))
            {
                return;
            }

            mAppManager.InputFile = string.Empty;
            DoDownload();
            mDownloadPanelView.RequestPackageInstall(inputFile);
        }

        /// <summary>
        /// While a game process runs, all six navigation and play buttons are disabled.
        /// </summary>
        void OnGameStarted()
        {
            mGameButton.Enabled = false;
            mUpdatesButton.Enabled = false;
            mContentManagerButton.Enabled = false;
            mWelcomeButton.Enabled = false;
            mUploadButton.Enabled = false;
            mContentButton.Enabled = false;
        }

        /// <summary>
        /// Play, updates and welcome are always re-enabled; the other three follow their remembered
        /// flags, so a button never enabled by DataFoundEventHandler stays as the flag says.
        /// </summary>
        void OnGameExited()
        {
            mGameButton.Enabled = true;
            mUpdatesButton.Enabled = true;
            mContentManagerButton.Enabled = mContentManagerButtonEnabled;
            mWelcomeButton.Enabled = true;
            mUploadButton.Enabled = mUploadButtonEnabled;
            mContentButton.Enabled = mContentButtonEnabled;
        }

        // fix to hilite welcome tab to indicate to the user we have fallen back to a known location.
        void UpdateUIControls()
        {
            mWelcomeButton.Checked = true;
        }

        /// <summary>
        /// Marks the button matching the data type as having new data: downloads go to content,
        /// uploads and media to upload, patches to updates and installed to content manager. Other
        /// types are ignored.
        /// </summary>
        void NewDataEventHandler(DataType type)
        {
            switch (type)
            {
                case DataType.kDownloads:
                    mContentButton.NewDatafound = true;
                    break;

                case DataType.kUploads:
                case DataType.kMedia:
                    mUploadButton.NewDatafound = true;
                    break;

                case DataType.kPatches:
                    mUpdatesButton.NewDatafound = true;
                    break;

                case DataType.kInstalled:
                    mContentManagerButton.NewDatafound = true;
                    break;

            }
        }

        /// <summary>
        /// Unlike the new-data handler, this enables the button and also records the flag, so a
        /// later OnGameExited keeps it enabled. Patches are not handled here.
        /// </summary>
        void DataFoundEventHandler(DataType type)
        {
            switch (type)
            {
                case DataType.kDownloads:
                    mContentButtonEnabled = true;
                    mContentButton.Enabled = true;
                    break;

                case DataType.kInstalled:
                    mContentManagerButtonEnabled = true;
                    mContentManagerButton.Enabled = true;
                    break;

                case DataType.kUploads:
                case DataType.kMedia:
                    mUploadButtonEnabled = true;
                    mUploadButton.Enabled = true;
                    break;
            }
        }

        #region Uri Launch Related
        #region Game Launch Event Handlers

        /// <summary>
        /// With no controller an error is shown. If the game already runs, the launcher switches to
        /// it and closes on success, or shows an error. Otherwise it launches in enable mode when
        /// the content panel wrote a temp file, passing that file, or else launches normally. The
        /// result goes to Utils.HandleGameLaunchResult, and the form closes when that returns true.
        /// </summary>
        void OnPLayBtnClick(object sender, EventArgs e)
        {
            GameController gc = mAppManager.GameCon;

            if (null == gc)
            {
                Utils.DisplayError(Strings.kError_ProcessCanNotStart);
                return;
            }

            if (gc.IsGameLaunched)
            {
                if (gc.SwitchToGame())
                    Close();
                else
                    Utils.DisplayError(Strings.kError_GameIsRunning);
                return;
            }

            GameController.GameLaunchResult result =
                GameController.GameLaunchResult.kSuccess;

            GameController.GameMode mode = GameController.GameMode.kRunGame;
            String tempFile = null;
            // tempFile is filled by the content panel and is passed only in enable mode.
            if (ShouldRunGameInEnableMode(out tempFile))
                mode = GameController.GameMode.kEnable;

            if (mode == GameController.GameMode.kEnable)
                result = gc.LaunchGameMode(tempFile, GameController.GameMode.kEnable);
            else
                result = gc.LaunchGame();

            if (Utils.HandleGameLaunchResult(result, mode, true, this))
            {
                Close();
            }
        }
        #endregion
        #endregion
        #region event handlers
        /// <summary>
        /// Outside compatibility mode, closing is refused while the game controller waits on a
        /// response; the tray Exit item is disabled under the same condition. Otherwise the tray
        /// icon is hidden and disposed and the app manager is disposed.
        /// </summary>
        void OnFormShutdown(object sender, FormClosingEventArgs e)
        {
            if (!mAppManager.IsCompatibilityMode && GameController.Instance.IsWaitingOnResponse)
            {
                e.Cancel = true;
                return;
            }

            mNotifyIcon.Visible = false;
            mNotifyIcon.Dispose();
            mAppManager.Dispose();
        }

        /// <summary>
        /// A Normal window is restored and brought to the foreground. A window minimized to the
        /// tray is still in the Minimized state, so it goes through Display, which shows it again.
        /// </summary>
        void OnNotifyIconDoubleClick(object sender, MouseEventArgs e)
        {
            if (WindowState == FormWindowState.Normal)
            {
                ShowWindow(Handle, kShowWindowRestore);
                SetForegroundWindow(Handle);
            }
            else
            {
                Display();
            }
        }

        /// <summary>
        /// Minimizing hides the window to the tray. Returning to Normal reloads the saved page once
        /// and clears it, so later resizes do not reload it.
        /// </summary>
        void OnResize(object sender, System.EventArgs e)
        {
            if (FormWindowState.Minimized == WindowState)
            {
                HideinTaskBar();
            }
            else if (FormWindowState.Normal == WindowState)
            {
                if (null != mUrlToRestore)
                {
                    mMainPanelView.MainBrowser.Url = mUrlToRestore;
                    mUrlToRestore = null;
                }
            }
        }

        /// <summary>
        /// The pending input file is installed first, then queued command messages are handled,
        /// then telemetry.
        /// </summary>
        void OnFormShown(object sender, EventArgs e)
        {
            InstallInputFile();
            mAppManager.HandleCommandMessageData();

            // handle the telemetry data
            mAppManager.HandleTelemetryData();
        }

        // refresh download manager login if logged in
        void HandleLoginEvent()
        {
            // The browser's cookies after login are handed to the DownloadManager. The form then
            // returns to the panel DoLogin recorded, checking its button when one exists; kUnknown
            // has no button.
            HtmlDocument doc = mMainPanelView.MainBrowser.Document;
            DownloadManager.Instance.ParseCookies(doc.Cookie);
            NavButtonControl panelButton = GetPanelButton(mPostLoginTab);
            if (null != panelButton)
            {
                panelButton.Checked = true;
            }
            SelectPanel(mPostLoginTab);

            // reset on every login.
            mPostLoginTab = PanelIndices.kMainPanel;
        }

        /// <summary>
        /// Only the DownloadManager's logged-in flag changes; the current panel stays as it is.
        /// </summary>
        void HandleLogoutEvent()
        {
            // tell the DownloadManager we are logged out.
            DownloadManager.Instance.LoggedIn = false;
        }

        /// <summary>
        /// Loads the address given to SetContentUrl; before that call mContentUrl is null.
        /// </summary>
        void HandleDisplayHomePageEvent()
        {
            mMainPanelView.MainBrowser.Url = mContentUrl;
        }

        /// <summary>
        /// The current panel must be read before SelectPanel switches to main, or the post-login
        /// panel would always be main. For example, calling this from the upload panel shows the
        /// login page on main, and HandleLoginEvent returns to upload.
        /// </summary>
        public void DoLogin()
        {
            mPostLoginTab = GetCurrentPanel();
            mMainPanelView.MainBrowser.Url = mLoginUrl;
            mWelcomeButton.Checked = true;
            SelectPanel(PanelIndices.kMainPanel);
        }

        /// <summary>
        /// Does nothing when the download panel is already shown; otherwise it checks the content
        /// button and shows that panel.
        /// </summary>
        public void DoDownload()
        {
            PanelIndices currentPanel = GetCurrentPanel();
            if (currentPanel != PanelIndices.kDownloadPanel)
            {
                if (null != mContentButton)
                {
                    mContentButton.Checked = true;
                }
                SelectPanel(PanelIndices.kDownloadPanel);
            }
        }

        /// <summary>
        /// Receives every transfer update, not only failures. A friendly server message wins over
        /// the result code. Success and cancel leave the status text alone. Listed error codes and
        /// any unrecognized code share the default branch, which writes a download or upload
        /// message by transfer type and is the only branch guarding against a null item. Any
        /// exception is swallowed.
        /// </summary>
        void OnTransferError(object sender, TransferEventArgs e)
        {
            try
            {
                if (null != e.ResultMessage && !String.IsNullOrEmpty(e.ResultMessage.FriendlyMessage))
                {
                    e.Item.StatusText = e.ResultMessage.FriendlyMessage;
                    return;
                }

                switch (e.ResultCode)
                {
                    case TransferResultCode.kAlreadyInstalled:
                        e.Item.StatusText = String.Format(
                            Strings.kError_DownloadFailed_AlreadyInstalled, e.Item.ContentName);
                        break;

                    case TransferResultCode.kUnsupportedTypeDownload:
                        e.Item.StatusText = String.Format(
                            Strings.kError_UnsupportedTypeDownload, e.Item.ContentName);
                        break;

                    case TransferResultCode.kAlreadyUploaded:
                        e.Item.StatusText = String.Format(
                            Strings.kError_AlreadyUploaded, e.Item.ContentName);
                        break;

                    case TransferResultCode.kUploadNetworkError:
                        e.Item.StatusText = Strings.kError_UploadNetworkError;
                        break;

                    case TransferResultCode.kUploadServerError:
                        e.Item.StatusText = Strings.kError_UploadServerError;
                        break;

                    case TransferResultCode.kUploadUnknownError:
                        e.Item.StatusText = Strings.kError_UploadUnknownError;
                        break;

                    case TransferResultCode.kSuccess:
                    case TransferResultCode.kCancelled:
                        break;

                    case TransferResultCode.kTransferInProgress:
                    case TransferResultCode.kUnknown:
                    case TransferResultCode.kInfoZipFailed:
                    case TransferResultCode.kDownloadNetworkError:
                    case TransferResultCode.kDownloadSecurityError:
                    case TransferResultCode.kDownloadServerError:
                    case TransferResultCode.kDownloadUnknownError:
                    case TransferResultCode.kFilesystemFull:
                    case TransferResultCode.kAuthenticationFailed:
                    case TransferResultCode.kOpenArchiveError:
                    case TransferResultCode.kMediaProcessingFailed:
                    default:
                        TransferItemBase item = e.Item;
                        if (null != item)
                        {
                            if (TransferType.kDownload == item.XferType)
                            {
                                e.Item.StatusText = String.Format(Strings.kError_DownloadFailed, item.ContentName);
                            }
                            else if (TransferType.kUpload == item.XferType
                                || TransferType.kMedia == item.XferType)
                            {
                                e.Item.StatusText = Strings.kError_ContentUpload;
                            }
                        }

                        break;
                }
            }
            catch (Exception exception)
            {
                // formatting or other unexpected error.
            }
        }

        protected override void WndProc(ref Message msg)
        {
            // WM_ACTIVATE, WM_COPYDATA and WM_NCHITTEST are standard Win32 messages; the two
            // values at 0x0400 and above lie in the WM_USER range of messages an application
            // defines for itself.
            const int WM_ACTIVATE = 0x0006;
            const int WM_COPYDATA = 0x004A;
            const int WM_NCHITTEST = 0x0084;
            const int K_MSG_INSTALLINPUTFILE = 0x0402;
            const int WM_REACTIVATE = 0x0403;

            if (WM_COPYDATA == msg.Msg)
            {
                // this means a uri is being sent to us from another process.
                // process is done in the main thread.
                // WARNING!!!: MUST copy message contents immediately, since the structure is released on return

                // take the command line and handle it outside the OS msg handling pipeline (we don't want to block another app)
                Win32.COPYDATASTRUCT cds = (Win32.COPYDATASTRUCT) Marshal.PtrToStructure(msg.LParam, typeof (Win32.COPYDATASTRUCT));

                // An empty payload skips deserialization, but the window is still activated below.
                if (cds.cbData > 0)
                {
                    // allocate a managed memory buffer large enough to hold the contents of the message being passed to us
                    Byte[] arrData = new byte[cds.cbData];

                    // copy the message bytes into the buffer
                    Marshal.Copy(cds.lpData, arrData, 0, cds.cbData);

                    MemoryStream memStream = new MemoryStream(arrData);
                    BinaryFormatter binForm = new BinaryFormatter();
                    // The binder limits the types the formatter may create from the copied bytes,
                    // and throws on any other type.
                    binForm.Binder = new CommandMessageBinder();
                    CommandMessageData cmd = (CommandMessageData) binForm.Deserialize(memStream);

                    mAppManager.AddCommandToQueue(cmd);
                }
                // bring main window to front.
                Activate();
            }
            else if (K_MSG_INSTALLINPUTFILE == msg.Msg)
            {
                InstallInputFile();
            }
            else if (WM_NCHITTEST == msg.Msg)
            {
                // The default handler runs first to compute the hit. A hit on the client area is
                // reported as the caption, so pressing anywhere empty moves the borderless form.
                // The return skips the default handler at the end, which would run it a second
                // time.
                base.WndProc(ref msg);
                if ((IntPtr) Win32.HTCLIENT == msg.Result)
                    msg.Result = (IntPtr) Win32.HTCAPTION;
                return;
            }
            else if (WM_REACTIVATE == msg.Msg)
            {
                // Application-defined message that asks this window to show itself again.
                Display();
            }
            else if (WM_ACTIVATE == msg.Msg)
            {
                if (msg.HWnd == Handle)
                {
                    // The low word of wParam is zero on deactivation and nonzero on activation, so
                    // the form is displayed only when it becomes active.
                    if (0 != Win32.LoWord(msg.WParam.ToInt32()))
                        Display();
                }
            }

            base.WndProc(ref msg);
        }

        // only lets the command message and plain data types through deserialization.
        private sealed class CommandMessageBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the name together with its assembly without throwing when the type is not
            /// found. An unknown or disallowed type raises SerializationException, which ends the
            /// deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (null == type || !IsAllowedType(type))
                {
                    throw new SerializationException("Unexpected type in command message: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, and List&lt;&gt; is the only generic type
            /// allowed, with every type argument checked the same way. Anything else must come from
            /// the assembly holding CommandMessageData or be a primitive, an enum or one of the
            /// listed value types. For example, List&lt;Guid&gt; and int[] pass, while
            /// Dictionary&lt;string, string&gt; fails.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowedType(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() != typeof(List<>))
                    {
                        return false;
                    }
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(arg))
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return type.Assembly == typeof(CommandMessageData).Assembly
                    || type.IsPrimitive || type.IsEnum
                    || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid);
            }
        }

        /// <summary>
        /// InitializeComponent sets ShowInTaskbar to false, so the enumeration branch is the one
        /// taken unless that changes. It walks the top-level windows, reads each title into a
        /// 1024-character buffer, and for a title equal to this form's Text checks the handle; on a
        /// match it passes the handle on and returns false, which stops the enumeration.
        /// </summary>
        private void OnClientPanelMouseDown(object sender, MouseEventArgs e)
        {
            if (ShowInTaskbar)
            {
                Utils.OnMainWindowMouseDown(sender, e);
            }
            else // if main was not shown on taskbar just move popup windows to front once
                 // dragged.
            {
                EnumWindowsCallback callback = delegate(int hwnd, int lParam)
                {
                    StringBuilder buf = new StringBuilder(1024);
                    GetWindowText(hwnd, buf, buf.Capacity);
                    if (buf.ToString() == Text)
                    {
                        if (hwnd == Handle.ToInt32())
                        {
                            // found main form     
                            Utils.OnMainWindowMouseDown(Handle);
                            return false;
                        }
                    }
                    return true;
                };

                EnumWindows(callback, 0);
            }
        }

        /// <summary>
        /// Setting Minimized raises Resize, and OnResize hides the window to the tray.
        /// </summary>
        private void mMinimizeButton_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// Swaps the label's image on hover; MouseLeave puts the normal image back and MouseDown
        /// shows the pressed image.
        /// </summary>
        private void mMinimizeButton_MouseEnter(object sender, EventArgs e)
        {
            TSLLabelControl minimizeButton = sender as TSLLabelControl;
            if (null != minimizeButton)
            {
                minimizeButton.Image = Resources.launcher_btn_minimize_over;
            }
        }

        private void mMinimizeButton_MouseLeave(object sender, EventArgs e)
        {
            TSLLabelControl minimizeButton = sender as TSLLabelControl;
            if (null != minimizeButton)
            {
                minimizeButton.Image = Resources.launcher_btn_minimize;
            }
        }

        private void mMinimizeButton_MouseDown(object sender, MouseEventArgs e)
        {
            TSLLabelControl minimizeButton = sender as TSLLabelControl;
            if (null != minimizeButton)
            {
                minimizeButton.Image = Resources.launcher_btn_minimize_down;
            }
        }

        /// <summary>
        /// Close runs OnFormShutdown, which may cancel it while the game controller waits on a
        /// response.
        /// </summary>
        private void mCloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void mCloseButton_MouseEnter(object sender, EventArgs e)
        {
            TSLLabelControl _closeButton = sender as TSLLabelControl;
            if (null != _closeButton)
            {
                _closeButton.Image = Resources.launcher_btn_close_over;
            }
        }

        private void mCloseButton_MouseLeave(object sender, EventArgs e)
        {
            TSLLabelControl _closeButton = sender as TSLLabelControl;
            if (null != _closeButton)
            {
                _closeButton.Image = Resources.launcher_btn_close;
            }
        }

        private void mCloseButton_MouseDown(object sender, MouseEventArgs e)
        {
            TSLLabelControl _closeButton = sender as TSLLabelControl;
            if (null != _closeButton)
            {
                _closeButton.Image = Resources.launcher_btn_close_down;
            }
        }

        private void OnUploadClick(object sender, EventArgs e)
        {
            SelectPanel(PanelIndices.kUploadPanel);
        }

        private void mUpdatesButton_Click(object sender, EventArgs e)
        {
            SelectPanel(PanelIndices.kUpdatesPanel);
        }

        /// <summary>
        /// Reloads the content page when the browser has no address, then shows the main panel.
        /// </summary>
        private void mWelcomeButton_Click(object sender, EventArgs e)
        {
            if (null == mMainPanelView.MainBrowser.Url || string.Empty.Equals(mMainPanelView.MainBrowser.Url.ToString()))
            {
                mMainPanelView.MainBrowser.Url = mContentUrl;
            }

            SelectPanel(PanelIndices.kMainPanel);
        }

        private void mContentManagerButton_Click(object sender, EventArgs e)
        {
            SelectPanel(PanelIndices.kContentManagerPanel);
        }

        private void OnContentBtnClick(object sender, EventArgs e)
        {
            SelectPanel(PanelIndices.kDownloadPanel);
        }
        #endregion

        #region override function
        /// <summary>
        /// The style is replaced, not combined with the base style, so the window gets no caption
        /// or border, while the minimize box and system menu bits keep minimizing available. The
        /// class style is likewise reduced to double-click notification only.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = (WS_CLIPCHILDREN | WS_MINIMIZEBOX | WS_SYSMENU);
                cp.ClassStyle = CS_DBLCLKS;
                return cp;
            }
        }
        #endregion

        #region panel selection
        /// <summary>
        /// kUnknown comes first, so it is the default value of mSelectedPanelIndex and stands for
        /// no panel.
        /// </summary>
        enum PanelIndices
        {
            kUnknown,
            kMainPanel,
            kDownloadPanel,
            kUploadPanel,
            kContentManagerPanel,
            kUpdatesPanel,
        }

        /// <summary>
        /// Hides every view and pointer, then shows one pair. The content manager index shows
        /// mContentPanelView, and the download index pairs mDownloadPanelView with mContentPointer.
        /// kUnknown leaves everything hidden. Layout is suspended for the whole swap.
        /// </summary>
        private void ShowPanel(PanelIndices index)
        {
            this.SuspendLayout();
            mMainPanelView.Visible = false;
            mUploadPanelView.Visible = false;
            mDownloadPanelView.Visible = false;
            mUpdatesPanelView.Visible = false;
            mContentPanelView.Visible = false;
            mWelcomePointer.Visible = false;
            mContentPointer.Visible = false;
            mUploadPointer.Visible = false;
            mContentManagerPointer.Visible = false;
            mUpdatesPointer.Visible = false;      
            
            switch (index)
            {
                case PanelIndices.kContentManagerPanel:
                    CreatePanelHandle(mContentPanelView);
                    mContentPanelView.Visible = true;
                    mContentManagerPointer.Visible = true;
                    break;

                case PanelIndices.kDownloadPanel:
                    CreatePanelHandle(mDownloadPanelView);
                    mDownloadPanelView.Visible = true;
                    mContentPointer.Visible = true;
                    break;

                case PanelIndices.kMainPanel:
                    CreatePanelHandle(mMainPanelView);
                    mMainPanelView.Visible = true;
                    mWelcomePointer.Visible = true;
                    break;

                case PanelIndices.kUpdatesPanel:
                    CreatePanelHandle(mUpdatesPanelView);
                    mUpdatesPanelView.Visible = true;
                    mUpdatesPointer.Visible = true;
                    break;

                case PanelIndices.kUploadPanel:
                    CreatePanelHandle(mUploadPanelView);
                    mUploadPanelView.Visible = true;
                    mUploadPointer.Visible = true;
                    break;
            }
            this.ResumeLayout();
        }

        /// <summary>
        /// Mono raises a panel's Load while it makes the panel's window, before InvokeRequired
        /// works for the panel; the workers the panel starts in Load then touch its rows from their
        /// own threads. A window made while the panel is hidden has Load come when it is shown.
        /// </summary>
        private static void CreatePanelHandle(Control panel)
        {
            if (!panel.IsHandleCreated)
            {
                // Reading Handle creates the window; the value itself is not needed.
                IntPtr handle = panel.Handle;
            }
        }

        /// <summary>
        /// Asking for the panel already shown does nothing, so repeated clicks on the same button
        /// neither hide nor reshow it.
        /// </summary>
        private void SelectPanel(PanelIndices index)
        {
            if (index != mSelectedPanelIndex)
            {
                ShowPanel(index);
                mSelectedPanelIndex = index;
            }
        }

        private PanelIndices GetCurrentPanel()
        {
            return mSelectedPanelIndex;
        }

        /// <summary>
        /// Maps a panel to its navigation button; kUnknown and any other value give null, which
        /// HandleLoginEvent checks for.
        /// </summary>
        NavButtonControl GetPanelButton(PanelIndices panelIdx)
        {
            switch (panelIdx)
            {
                case PanelIndices.kMainPanel:
                    return mWelcomeButton;

                case PanelIndices.kDownloadPanel:
                    return mContentButton;

                case PanelIndices.kUploadPanel:
                    return mUploadButton;

                case PanelIndices.kContentManagerPanel:
                    return mContentManagerButton;

                case PanelIndices.kUpdatesPanel:
                    return mUpdatesButton;

                case PanelIndices.kUnknown:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Asks the ContentManager if a temp file needs be created to 
        /// carry the enabled and disabled files to Game.
        /// </summary>
        private bool ShouldRunGameInEnableMode(out String tempFile)
        {
            // The content panel decides whether a temp file is written and sets tempFile through
            // its own out parameter; false from it also means a normal launch.
            if (null != mContentPanelView)
            {
                if (mContentPanelView.CreateTempFileForEnableDisableMode(out tempFile))
                {
                    return true; 
                }
                return false;
            }
            tempFile = null;
            return false;
        }

        /// <summary>
        /// The wheel is forwarded only to the content manager, download and upload panels; main and
        /// updates ignore it.
        /// </summary>
        private void Sims3LauncherForm_MouseWheel(object sender, MouseEventArgs e)
        {
            PanelIndices currentPanel = GetCurrentPanel();
            switch (currentPanel)
            {
                case PanelIndices.kContentManagerPanel:
                    if (null != mContentPanelView)
                    {
                        mContentPanelView.DoMouseWheelEvent(sender, e);
                    }
                    break;

                case PanelIndices.kDownloadPanel:
                    if (null != mDownloadPanelView)
                    {
                        mDownloadPanelView.DoMouseWheelEvent(sender, e);
                    }
                    break;

                case PanelIndices.kUploadPanel:
                    if (null != mUploadPanelView)
                    {
                        mUploadPanelView.DoMouseWheelEvent(sender, e);
                    }
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Close runs OnFormShutdown, which can still refuse while the game controller waits.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Display();
        }

        private void minimizeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
            // The resize handler has already hidden the window where minimizing resized it; a
            // second hide would keep the blank page as the one to restore.
            if (Visible)
            {
                HideinTaskBar();
            }
        }

        /// <summary>
        /// Item texts are reloaded from Strings on every opening. Restore is enabled only while the
        /// window is hidden and minimize only while it is visible; Exit is disabled under the same
        /// condition that makes OnFormShutdown cancel.
        /// </summary>
        private void trayContextMenu_Opening(object sender, CancelEventArgs e)
        {
            restoreToolStripMenuItem.Text = Strings.kMenu_Restore;
            exitToolStripMenuItem.Text = Strings.kMenu_Close;
            minimizeToolStripMenuItem.Text = Strings.kMenu_Minimize;
            if (Visible)
            {
                restoreToolStripMenuItem.Enabled = false;
                minimizeToolStripMenuItem.Enabled = true;
            }
            else
            {
                restoreToolStripMenuItem.Enabled = true;
                minimizeToolStripMenuItem.Enabled = false;
            }

            exitToolStripMenuItem.Enabled = !GameController.Instance.IsWaitingOnResponse;
        }
        
        #region p/invoke decl.
        /// <summary>
        /// EnumWindows calls this once per top-level window; returning false stops the walk early.
        /// </summary>
        public delegate bool EnumWindowsCallback(int hwnd, int lParam);

        [DllImport("user32.dll")]
        public static extern int EnumWindows(EnumWindowsCallback callback, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern void GetWindowText(int hWnd, StringBuilder text, int nMaxCount);

        /// <summary>
        /// PostMessage is declared publicly for use outside this class.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// ShowWindow and SetForegroundWindow restore the window and bring it to the front on a
        /// tray double-click.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr windowHandle, int showParameter);

        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(IntPtr hWnd);
        #endregion
    }
}
