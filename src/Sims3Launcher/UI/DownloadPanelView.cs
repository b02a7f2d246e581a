/*
 * Shows the launcher's list of downloaded content packs and lets the user select, delete, install
 * or locate them, filtered by the content type of the checked tab. Items come from the shared
 * ContentManager: its update event is marshalled onto the UI thread and routed by event type to
 * the add, remove and update handlers, and its scan-completed event refreshes the buttons and
 * issues any deferred install. Installing writes the selected paths to a temporary file and
 * launches the game in install mode; when the game process exits, its per-file responses mark rows
 * installed or failed. Button enabled states are recomputed from the current selection by
 * UpdateUIControls and cached so EnableControls can disable everything while the game runs and
 * restore it afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Sims3Launcher.UI;
using Sims3Launcher.Localization;
using Sims3Launcher.Data;
using Sims3Launcher.UI.Controls;
using System.Text.RegularExpressions;

namespace Sims3Launcher.UI
{
    /// <summary>
    /// User control that owns the row list through a DownloadFlowLayoutControl and reacts to
    /// ContentManager and GameController events.
    /// </summary>
    public class DownloadPanelView : UserControl
    {
        #region Fields

        private IContainer components;
        private TSLFlowLayoutPanel mDownloadsView;
        private TSLLabelControl mLblDownloadManager;
        private TSLSelectButtonControl mSelectAllBtn;
        private TSLSelectButtonControl mSelectNoneBtn;
        private TSLVerbButtonControl mBtnDelete;
        private TSLVerbButtonControl mBtnInstall;
        private TSLFlowLayoutPanel flowLayoutPanel1;
        private TSLHelpButtonControl mHelpButton;
        private Panel panel5;
        private TSLLabelControl label3;
        private TSLLabelControl label2;
        private TSLLabelControl label1;
        private TSLLabelControl label5;
        private CustomScrollbar mCustomScrollBar;
        private TSLTabLots mLotsTabRadioButton;
        private TSLTabPatterns mPatternsTabRadioButton;
        private TSLTabSims mSimsTabRadioButton;
        private TSLTabAll mAllTabRadioButton;
        private TSLTabObjects mObjectsTabRadioButton;
        private TSLLabelControl mDownloadLabel;
        private TSLLabelControl pictureBox1;
        private TSLLabelControl mTableBottom;
        private CustomToolTip mToolTip;
        /// <summary>
        /// Path of one package waiting to be installed once the panel is initialized and the scan
        /// is done; empty means none is pending, and a newer request overwrites an older one.
        /// </summary>
        private string mRequestedPackageToInstall = string.Empty;
        /// <summary>
        /// Backing fields for the lazily created singletons; always read them through ContentMan
        /// and GameCon so the event handlers get subscribed.
        /// </summary>
        private ContentManager mContentMan;
        private GameController mGameCon;
        /// <summary>
        /// Set at the end of Init; until then install requests are deferred and Load will run Init.
        /// </summary>
        private bool mbInitialized;
        /// <summary>
        /// Set only after an install launch succeeds, so OnGameExited knows to read the game's
        /// responses and refresh installed content.
        /// </summary>
        private bool mbIsInstalling;
        /// <summary>
        /// Cached results of the last selection scan in UpdateUIControls, used by EnableControls to
        /// restore buttons after the game exits.
        /// </summary>
        private bool mbDeleteEnabledState;
        private bool mbInstallEnabledState;
        /// <summary>
        /// Content type of the checked tab; the All tab stores kUnknown, and every add path checks
        /// items against it with Utility.DoesFilterMatch.
        /// </summary>
        private ContentType mDownloadTypeFilter;
        private PictureBox pictureBox2;
        private PictureBox pictureBox3;
        private TSLVerbButtonControl mShowFileButton;
        private TSLLabelControl mESRBLabel;
        private DownloadFlowLayoutControl mDownloadLayoutControl;

        /// <summary>
        /// Serializes the two add handlers so an item's selection subscription and its insertion
        /// into the list happen as one step.
        /// </summary>
        private object mAddItemLock = new object();
        #endregion
        #region Constructors
        public DownloadPanelView()
        {
            InitializeComponent();

            // Double buffering follows the application setting, replacing the value the designer
            // set in InitializeComponent.
            this.DoubleBuffered = AppManager.UseDoubleBuffering;
            Utils.SetRegion(mTableBottom, AppManager.RegionId.kRegion_TableBottomBevel);
            // Rows are added to mDownloadsView only through this wrapper, which also keeps the
            // scroll value and item lookup by key.
            mDownloadLayoutControl = new DownloadFlowLayoutControl(mDownloadsView, this);

            //set up the ESRB label visibility, visible if en, fr or mx
            bool showESRB = false;
            // TryParse overwrites this, with 0 when the SKU is not a number, so a non-numeric SKU
            // leaves showESRB false.
            int sku = 1;

            if (int.TryParse(InstallationInfo.SKU, out sku))
            {
                // SKU 1 checks only the UI language; SKU 7 first requires country US, CA or MX,
                // compared case-insensitively, so "ca" also qualifies.
                if (sku == 1)
                    showESRB = IsESRBLabelVisible();
                else if (sku == 7)
                {
                    string countryCode = InstallationInfo.CountryCode;

                    if (String.Compare(countryCode, "US", true) == 0 ||
                        String.Compare(countryCode, "CA", true) == 0 ||
                        String.Compare(countryCode, "MX", true) == 0)
                    {
                        showESRB = IsESRBLabelVisible();
                    }
                }
            }

            if (!showESRB)
            {
                // The label is kept in the layout but emptied, so nothing is shown.
                mESRBLabel.Text = string.Empty;
            }
        }
        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Delegates
        private delegate void SetScrollbarCallback();
        #endregion

        #region Accessors

        /// <summary>
        /// First access stores the singleton and subscribes this panel's handlers once; game,
        /// install and update exits all go to OnGameExited, uninstall exits to their own handler.
        /// </summary>
        private GameController GameCon
        {
            get
            {
                if (mGameCon == null)
                {
                    mGameCon = GameController.Instance;
                    mGameCon.GameProcessExitedEvent += OnGameExited;
                    mGameCon.InstallExitedEvent += OnGameExited;
                    mGameCon.UnInstallExitedEvent += OnGameUninstallExited;
                    mGameCon.UpdateExitedEvent += OnGameExited;
                    mGameCon.GameProcessStartedEvent += OnGameStarted;
                }

                return mGameCon;
            }
        }

        /// <summary>
        /// First access subscribes to scan completion and per-item updates, so touching this
        /// property before the scan starts is what connects the list to the manager.
        /// </summary>
        private ContentManager ContentMan
        {
            get
            {
                if (mContentMan == null)
                {
                    mContentMan = ContentManager.Instance;
                    mContentMan.OnDownloadItemsScanCompleted += OnDownloadsScanCompleted;
                    mContentMan.OnDownloadItemUpdate += OnContentFileUpdated;
                }

                return mContentMan;
            }
        }

        private bool IsDownloadItemsAvailable
        {
            get
            {
                // Counts rows in the current filtered view, not every known download.
                return mDownloadLayoutControl.Count > 0;
            }
        }

        #endregion

        #region Event Callbacks

        private void OnGameStarted()
        {
            // Locks the whole panel while the game runs so no install or delete can start against
            // files in use.
            EnableControls(false);
        }

        private void OnGameExited()
        {
            // Only an exit that follows this panel's own install launch triggers response parsing;
            // other exits just re-enable the controls.
            if (mbIsInstalling)
            {
                mbIsInstalling = false;
                ContentMan.RefreshInstalledContent();
                ContentMan.NeedsRefreshing = true;
                UpdateInstalledItems();
            }
            // Re-enables using the cached button states from the last UpdateUIControls call.
            EnableControls(true);
        }

        private void OnGameUninstallExited()
        {
            ContentMan.RefreshInstalledContent();
            // When hidden the refresh is deferred through mbUpdateUninstalledItems and done in the
            // VisibleChanged handler.
            if (Visible)
            {
                UpdateUninstalledItems();
            }
            else
            {
                mbUpdateUninstalledItems = true;
            }

            EnableControls(true);
        }

        /// <summary>
        /// Also called directly with a null sender after a tab change to refresh buttons, clear the
        /// wait cursor and re-enable controls.
        /// </summary>
        private void OnDownloadsScanCompleted(object sender)
        {
            UpdateUIControls();
            Application.UseWaitCursor = false;
            EnableControls(true);

            if (!String.IsNullOrEmpty(mRequestedPackageToInstall))
            {
                // Paints the rows just listed before the install's dialogs take the message loop.
                Application.DoEvents();
                // Issues the install deferred by RequestPackageInstall and then clears it so it
                // runs once.
                List<string> files = new List<string>();
                files.Add(mRequestedPackageToInstall);
                RequestInstallation(files);
                mRequestedPackageToInstall = string.Empty;
            }
        }

        /// <summary>
        /// Watcher-added items are subscribed whatever the current filter, and are added through
        /// AddItem with false when they match it. OnContentFileAdded_Invoke passes true.
        /// </summary>
        private void OnContentFileAddedFromWatcher_Invoke(DownloadItem item)
        {            
            bool lockTaken = false;
            try
            {
                // Attempt to acquire a lock. The Boolean parameter/variable lockTaken will be set to true only if the lock was acquired.                	
                Monitor.Enter(mAddItemLock, ref lockTaken);

                // Subscribed before the filter check, so items outside the current tab still
                // update the buttons when their selection changes.
                item.OnSelectedChange += OnItemSelectedChange;
                if (Utility.DoesFilterMatch(mDownloadTypeFilter, item))
                {
                    // Goes through AddItem, which passes false to the layout control; the
                    // scan-time add below passes true.
                    AddItem(item);
                    UpdateUIControls();
                }
            }
            finally
            {
                // If lockTaken is true, release the lock.
                if (lockTaken)
                {
                    Monitor.Exit(mAddItemLock);
                }
            }

        }

        private void OnContentFileAdded_Invoke(DownloadItem item)
        {
            bool lockTaken = false;
            try
            {
                // Attempt to acquire a lock. The Boolean parameter/variable lockTaken will be set to true only if the lock was acquired.                	
                Monitor.Enter(mAddItemLock, ref lockTaken);
                
                item.OnSelectedChange += OnItemSelectedChange;
                if (Utility.DoesFilterMatch(mDownloadTypeFilter, item))
                {
                    // Same as the watcher path except for the true argument to the layout
                    // control's AddItem.
                    mDownloadLayoutControl.AddItem(item, true);
                    UpdateUIControls();
                }
            }
            finally
            {
                // If lockTaken is true, release the lock.
                if (lockTaken)
                {
                    Monitor.Exit(mAddItemLock);
                }
            }
        }

        private void OnContentFileRemoved_Invoke(DownloadItem item)
        {
            // Unsubscribes first so the removed item no longer triggers button updates.
            item.OnSelectedChange -= OnItemSelectedChange;
            RemoveItem(item.Key);
            UpdateUIControls();
        }

        private void OnContentFileUpdated_Invoke(DownloadItem item)
        {                                    
            // OnContentFileUpdated casts the sender with as, so a sender of another type arrives
            // here as null.
            if (item == null)
            {
                return;
            }

            // Do state cahnge handling here
            if (item.XferState == TransferState.kInstalled)
            {
                // Only these two transfer states change the status; any other state leaves
                // CurStatus as it was.
                item.CurStatus = ContentItemBase.Status.kSuccess;
            }
            else if (item.XferState == TransferState.kTransferError)
            {
                item.CurStatus = ContentItemBase.Status.kFailure;
            }
        }

        private void OnItemSelectedChange(object sender)
        {
            // Senders that are not ContentItemBase are ignored; otherwise the button states are
            // recomputed from the whole list.
            ContentItemBase contentItem = sender as ContentItemBase;
            if (contentItem == null)
            {
                return;
            }

            UpdateUIControls();
        }

        private void OnContentFileUpdated(object sender, ItemUpdateEventArgs e)
        {
            // Raised by ContentManager, possibly off the UI thread; each case marshals through
            // Utils.Forms.InvokeMethod by method name, so renaming an _Invoke method means
            // changing its string here too.
            DownloadItem dlItem = sender as DownloadItem;
            switch (e.EventType)
            {
                case UpdateEventType.kAdded:
                    Utils.Forms.InvokeMethod(this, "OnContentFileAdded_Invoke", new object[] { dlItem });
                    break;
                case UpdateEventType.kAddedFromWatcher:
                    Utils.Forms.InvokeMethod(this, "OnContentFileAddedFromWatcher_Invoke", new object[] { dlItem });
                    break;
                case UpdateEventType.kRemoved:
                    Utils.Forms.InvokeMethod(this, "OnContentFileRemoved_Invoke", new object[] { dlItem });
                    break;
                case UpdateEventType.kUpdated:
                    Utils.Forms.InvokeMethod(this, "OnContentFileUpdated_Invoke", new object[] { dlItem });
                    break;
            }
        }

        private void OnUpdateScrollFromCustomScroll()
        {
            // Skipping an unchanged value avoids a full repaint and message pump on every scroll
            // event.
            if (mDownloadLayoutControl.ScrollValue == mCustomScrollBar.Value)
            {
                return;
            }

            // Layout is suspended while the new offset is applied and painted, and DoEvents lets
            // the list and scrollbar paint before layout resumes.
            mDownloadsView.SuspendLayout();
            mDownloadLayoutControl.ScrollValue = mCustomScrollBar.Value;
            mDownloadsView.Refresh();
            mCustomScrollBar.Invalidate();
            Application.DoEvents();
            mDownloadsView.ResumeLayout();
        }
        #endregion

        #region Private Methods
        private void AddItem(DownloadItem item)
        {
            mDownloadLayoutControl.AddItem(item, false);
        }

        private void RemoveItem(string itemKey)
        {
            mDownloadLayoutControl.RemoveItem(itemKey);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Until the downloads scan has completed the request waits in mRequestedPackageToInstall,
        /// and OnDownloadsScanCompleted issues it.
        /// </summary>
        public void RequestPackageInstall(string packageFilePath)
        {
            // Before Init, or while a scan runs, the request is parked and
            // OnDownloadsScanCompleted issues it.
            if (!mbInitialized || ContentMan.DownloadScanInProgress)
            {
                mRequestedPackageToInstall = packageFilePath;
                return;
            }

            List<string> files = new List<string>();
            files.Add(packageFilePath);
            RequestInstallation(files);
        }
        #endregion Public Methods

        private bool IsESRBLabelVisible()
        {
            // Tests the lowercased culture name as a substring, so for example "en-GB" and "fr-CA"
            // both return true.
            CultureInfo ci = Thread.CurrentThread.CurrentUICulture;
            string lang = ci.Name.ToLower();

            if (lang.Contains("en") || lang.Contains("fr") || lang.Contains("mx"))
            {
                //visible
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true if there is: disk free size >= install files total size
        /// </summary>
        /// <param name="installFiles">Full path to install files</param>
        /// <returns>true if disk free size >= install files total size</returns>
        private bool IsAvailableDiskSpace(List<string> installFiles)
        {
            // Reads the field directly, so it relies on ContentMan having been accessed earlier; a
            // null or empty folder, or an empty list, skips the check and returns true.
            string dlFolder = mContentMan.ImportsFolder;
            if (dlFolder != null && dlFolder != string.Empty && installFiles.Count > 0)
            {
                ulong freeBytesAvailable = 0, totalNumberOfBytes = 0, totalNumberOfFreeBytes = 0;
                try
                {
                    // Any exception from the free-space query or from reading a file size counts
                    // as not enough space.
                    Win32.GetDiskFreeSpaceEx(dlFolder, out freeBytesAvailable, out totalNumberOfBytes, out totalNumberOfFreeBytes);
                }
                catch (System.Exception)
                {
                    return false;
                }
                long size = 0;
                foreach (string path in installFiles)
                {
                    try
                    {
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(path);
                        size += fileInfo.Length;
                    }
                    catch (System.Exception)
                    {
                        return false;
                    }
                }
                // Compares space free to the caller against the summed sizes, for example 500
                // bytes free and two 300-byte files gives 600 and returns false.
                return freeBytesAvailable >= Convert.ToUInt64(size);
            }
            return true;

        }
        private void EnableControls(bool bEnable)
        {
            // Disabling forces every control off; enabling restores the buttons from the cached
            // selection flags rather than rescanning the items.
            mBtnInstall.Enabled = bEnable ? mbInstallEnabledState : false;
            mBtnDelete.Enabled = bEnable ? mbDeleteEnabledState : false;
            mSelectAllBtn.Enabled = bEnable ? IsDownloadItemsAvailable : false;
            mSelectNoneBtn.Enabled = bEnable ? mbInstallEnabledState || mbDeleteEnabledState : false;
            // Show File needs exactly one selected item, matching mShowFileButton_Click, which
            // opens only the first selected.
            mShowFileButton.Enabled = bEnable ? (mDownloadLayoutControl.GetSelectedItemsCount() == 1) : false;

            // All tab states
            mAllTabRadioButton.Enabled = bEnable;
            mSimsTabRadioButton.Enabled = bEnable;
            mLotsTabRadioButton.Enabled = bEnable;
            mObjectsTabRadioButton.Enabled = bEnable;
            mPatternsTabRadioButton.Enabled = bEnable;

            // Download items + scroll bar states
            mDownloadsView.Enabled = bEnable;
            mCustomScrollBar.Enabled = bEnable;
        }

        /// <summary>
        /// Checks run in order: empty list, disk space, game already running, temporary file; each
        /// failure shows its error and stops before launching.
        /// </summary>
        private void RequestInstallation(List<string> requestedFiles)
        {
            if (requestedFiles == null)
            {
                return;
            }

            if (requestedFiles.Count == 0)
            {
                return;
            }

            if (IsAvailableDiskSpace(requestedFiles) == false)
            {
                Utils.DisplayError(Strings.kError_InstallOutOfDiskSpace);
                return;
            }

            // This is usually the first access to GameCon, which subscribes the exit handlers
            // before the launch below.
            if (GameCon.IsGameLaunched)
            {
                Utils.DisplayError(Strings.kError_GameIsRunning);
                return;
            }

            // Create a temporary file to pass the files to install to the launcher
            string tempFile = Utils.CreateTempFile(requestedFiles);
            if (tempFile == null)
            {
                Utils.DisplayError(Strings.kError_ProcessCanNotStart);
                return;
            }
            // The game receives the temporary file listing every path to install rather than the
            // paths themselves.
            GameController.GameLaunchResult result = GameCon.LaunchGameMode(tempFile, GameController.GameMode.kInstall);
            if (!Utils.HandleGameLaunchResult(result, GameController.GameMode.kInstall, false, null))
            {
                return;
            }

            // Only a launch that HandleGameLaunchResult accepts marks the panel as installing and
            // flags content for refresh.
            mbIsInstalling = true;
            ContentMan.NeedsRefreshing = true;
        }

        private void Init()
        {
            // The wait cursor and disabled controls stay until OnDownloadsScanCompleted clears
            // them.
            Application.UseWaitCursor = true;
            EnableControls(false);
            // important to be double sure user cannot change tabs before we init them properly
            Application.DoEvents();
            // Packs the watcher listed before this panel subscribed get their rows too.
            foreach (DownloadItem item in new List<DownloadItem>(ContentMan.DownloadItems))
            {
                OnContentFileAddedFromWatcher_Invoke(item);
            }
            // Scanning proceeds separately; new items arrive through OnContentFileUpdated and
            // completion through OnDownloadsScanCompleted.
            ContentMan.StartDownloadsListUpdate();
            Application.DoEvents();
            // Set only after the scan has been started, so RequestPackageInstall keeps deferring
            // until then.
            mbInitialized = true;
            // Wheel events over the list are forwarded to the custom scrollbar, which drives the
            // list offset.
            mDownloadsView.MouseWheel += new MouseEventHandler(this.DoMouseWheelEvent);
            AppManager.Instance.SetAmbientFont(this);
        }

        private void UpdateCustomScrollBar()
        {
            Utils.UpdateCustomScrollBar(mCustomScrollBar, mDownloadLayoutControl);
        }

        private void UpdateUIControls()
        {

            // Both flags reset each time so they describe only the current selection.
            mbDeleteEnabledState = false;
            mbInstallEnabledState = false;
            try
            {
                // Any selected item enables Delete; the loop stops at the first selected
                // installable item. For example, a selected video followed by a selected sim sets
                // Delete on the video and Install on the sim, then breaks.
                foreach (DownloadItem iItem in mDownloadLayoutControl.Items)
                {
                    if (iItem != null && (iItem.Selected))
                    {
                        mbDeleteEnabledState = true;
                        if (IsTypeValidForInstall(iItem.Type))
                        {
                            mbInstallEnabledState = true;
                            break;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            mBtnInstall.Enabled = mbInstallEnabledState;
            mBtnDelete.Enabled = mbDeleteEnabledState;
            // Select All also stays disabled while a downloads scan is still running.
            mSelectAllBtn.Enabled = IsDownloadItemsAvailable && !ContentMan.DownloadScanInProgress;
            mSelectNoneBtn.Enabled = mbDeleteEnabledState || mbInstallEnabledState;
            mShowFileButton.Enabled = (mDownloadLayoutControl.GetSelectedItemsCount() == 1);
            UpdateCustomScrollBar();
        }

        private List<string> GetSelectedFilenames()
        {
            List<string> filenames = new List<string>();
            foreach (DownloadItem iItem in mDownloadLayoutControl.Items)
            {
                if (iItem == null)
                {
                    continue;
                }

                // No double install.
                // Use real file path to avoid duplications and errors
                if (iItem.Selected && IsTypeValidForInstall(iItem.Type)
                                    && iItem.EPExportModeCheckPassed
                                    && File.Exists(iItem.FilePath)
                                    && iItem.XferState != TransferState.kQueuedForDownload
                                    && iItem.XferState != TransferState.kDownloading
                                    && iItem.XferState != TransferState.kReadyToDownload)
                {
                    // FilePath is used instead of the row key so each file on disk is passed to
                    // the installer at most once.
                    filenames.Add(iItem.FilePath);
                }
            }

            return filenames;
        }

        private bool IsTypeValidForInstall(ContentType type)
        {
            // Unknown, video and screenshot items can be deleted but never installed.
            if (type == ContentType.kUnknown ||
                type == ContentType.kVideo ||
                type == ContentType.kScreenShotImage)
            {
                return false;
            }

            return true;
        }

        private void UpdateInstalledItems()
        {
            if (GameCon.HasGameResponse)
            {
                // Each game response is a status digit, a space and a path or message, as in the
                // examples below.
                Regex rgxResponse = new Regex(@"[01]\s.*", RegexOptions.Compiled);
                // Examples of game responses:
                // "0 path not found"
                // "0 file could not be opened"
                // "0 default.package has wrong format"
                // "1 file imported succesfully"

                foreach (string response in GameCon.GameResponse)
                {
                    if (rgxResponse.IsMatch(response))
                    {
                        // Splits only at the first space, so "0 path not found" gives status "0"
                        // and the rest, "path not found", which is then looked up as a row key.
                        string[] tokenizedResponse = response.Split(new char[] { ' ' }, 2);
                        bool successInstall = "1".CompareTo(tokenizedResponse[0]) == 0;
                        string path = tokenizedResponse[1];
                        DownloadItem iItem = mDownloadLayoutControl.GetItem(path) as DownloadItem;
                        if (iItem != null)
                        {
                            if (successInstall)
                            {
                                // A successful install clears the check and selection so the row
                                // is not offered again.
                                iItem.Checked = false;
                                iItem.Selected = false;
                                // The installed state is set only if the content manager confirms
                                // the pack; otherwise the transfer state is left unchanged.
                                if (ContentMan.IsSims3PackInstalled(iItem.FilePath))
                                {
                                    iItem.XferState = TransferState.kInstalled;
                                }
                            }
                            else
                            {
                                // A "0" response marks the row as an install error.
                                iItem.XferState = TransferState.kInstallError;
                            }
                        }
                    }
                }
            }
        }

        private void UpdateUninstalledItems()
        {
            foreach (DownloadItem iItem in mDownloadLayoutControl.Items)
            {
                // Rows marked installed whose pack the content manager no longer reports as
                // installed return to ready-to-install.
                if (iItem != null && iItem.XferState == TransferState.kInstalled)
                {
                    if (ContentMan.IsSims3PackInstalled(iItem.FilePath) == false)
                    {
                        iItem.XferState = TransferState.kReadyToInstall;
                    }
                }
            }

            // Clears the deferred flag set by OnGameUninstallExited so VisibleChanged does not
            // repeat the work.
            mbUpdateUninstalledItems = false;
        }

        private void SetAllChecked(bool bChecked)
        {
            foreach (DownloadItem iItem in mDownloadLayoutControl.Items)
            {
                if (iItem != null)
                {
                    // Goes through the layout control so each row's check state and display stay
                    // in step.
                    mDownloadLayoutControl.CheckItem(iItem, bChecked);
                }
            }
        }

        private void mSelectAllBtn_Click(object sender, EventArgs e)
        {
            SetAllChecked(true);
        }

        private void mSelectNoneBtn_Click(object sender, EventArgs e)
        {
            SetAllChecked(false);
        }

        private void mDeleteBtn_Click(object sender, EventArgs e)
        {
            // Nothing is deleted unless the user confirms with OK.
            if (DialogResult.OK != ModalDialog.ShowDialog(Strings.kPrompt_ConfirmDelete, Strings.kCaption_Warning))
            {
                return;
            }

            List<string> toDelete = new List<string>();
            bool error = false;
            foreach (DownloadItem iItem in mDownloadLayoutControl.Items)
            {
                if (iItem != null && iItem.Selected)
                {
                    // Items still downloading are skipped and reported through the error flag.
                    if (iItem.XferState != TransferState.kDownloading)
                    {
                        // A queued download is cancelled in the content manager before its file is
                        // removed.
                        if (ContentMan.CurrentDownloadItems.Contains(iItem))
                        {
                            ContentMan.DeleteCurrentDownloadItem(iItem);
                        }
                        if (File.Exists(iItem.FilePath))
                        {
                            try
                            {
                                File.Delete(iItem.FilePath);
                            }
                            catch (System.Exception)
                            {
                                // A file that cannot be deleted keeps its row, because continue
                                // skips adding its key.
                                error = true;
                                continue;
                            }
                        }

                        // A missing file still has its row removed, since there is nothing left on
                        // disk.
                        toDelete.Add(iItem.Key);
                    }
                    else
                    {
                        error = true;
                    }
                }
            }

            // Keys are collected first and removed after the loop so the Items sequence is not
            // changed while it is being enumerated.
            foreach (string item in toDelete)
            {
                RemoveItem(item);
            }

            toDelete.Clear();
            if (error)
            {
                Utils.DisplayError(Strings.kError_UnableToDeleteSomeFiles);
            }
        }

        private void mBtnInstall_Click(object sender, EventArgs e)
        {
            RequestInstallation(GetSelectedFilenames());
        }

        private void DownloadPanelView_Load(object sender, EventArgs e)
        {
            try
            {

                // Init runs only while the application is running and only once; any exception is
                // discarded, and if thrown before mbInitialized is set, the next Load tries again.
                if (AppManager.Instance.IsRunning)
                {
                    //only run the init if we are not already init.
                    if (!mbInitialized)
                        Init();
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void mDownloadsView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            UpdateUIControls();
        }

        private void HandleTabButtonCheckedChanged(object sender, EventArgs e)
        {
            TSLBaseTabControl srcButton = sender as TSLBaseTabControl;
            if (srcButton == null)
            {
                return;
            }

            // Checking one radio tab unchecks another, raising this handler twice; only the newly
            // checked button is handled.
            if (!srcButton.Checked)
            {
                // avoid double processing, or it locks up the pane
                return;
            }

            // Clears the rows first so the list never shows items outside the new filter.
            mDownloadLayoutControl.ScrollValue = 0;
            mDownloadLayoutControl.Clear();

            // The All tab stores kUnknown as its filter; the other tabs map to their own content
            // types.
            if (mAllTabRadioButton.Checked)
            {
                mDownloadTypeFilter = ContentType.kUnknown;
            }
            else if (mSimsTabRadioButton.Checked) 
            {
                mDownloadTypeFilter = ContentType.kSim;
            }
            else if (mLotsTabRadioButton.Checked)
            {
                mDownloadTypeFilter = ContentType.kLot;
            }
            else if (mObjectsTabRadioButton.Checked)
            {
                mDownloadTypeFilter = ContentType.kObject;
            }
            else if (mPatternsTabRadioButton.Checked)
            {
                mDownloadTypeFilter = ContentType.kPattern;
            }

            Cursor.Current = Cursors.WaitCursor;
            RefreshDownloadViewControl();
            // Called with a null sender to refresh buttons and re-enable controls after the
            // rebuild, and to issue any pending install.
            OnDownloadsScanCompleted(null);
        }

        private void RefreshDownloadViewControl()
        {
            mDownloadLayoutControl.ScrollValue = 0;
            mDownloadLayoutControl.Clear();
            UpdateCustomScrollBar();
            // Each DoEvents lets the list paint progressively as rows are added rather than once
            // at the end.
            Application.DoEvents();
            foreach (DownloadItem iItem in ContentMan.DownloadItems)
            {
                if (Utility.DoesFilterMatch(mDownloadTypeFilter, iItem))
                {
                    AddItem(iItem);
                    UpdateCustomScrollBar();
                    Application.DoEvents();
                }
            }
            //then go through the current downloads and make sure any that are running are settted up in the list properly.
            //eg if one is currently downloading, it should be selected and the progress bar should be shown corectly.
            foreach (DownloadItem iItem in ContentMan.CurrentDownloadItems)
            {
                if (Utility.DoesFilterMatch(mDownloadTypeFilter, iItem))
                {
                    AddItem(iItem);
                    UpdateCustomScrollBar();
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Event handler for the scroll bar scrolling event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mCustomScrollBar_Scroll(object sender, EventArgs e)
        {
            // This fixes the access errors on clean system.
            // It's still not 100% certain why exactly this happens, but most likely because scroll event is fired on seperate thread.
            if (mDownloadsView.InvokeRequired)
            {
                SetScrollbarCallback delTemp = new SetScrollbarCallback(OnUpdateScrollFromCustomScroll);
                this.Invoke(delTemp);
            }
            else
            {
                OnUpdateScrollFromCustomScroll();
            }
        }
        #region DoMouseWheelEvent
        /// <summary>
        /// Handle mouse wheel events over the download panel.
        /// 
        /// ASSUMPTION: Assumes the parent wishes the event to be forwarded to this control.
        /// </summary>
        public void DoMouseWheelEvent(object sender, MouseEventArgs e)
        {
            // Public so a parent control can forward wheel events it receives.
            mCustomScrollBar.CustomScrollbar_MouseWheel(sender, e);
        }
        #endregion

        private void mHelpButton_Click(object sender, EventArgs e)
        {
            HelpProvider.ShowHelp(HelpProvider.Context.kDownloadManager);
        }

        private void mShowFileButton_Click(object sender, EventArgs e)
        {
            // Opens only the first selected item; the button is enabled only when exactly one is
            // selected.
            DownloadItem selectedItem = mDownloadLayoutControl.GetFirstSelectedItem() as DownloadItem;
            if (selectedItem != null)
            {
                Utility.ShowFile(selectedItem.FilePath);
            }
        }

        /// <summary>
        /// Set when an uninstall finishes while the panel is hidden; VisibleChanged then updates
        /// the rows the next time it is shown.
        /// </summary>
        private bool mbUpdateUninstalledItems;
        private void DownloadPanelView_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible && mbUpdateUninstalledItems)
                UpdateUninstalledItems();
        }

        #region Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadPanelView));
            this.mLblDownloadManager = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mLotsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabLots();
            this.mSelectAllBtn = new Sims3Launcher.UI.Controls.TSLSelectButtonControl();
            this.mPatternsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabPatterns();
            this.mSelectNoneBtn = new Sims3Launcher.UI.Controls.TSLSelectButtonControl();
            this.mSimsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabSims();
            this.mAllTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabAll();
            this.mObjectsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabObjects();
            this.label3 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label2 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label5 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.panel5 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new Sims3Launcher.UI.Controls.TSLFlowLayoutPanel();
            this.mDownloadsView = new Sims3Launcher.UI.Controls.TSLFlowLayoutPanel();
            this.mCustomScrollBar = new Sims3Launcher.UI.Controls.CustomScrollbar();
            this.mDownloadLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mBtnDelete = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mBtnInstall = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mHelpButton = new Sims3Launcher.UI.Controls.TSLHelpButtonControl();
            this.mToolTip = new Sims3Launcher.UI.Controls.CustomToolTip(this.components);
            this.mShowFileButton = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.pictureBox1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mTableBottom = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.mESRBLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.panel5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // mLblDownloadManager
            // 
            this.mLblDownloadManager.AutoEllipsis = true;
            this.mLblDownloadManager.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mLblDownloadManager, "mLblDownloadManager");
            this.mLblDownloadManager.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(47)))), ((int)(((byte)(117)))));
            this.mLblDownloadManager.Name = "mLblDownloadManager";
            this.mLblDownloadManager.UseMnemonic = false;
            // 
            // mLotsTabRadioButton
            // 
            resources.ApplyResources(this.mLotsTabRadioButton, "mLotsTabRadioButton");
            this.mLotsTabRadioButton.AutoEllipsis = true;
            this.mLotsTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mLotsTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mLotsTabRadioButton.Name = "mLotsTabRadioButton";
            this.mToolTip.SetToolTip(this.mLotsTabRadioButton, resources.GetString("mLotsTabRadioButton.ToolTip"));
            this.mLotsTabRadioButton.UseVisualStyleBackColor = false;
            this.mLotsTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mSelectAllBtn
            // 
            this.mSelectAllBtn.AutoEllipsis = true;
            this.mSelectAllBtn.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mSelectAllBtn, "mSelectAllBtn");
            this.mSelectAllBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mSelectAllBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mSelectAllBtn.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_select;
            this.mSelectAllBtn.Name = "mSelectAllBtn";
            this.mToolTip.SetToolTip(this.mSelectAllBtn, resources.GetString("mSelectAllBtn.ToolTip"));
            this.mSelectAllBtn.Click += new System.EventHandler(this.mSelectAllBtn_Click);
            // 
            // mPatternsTabRadioButton
            // 
            resources.ApplyResources(this.mPatternsTabRadioButton, "mPatternsTabRadioButton");
            this.mPatternsTabRadioButton.AutoEllipsis = true;
            this.mPatternsTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mPatternsTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mPatternsTabRadioButton.Name = "mPatternsTabRadioButton";
            this.mToolTip.SetToolTip(this.mPatternsTabRadioButton, resources.GetString("mPatternsTabRadioButton.ToolTip"));
            this.mPatternsTabRadioButton.UseVisualStyleBackColor = false;
            this.mPatternsTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mSelectNoneBtn
            // 
            this.mSelectNoneBtn.AutoEllipsis = true;
            this.mSelectNoneBtn.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mSelectNoneBtn, "mSelectNoneBtn");
            this.mSelectNoneBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mSelectNoneBtn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mSelectNoneBtn.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_select;
            this.mSelectNoneBtn.Name = "mSelectNoneBtn";
            this.mToolTip.SetToolTip(this.mSelectNoneBtn, resources.GetString("mSelectNoneBtn.ToolTip"));
            this.mSelectNoneBtn.Click += new System.EventHandler(this.mSelectNoneBtn_Click);
            // 
            // mSimsTabRadioButton
            // 
            resources.ApplyResources(this.mSimsTabRadioButton, "mSimsTabRadioButton");
            this.mSimsTabRadioButton.AutoEllipsis = true;
            this.mSimsTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mSimsTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mSimsTabRadioButton.Name = "mSimsTabRadioButton";
            this.mToolTip.SetToolTip(this.mSimsTabRadioButton, resources.GetString("mSimsTabRadioButton.ToolTip"));
            this.mSimsTabRadioButton.UseVisualStyleBackColor = false;
            this.mSimsTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mAllTabRadioButton
            // 
            resources.ApplyResources(this.mAllTabRadioButton, "mAllTabRadioButton");
            this.mAllTabRadioButton.AutoEllipsis = true;
            this.mAllTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mAllTabRadioButton.Checked = true;
            this.mAllTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mAllTabRadioButton.Name = "mAllTabRadioButton";
            this.mAllTabRadioButton.TabStop = true;
            this.mToolTip.SetToolTip(this.mAllTabRadioButton, resources.GetString("mAllTabRadioButton.ToolTip"));
            this.mAllTabRadioButton.UseVisualStyleBackColor = false;
            this.mAllTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mObjectsTabRadioButton
            // 
            resources.ApplyResources(this.mObjectsTabRadioButton, "mObjectsTabRadioButton");
            this.mObjectsTabRadioButton.AutoEllipsis = true;
            this.mObjectsTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mObjectsTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mObjectsTabRadioButton.Name = "mObjectsTabRadioButton";
            this.mToolTip.SetToolTip(this.mObjectsTabRadioButton, resources.GetString("mObjectsTabRadioButton.ToolTip"));
            this.mObjectsTabRadioButton.UseVisualStyleBackColor = false;
            this.mObjectsTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(39)))), ((int)(((byte)(89)))));
            this.label3.Name = "label3";
            this.label3.UseMnemonic = false;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(39)))), ((int)(((byte)(89)))));
            this.label2.Name = "label2";
            this.label2.UseMnemonic = false;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(39)))), ((int)(((byte)(89)))));
            this.label1.Name = "label1";
            this.label1.UseMnemonic = false;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(39)))), ((int)(((byte)(89)))));
            this.label5.Name = "label5";
            this.label5.UseMnemonic = false;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.flowLayoutPanel1);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this.mDownloadsView);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // mDownloadsView
            // 
            resources.ApplyResources(this.mDownloadsView, "mDownloadsView");
            this.mDownloadsView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(242)))), ((int)(((byte)(255)))));
            this.mDownloadsView.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_content_bk_listbox;
            this.mDownloadsView.Name = "mDownloadsView";
            // 
            // mCustomScrollBar
            // 
            this.mCustomScrollBar.BackColor = System.Drawing.Color.Transparent;
            this.mCustomScrollBar.DownArrowImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_btn_dwn;
            this.mCustomScrollBar.LargeChange = 10;
            resources.ApplyResources(this.mCustomScrollBar, "mCustomScrollBar");
            this.mCustomScrollBar.Maximum = 100;
            this.mCustomScrollBar.Minimum = 0;
            this.mCustomScrollBar.MinimumSize = new System.Drawing.Size(14, 78);
            this.mCustomScrollBar.Name = "mCustomScrollBar";
            this.mCustomScrollBar.ScrollbarBackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_bk;
            this.mCustomScrollBar.SmallChange = 1;
            this.mCustomScrollBar.ThumbMiddleImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_thumb;
            this.mCustomScrollBar.UpArrowImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_btn_up;
            this.mCustomScrollBar.Value = 0;
            this.mCustomScrollBar.Scroll += new System.EventHandler(this.mCustomScrollBar_Scroll);
            // 
            // mDownloadLabel
            // 
            this.mDownloadLabel.AutoEllipsis = true;
            this.mDownloadLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mDownloadLabel, "mDownloadLabel");
            this.mDownloadLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(66)))), ((int)(((byte)(84)))));
            this.mDownloadLabel.Name = "mDownloadLabel";
            this.mDownloadLabel.UseMnemonic = false;
            // 
            // mBtnDelete
            // 
            this.mBtnDelete.AutoEllipsis = true;
            this.mBtnDelete.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mBtnDelete, "mBtnDelete");
            this.mBtnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnDelete.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mBtnDelete.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mBtnDelete.Name = "mBtnDelete";
            this.mToolTip.SetToolTip(this.mBtnDelete, resources.GetString("mBtnDelete.ToolTip"));
            this.mBtnDelete.Click += new System.EventHandler(this.mDeleteBtn_Click);
            // 
            // mBtnInstall
            // 
            this.mBtnInstall.AutoEllipsis = true;
            this.mBtnInstall.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mBtnInstall, "mBtnInstall");
            this.mBtnInstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnInstall.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mBtnInstall.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mBtnInstall.Name = "mBtnInstall";
            this.mToolTip.SetToolTip(this.mBtnInstall, resources.GetString("mBtnInstall.ToolTip"));
            this.mBtnInstall.Click += new System.EventHandler(this.mBtnInstall_Click);
            // 
            // mHelpButton
            // 
            this.mHelpButton.AutoEllipsis = true;
            this.mHelpButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mHelpButton, "mHelpButton");
            this.mHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mHelpButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(75)))), ((int)(((byte)(112)))));
            this.mHelpButton.Image = global::Sims3Launcher.Properties.Resources.launcher_btn_help;
            this.mHelpButton.Name = "mHelpButton";
            this.mToolTip.SetToolTip(this.mHelpButton, resources.GetString("mHelpButton.ToolTip"));
            this.mHelpButton.Click += new System.EventHandler(this.mHelpButton_Click);
            // 
            // mShowFileButton
            // 
            this.mShowFileButton.AutoEllipsis = true;
            this.mShowFileButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mShowFileButton, "mShowFileButton");
            this.mShowFileButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mShowFileButton.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mShowFileButton.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mShowFileButton.Name = "mShowFileButton";
            this.mToolTip.SetToolTip(this.mShowFileButton, resources.GetString("mShowFileButton.ToolTip"));
            this.mShowFileButton.Click += new System.EventHandler(this.mShowFileButton_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.AutoEllipsis = true;
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Sims3Launcher.Properties.Resources.launcher_title_icn_downloads;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.UseMnemonic = false;
            // 
            // mTableBottom
            // 
            this.mTableBottom.AutoEllipsis = true;
            this.mTableBottom.BackColor = System.Drawing.Color.Transparent;
            this.mTableBottom.Image = global::Sims3Launcher.Properties.Resources.launcher_table_bottombevel;
            resources.ApplyResources(this.mTableBottom, "mTableBottom");
            this.mTableBottom.Name = "mTableBottom";
            this.mTableBottom.UseMnemonic = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(89)))), ((int)(((byte)(153)))));
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(89)))), ((int)(((byte)(153)))));
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // mESRBLabel
            // 
            this.mESRBLabel.AutoEllipsis = true;
            this.mESRBLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mESRBLabel, "mESRBLabel");
            this.mESRBLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(66)))), ((int)(((byte)(84)))));
            this.mESRBLabel.Name = "mESRBLabel";
            this.mESRBLabel.UseMnemonic = false;
            // 
            // DownloadPanelView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_content_bk_4col;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.mESRBLabel);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mShowFileButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.mTableBottom);
            this.Controls.Add(this.mCustomScrollBar);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.mHelpButton);
            this.Controls.Add(this.mLotsTabRadioButton);
            this.Controls.Add(this.mLblDownloadManager);
            this.Controls.Add(this.mDownloadLabel);
            this.Controls.Add(this.mSelectAllBtn);
            this.Controls.Add(this.mPatternsTabRadioButton);
            this.Controls.Add(this.mBtnDelete);
            this.Controls.Add(this.mSelectNoneBtn);
            this.Controls.Add(this.mBtnInstall);
            this.Controls.Add(this.mSimsTabRadioButton);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.mAllTabRadioButton);
            this.Controls.Add(this.mObjectsTabRadioButton);
            this.DoubleBuffered = true;
            this.Name = "DownloadPanelView";
            this.VisibleChanged += new System.EventHandler(this.DownloadPanelView_VisibleChanged);
            this.Load += new System.EventHandler(this.DownloadPanelView_Load);
            this.panel5.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
