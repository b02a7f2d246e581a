using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Sims3Launcher.UI
{
    /// <summary>
    /// Lists installed content under a type filter, and runs uninstall, reinstall from backups and
    /// enable/disable through the game's launch modes. Controls stay off while the game runs or a
    /// scan is adding rows.
    /// </summary>
    public class ContentPanelView : UserControl
    {
        #region Private Constants
        private const string kPackageFileExt = ".package";
        #endregion
        #region Private members
        private ContentManager mContentMan;
        private GameController mGameCon;
        private bool mbInitialized = false;
        private bool mbInstalling = false;
        private bool mbEnabledState = false;
        private ContentType mContentType;
        private ContentFlowLayoutControl mContentLayoutControl;
        #endregion

        public ContentPanelView()
        {
            InitializeComponent();
            this.DoubleBuffered = AppManager.UseDoubleBuffering;
            Utils.SetRegion(mTableBottom, AppManager.RegionId.kRegion_TableBottomBevel);
            // This is built after InitializeComponent because it wraps mContentView. It must also
            // come before the filter call below, which clears it.
            mContentLayoutControl = new ContentFlowLayoutControl(mContentView, this);
            // start with the "all" filter applied
            HandleTabButtonCheckedChanged(mTypeAll, new EventArgs());
            Utils.SetMaskForCheckBox(mRunwithoutCustomContent);
        }

		#region Private Properties
        /// <summary>
        /// Cached reference to game controller instance
        /// </summary>
        private GameController GameCon
        {
            get
            {
                // The handlers are attached once, on first use, so events raised before GameCon is
                // first read are not seen here. Install, update and game exit all end in
                // OnGameExited.
                if (mGameCon == null)
                {
                    mGameCon = GameController.Instance;
                    mGameCon.GameProcessExitedEvent += OnGameExited;
                    mGameCon.InstallExitedEvent += OnGameExited;
                    mGameCon.UnInstallExitedEvent += OnUninstallDone;
                    mGameCon.UpdateExitedEvent += OnGameExited;
                    mGameCon.GameProcessStartedEvent += OnGameStarted;
                }
                return mGameCon;
            }
        }
        /// <summary>
        /// Cached reference to content mgr instance
        /// </summary>
        private ContentManager ContentMan
        {
            get
            {
                if (mContentMan == null)
                {
                    // As with GameCon, scan and update events reach this panel only after the
                    // first read. RefreshItems uses the field directly and relies on this getter
                    // having run.
                    mContentMan = ContentManager.Instance;
                    mContentMan.OnInstalledItemsScanCompleted += OnInstalledScanCompleted;
                    mContentMan.OnInstalledItemUpdate += OnItemUpdate;
                    mContentMan.OnInstalledItemsClearedEvent += OnClearAllItems;
                }
                return mContentMan;
            }
        }
        /// <summary>
        /// Returns whether there are any items in list
        /// </summary>
        private bool IsContentItemsAvailable
        {
            get
            {
                return mContentLayoutControl.Count > 0;
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Enables or disables the controls of the panel.
        /// </summary>
        /// <param name="bEnable"></param>
        private void EnableControls(bool bEnable)
        {
            // Enabling restores the selection state last computed by UpdateUIControls rather than
            // turning these buttons on outright.
            mBtnUninstall.Enabled = bEnable ? mbEnabledState : false;
            mBtnSelectNone.Enabled = bEnable ? mbEnabledState : false;
            // Select All needs at least one row in the view.
            mBtnSelectAll.Enabled = bEnable ? IsContentItemsAvailable : false;
            // filter radio buttons and check box
            mTypeAll.Enabled = bEnable;
            mTypeSim.Enabled = bEnable;
            mTypeObject.Enabled = bEnable;
            mTypePattern.Enabled = bEnable;
            mLotsTabRadioButton.Enabled = bEnable;
            mRunwithoutCustomContent.Enabled = bEnable;
            // Array of all content items
            mContentView.Enabled = bEnable;
            mCustomScrollbar.Enabled = bEnable;
        }

        /// <summary>
        /// When game is launched we need to disable controls
        /// </summary>
        private void OnGameStarted()
        {
            EnableControls(false);
        }

        /// <summary>
        /// Interested in Game Exited event to do a few things
        /// </summary>
        private void OnGameExited()
        {
            // mbInstalling is set only after a reinstall launch succeeds, so a plain game exit
            // does not rescan.
            if (mbInstalling)
            {
                // refresh the cache management lists we have
                mbInstalling = false;
                RefreshItems();
            }
            EnableControls(true);
        }
        /// <summary>
        /// Match content name from list of items
        /// </summary>
        /// <param name="contentName"></param>
        /// <returns></returns>
        private InstalledItem FindItemByContentName(string contentName)
        {
            if (!string.IsNullOrEmpty(contentName))
            {
                foreach (InstalledItem item in mContentLayoutControl.Items)
                {
                    // CompareTo is culture- and case-sensitive. An item with a null name never
                    // matches, and the first match wins.
                    if (contentName.CompareTo(item.ContentName) == 0)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Match packageid from list of items
        /// </summary>
        /// <param name="packageId"></param>
        /// <returns></returns>
        private InstalledItem FindItemByPackageId(string packageId)
        {
            if (!string.IsNullOrEmpty(packageId))
            {
                foreach (InstalledItem item in mContentLayoutControl.Items)
                {
                    // The matching rules are the same as in FindItemByContentName, applied to the
                    // package id.
                    if (packageId.CompareTo(item.PackageId) == 0)
                    {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// OnUninstall is complete
        /// </summary>
        private void OnUninstallDone()
        {
            // Need to refresh the internal list immediately
            ContentMan.RefreshInstalledContent();

            // Process Game Response from Game.exe
            if (GameCon.HasGameResponse)
            {
                // Each response line is "<result> <packageId>", where 0 means success and 1 means
                // failure.
                string[] gameResponse = GameCon.GameResponse;
                if (gameResponse == null)
                {
                    return;
                }
                // Only lines with a 0 or 1 followed by whitespace are used; any other line is
                // skipped.
                Regex rgxParser = new Regex(@"[01]\s.*", RegexOptions.Compiled);
                //just go ahead and refresh items so we don't have to worry if some items are deleted
                RefreshItems();
                for (int i = 0; i < gameResponse.Length; i++)
                {
                    // validate against reg ex
                    if (!string.IsNullOrEmpty(gameResponse[i]) && rgxParser.IsMatch(gameResponse[i]))
                    {
                        // response is for result and packageid
                        char[] splitDelimiters = new char[1] { ' ' };
                        // A count of 2 keeps further spaces inside the package id: "0 A B" gives
                        // "0" and "A B".
                        string[] nameValue = gameResponse[i].Split(splitDelimiters, 2); // split at first space only

                        bool bFailed = (0 == "1".CompareTo(nameValue[0]));
                        string packageId = nameValue[1];

                        InstalledItem item = FindItemByPackageId(packageId);
                        // Failed or unlisted items keep their current status.
                        if (item != null && !bFailed)
                        {
                            item.CurStatus = ContentItemBase.Status.kSuccess;
                        }
                    }
                }
            }

            EnableControls(true);
        }

        /// <summary>
        /// Selection of an item changed
        /// </summary>
        /// <param name="sender"></param>
        private void OnItemSelectedChange(object sender)
        {
            ContentItemBase item = sender as ContentItemBase;
            if (item == null)
            {
                return;
            }
            UpdateUIControls();
        }
        /// <summary>
        /// Update the custom scroll bar
        /// </summary>
        private void UpdateCustomScrollBar()
        {
            Utils.UpdateCustomScrollBar(mCustomScrollbar, mContentLayoutControl);
        }
        /// <summary>
        /// Refresh the contents view of the filtered instlled items
        /// </summary>
        private void RefreshContentViewControl()
        {
            // Scrolling back to 0 before clearing keeps the new list from opening at the old
            // offset.
            mContentLayoutControl.ScrollValue = 0;
            mContentLayoutControl.Clear();
            UpdateCustomScrollBar();
            // DoEvents lets the list paint row by row. Other handlers, a tab change included, can
            // run inside these calls.
            Application.DoEvents();
            
            foreach (InstalledItem item in ContentMan.InstalledItems)
            {
                // mContentType comes from the checked tab, and kUnknown stands for the "all" tab.
                if (Utility.DoesFilterMatch(mContentType, item))
                {
                    AddItem(item);
                    UpdateCustomScrollBar();
                    Application.DoEvents();
                }
            }
        }

        /// <summary>
        /// Add item invoked on main thread
        /// </summary>
        /// <param name="item"></param>
        private void OnContentFileAdded_Invoke(InstalledItem item)
        {
            // The selection handler is attached even when the filter hides the item.
            item.OnSelectedChange += OnItemSelectedChange;
            if (Utility.DoesFilterMatch(mContentType, item))
            {
                AddItem(item);
            }
            UpdateUIControls();
        }
        /// <summary>
        /// Redirect event to appropriate handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnItemUpdate(object sender, ItemUpdateEventArgs e)
        {
            InstalledItem item = sender as InstalledItem;
            switch (e.EventType)
            {
                case UpdateEventType.kAdded:
                    // InvokeMethod finds the method by this string, so renaming
                    // OnContentFileAdded_Invoke needs the string changed too.
                    Utils.Forms.InvokeMethod(this, "OnContentFileAdded_Invoke", item);
                    break;
                case UpdateEventType.kUpdating:
                    // ignore
                    break;
            }
        }
        /// <summary>
        /// Clear all items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnClearAllItems(object sender, EventArgs e)
        {
            // This string must match the name of ClearAllItems.
            Utils.Forms.InvokeMethod(this, "ClearAllItems");
        }
        /// <summary>
        /// invoked by main thread
        /// </summary>
        private void ClearAllItems()
        {
            mContentLayoutControl.Clear();
        }
        /// <summary>
        /// Clear and RefreshItems both lists
        /// </summary>
        private void RefreshItems()
        {
            // The view is emptied first. Rows come back through kAdded events as the background
            // scan finds them.
            ClearAllItems();
            // do refresh in background. Everything that gets changed NEEDS to fire UPDATE
            mContentMan.RefreshInstalledContent();
            // this will cause content to be added on seperate thread
            mContentMan.StartInstalledListUpdate();
        }
        /// <summary>
        /// Content Scan is complete
        /// </summary>
        private void OnInstalledScanCompleted(object sender)
        {
            // The tab handler also calls this directly with a null sender, to drop the wait cursor
            // and re-enable controls after a rebuild.
            UpdateUIControls();
            //release our hold
            System.Windows.Forms.Application.UseWaitCursor = false;
            EnableControls(true);
        }
        /// <summary>
        /// Add the item to the UI control
        /// </summary>
        /// <param name="item"></param>
        private void AddItem(InstalledItem item)
        {
            mContentLayoutControl.AddItem(item, false);
        }
        /// <summary>
        /// remove from the view
        /// </summary>
        /// <param name="item"></param>
        private void RemoveItem(string itemKey)
        {
            mContentLayoutControl.RemoveItem(itemKey);
        }

        /// <summary>
        /// Something has changed we need to update our UI to reflect it
        /// </summary>
        private void UpdateUIControls()
        {
            // just see if any item is checked
            mbEnabledState = mContentLayoutControl.IsAnyItemSelected();
            // The state is kept in mbEnabledState so EnableControls(true) can restore it.
            mBtnUninstall.Enabled = mbEnabledState;
            mBtnSelectNone.Enabled = mbEnabledState;
            // Select All stays off while a scan is still adding rows.
            mBtnSelectAll.Enabled = IsContentItemsAvailable && !ContentMan.ContentScanInProgress;
            UpdateCustomScrollBar();

        }

        /// <summary>
        /// Return the list of updated packages from cache
        /// </summary>
        /// <returns></returns>
        private List<EnableUpdateArgs> GetUpdatedPackages()
        {
            List<EnableUpdateArgs> updatedItems = new List<EnableUpdateArgs>();

            // walk each item and see if it checked/unchecked
            EnableUpdateArgs updateData;
            foreach (InstalledItem item in mContentLayoutControl.Items)
            {
                // Only items whose enabled state was toggled are sent, each as its package id and
                // its new Enabled value.
                if (item != null && item.StateChanged)
                {
                    updateData = new EnableUpdateArgs(item.PackageId, item.Enabled);
                    updatedItems.Add(updateData);
                }
            }

            return updatedItems;
        }

        /// <summary>
        /// Returns the package ids of selected rows whose type is not in skipTypes.
        /// </summary>
        private List<string> GetSelectedPackagesExcludingTypes(List<ContentType> skipTypes)
        {
            List<string> selectedContainers = new List<string>();

            foreach (InstalledItem item in mContentLayoutControl.Items)
            {
                if (item != null && item.Selected && !skipTypes.Contains(item.Type))
                {
                    selectedContainers.Add(item.PackageId);
                }
            }
            return selectedContainers;
        }

        /// <summary>
        /// Returns the selected rows whose type is in types, as items.
        /// </summary>
        private List<InstalledItem> GetSelectedPackagesOfTypes(List<ContentType> types)
        {
            List<InstalledItem> selectedContainers = new List<InstalledItem>();

            foreach (InstalledItem item in mContentLayoutControl.Items)
            {
                if (item != null && item.Selected && types.Contains(item.Type))
                {
                    selectedContainers.Add(item);
                }
            }
            return selectedContainers;
        }

        /// <summary>
        /// Returns the package ids of every selected row in the view. Rows hidden by the filter
        /// were never added, so they are left out.
        /// </summary>
        private List<string> GenerateUninstallList()
        {
            List<string> selectedContainers = new List<string>();

            foreach (InstalledItem item in mContentLayoutControl.Items)
            {
                if (item != null && item.Selected)
                {
                    selectedContainers.Add(item.PackageId);
                }
            }
            return selectedContainers;
        }

        private void mBtnUninstall_Click(object sender, EventArgs e)
        {
            // This is checked before any prompt, because the uninstall is carried out by launching
            // the game in kUnInstall mode.
            if (GameCon.IsGameLaunched)
            {
                Utils.DisplayError(Sims3Launcher.Localization.Strings.kError_GameIsRunning);
                return;
            }
            if (System.Windows.Forms.DialogResult.OK != ModalDialog.ShowDialog(Sims3Launcher.Localization.Strings.kPrompt_ConfirmUninstall, 
                Sims3Launcher.Localization.Strings.kCaption_Warning))
            {
                return;
            }
            // Do a check to see if the user is deleting save files, if so, confirm that they want to do this
            List<ContentType> typesOfInterest = new List<ContentType>();
            // World items hold saved games, so removing them asks for a second confirmation.
            typesOfInterest.Add(ContentType.kWorld);
            List<InstalledItem> saveFilesAffected = GetSelectedPackagesOfTypes(typesOfInterest);
            if (saveFilesAffected!=null && saveFilesAffected.Count>0 &&
                System.Windows.Forms.DialogResult.OK != ModalDialog.ShowDialog(Sims3Launcher.Localization.Strings.kPrompt_ConfirmDeleteSavedGames, 
                Sims3Launcher.Localization.Strings.kCaption_Warning))
            {
                return;
            }

            List<string> selectedContainers = GenerateUninstallList();
            // write out containers to file and get path to it
            if (selectedContainers.Count!=0)
            {
                // The temp file lists the package ids, and the result comes back in
                // OnUninstallDone through UnInstallExitedEvent. An empty selection launches
                // nothing.
                string resultsPath = Utils.CreateTempFile(selectedContainers);
                if (resultsPath == null)
                {
                    Utils.DisplayError(Sims3Launcher.Localization.Strings.kError_ProcessCanNotStart);
                    return;
                }
                // trigger core engine to perform operation
                GameController.GameLaunchResult launchResult = GameCon.LaunchGameMode(resultsPath, GameController.GameMode.kUnInstall);
                Utils.HandleGameLaunchResult(launchResult, GameController.GameMode.kUnInstall, false, null);
            }
        }

        /// <summary>
        /// Writes the enable/disable changes to a temp file for the caller to launch with. Returns
        /// false with tempFile null when the game runs, nothing changed, or the file cannot be
        /// made. The "nothing changed" case shows no error.
        /// </summary>
        public bool CreateTempFileForEnableDisableMode(out string tempFile)
        {
            tempFile = null;
            // content is running, can't launch again
            if (GameCon.IsGameLaunched)
            {
                Utils.DisplayError(Sims3Launcher.Localization.Strings.kError_GameIsRunning);
                return false;
            }

            // write out to temp file
            List<EnableUpdateArgs> updatedItems = GetUpdatedPackages();
            if (updatedItems.Count == 0)
            {
                return false;
            }
            string updatedItemsFile = Utils.CreateTempFile(updatedItems);
            if (updatedItemsFile == null)
            {
                Utils.DisplayError(Sims3Launcher.Localization.Strings.kError_ProcessCanNotStart);
                return false;
            }
            tempFile = updatedItemsFile;

            return true;
        }

        /// <summary>
        /// Called once control is visible. Loads installed content
        /// </summary>
        private void Init()
        {
            // set flag to get wait cursor until we have completed initial refresh
            System.Windows.Forms.Application.UseWaitCursor = true;

            // Controls stay off and the wait cursor stays on until OnInstalledScanCompleted runs.
            EnableControls(false);
            Application.DoEvents();

            if (ContentMan.NeedsRefreshing)
            {
                // this isn't likely to happen....
                ContentMan.RefreshInstalledContent();
                // The flag is cleared here so VisibleChanged does not start a second refresh.
                ContentMan.NeedsRefreshing = false;
                Application.DoEvents();
            }
            // Rows arrive through OnItemUpdate as the scan finds them.
            ContentMan.StartInstalledListUpdate();
            Application.DoEvents();

            // This keeps Init to a single run even if Load fires again.
            mbInitialized = true;

            // Wheel turns over the list drive the custom scrollbar, which holds the scroll
            // position.
            mContentView.MouseWheel += DoMouseWheelEvent;

            // property doens't carry down to children
            AppManager.Instance.SetAmbientFont(this);
            //initialize checkbox from previous saved state
            mRunwithoutCustomContent.Checked = AppSettings.Instance.CustomContentDisabled;
        }
        private void ContentPanelView_Load(object sender, EventArgs e)
        {
            try
            {
                // Init runs only once the app is running, and only once.
                if (AppManager.Instance.IsRunning && !mbInitialized)
                {
                    Init();
                }
            }
            catch (System.Exception)
            {

            }
        }
        private void mContentView_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            UpdateUIControls();
        }
        private void OnUpdateScrollFromCustomScroll()
        {
            // don't bother to do work here if the values are the same.
            if (mContentLayoutControl.ScrollValue == mCustomScrollbar.Value)
            {
                return;
            }
            // Layout is suspended while the view jumps to the new offset. DoEvents lets the view
            // paint before layout resumes.
            mContentView.SuspendLayout();
            mContentLayoutControl.ScrollValue = mCustomScrollbar.Value;
            mContentView.Refresh();
            mCustomScrollbar.Invalidate();
            Application.DoEvents();
            mContentView.ResumeLayout();
        }
        // callback delegate for thread safety
        delegate void SetScrollbarCallback ();

        private void CheckAllItems(bool bCheck)
        {
            foreach (InstalledItem item in mContentLayoutControl.Items)
            {
                // Rows hidden by the filter are not in Items, so they keep their state.
                mContentLayoutControl.CheckItem(item, bCheck);
            }
        }
        /// <summary>
        /// Scrollbar scrolled by user.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mCustomScrollbar_Scroll(object sender, EventArgs e)
        {
            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (this.mContentView.InvokeRequired)
            {
                SetScrollbarCallback d = new SetScrollbarCallback(OnUpdateScrollFromCustomScroll);
                // The panel and mContentView share a thread, so invoking on the panel reaches the
                // list's thread.
                this.Invoke(d, new object[0]);
            }
            else
            {
                OnUpdateScrollFromCustomScroll();
            }
        }

        private void mBtnSelectAll_MouseClick(object sender, MouseEventArgs e)
        {
            CheckAllItems(true);
        }

        private void mBtnSelectNone_MouseClick(object sender, MouseEventArgs e)
        {
            CheckAllItems(false);
        }

        private void mRunwithoutCustomContent_CheckChanged(object sender, EventArgs e)
        {
            if (mRunwithoutCustomContent.Checked)
            {
                // Only turning the option on asks for confirmation. Init restoring a saved true
                // value also runs this, so the warning shows then too.
                DialogResult result = ModalDialog.ShowDialog(Sims3Launcher.Localization.Strings.kWarn_SaveGame_RunWithoutCC, Sims3Launcher.Localization.Strings.kCaption_Warning);
                if (result == DialogResult.Cancel)
                {
                    // Setting Checked re-enters this handler with false, and that call saves
                    // false. The return then skips a second save.
                    mRunwithoutCustomContent.Checked = false;
                    return;
                }
            }
            Utils.HandleCheckBoxCheckChanged(sender, e, true);

            // save state for future sessions, excluding BaseGame install time
            AppSettings.Instance.CustomContentDisabled = mRunwithoutCustomContent.Checked;
        }

        private void mRunWithoutCustomContent_MouseEnter(object sender, EventArgs e)
        {
            Utils.HandleCheckBoxMouseEnter(sender, e, true);
        }

        private void mRunWithoutCustomContent_MouseLeave(object sender, EventArgs e)
        {
            Utils.HandleCheckBoxMouseLeave(sender, e, true);
        }

        private void HandleTabButtonCheckedChanged(object sender, EventArgs e)
        {
            Sims3Launcher.UI.Controls.TSLBaseTabControl tabButton = sender as Sims3Launcher.UI.Controls.TSLBaseTabControl;
            // CheckedChanged also fires for the tab losing its check. Only the newly checked tab
            // rebuilds, so each switch rebuilds once.
            if (tabButton == null || !tabButton.Checked)
            {
                return;
            }
            // Clear Catalog View
            mContentLayoutControl.ScrollValue = 0;
            mContentLayoutControl.Clear();

            // Set the filter type
            if (mTypeAll.Checked)
            {
                // kUnknown is the "all" filter.
                mContentType = ContentType.kUnknown;
            }
            else if (mTypeSim.Checked)
            {
                mContentType = ContentType.kSim;
            }
            else if (mLotsTabRadioButton.Checked)
            {
                mContentType = ContentType.kLot;
            }
            else if (mTypeObject.Checked)
            {
                mContentType = ContentType.kObject;
            }
            else if (mTypePattern.Checked)
            {
                mContentType = ContentType.kPattern;
            }

            // The wait cursor is shown while the view is rebuilt.
            Cursor.Current = Cursors.WaitCursor;

            RefreshContentViewControl();

            // This is called directly to refresh the buttons and re-enable controls. It also runs
            // from the constructor, before Init.
            OnInstalledScanCompleted(null);
        }

        private void mBtnReinstall_Click(object sender, EventArgs e)
        {
            DialogResult result =
                ModalDialog.ShowDialog(Sims3Launcher.Localization.Strings.kPrompt_ConfirmRestore, Sims3Launcher.Localization.Strings.kCaption_Warning);

            if (result != DialogResult.OK)
            {
                return;
            }
            AppManager appMan = AppManager.Instance;
            //first we need to move the folders as follows
            //                Users/<username>/AppData/Local[/Roaming]/TheSimsMedieval/DCCache          =>     Users/<username>/AppData/Local[/Roaming]/TheSimsMedieval/DCCacheBackup
            //                Users/<username>/AppData/Local[/Roaming]/TheSimsMedieval/DCCacheBackup   =>     Users/<username>/AppData/Local[/Roaming]/TheSimsMedieval/DCCacheTempBackup


            // check for game running
            if (GameCon.IsGameLaunched)
            {
                // This is checked after the confirmation but before any folder is moved.
                Utils.DisplayError(Sims3Launcher.Localization.Strings.kError_GameIsRunning, Sims3Launcher.Localization.Strings.kError_Caption);
                return;
            }
            
            //need these folders
            string dccacheTempBackup = System.IO.Path.Combine(appMan.GetUserDataPath(), "DCCacheTempBackup");
            string dccacheBackup = System.IO.Path.Combine(appMan.GetUserDataPath(), "DCCacheBackup");
            string dccache = ContentMan.DBCacheFolder;
            string backupsFolder = ContentMan.BackupsFolder;
            // Order matters, because each Move needs its target gone. The current cache becomes
            // DCCacheBackup, the previous backup becomes DCCacheTempBackup, and the older temp
            // backup is deleted.
            if (System.IO.Directory.Exists(dccacheTempBackup))
            {
                System.IO.Directory.Delete(dccacheTempBackup, true);
            }
            //rename dccacheBackup to dccacheTempBackup
            if (System.IO.Directory.Exists(dccacheBackup))
            {
                System.IO.Directory.Move(dccacheBackup, dccacheTempBackup);
            }
            //rename dccache to dccacheBackup
            if (System.IO.Directory.Exists(dccache))
            {
                System.IO.Directory.Move(dccache, dccacheBackup);
            }
            if (System.IO.Directory.Exists(backupsFolder))
            {
                string[] reinstallFiles = System.IO.Directory.GetFiles(backupsFolder);
                if (reinstallFiles == null || reinstallFiles.Length == 0)
                {
                    // With no backup files, the folders have already been rotated and nothing is
                    // installed.
                    return;
                }
                List<string> packageFiles = new List<string>();
                for (int i = 0; i < reinstallFiles.Length; i++)
                {
                    string packageFile = System.IO.Path.Combine(backupsFolder, reinstallFiles[i]);
                    packageFiles.Add(packageFile);
                }
                if (packageFiles.Count > 0)
                {
                    // Every file in the backups folder is listed for the game's kInstall mode.
                    string path = Utils.CreateTempFile(packageFiles);
                    if (path == null)
                    {
                        Utils.DisplayError(Sims3Launcher.Localization.Strings.kError_ProcessCanNotStart);
                        return;
                    }
                    GameController.GameLaunchResult launchResult = GameController.Instance.LaunchGameMode(path, GameController.GameMode.kInstall);
                    if (!Utils.HandleGameLaunchResult(launchResult, GameController.GameMode.kInstall, false, null))
                    {
                        return;
                    }
                    // mbInstalling is set only after the launch succeeds, so the exit handler
                    // rescans once the install ends.
                    mbInstalling = true;
                }
            }
        }

        /// <summary>
        /// On load we want to set initial state of the data management system
        /// </summary>
        /// <param name="e"></param>
        private void ContentPanelView_VisibleChanged(object sender, EventArgs e)
        {
            // The flag is cleared before refreshing, so the refresh is not started twice while the
            // panel is visible.
            if (Visible && ContentMan.NeedsRefreshing)
            {
                ContentMan.NeedsRefreshing = false;
                RefreshItems();
            }
        }

        public void DoMouseWheelEvent(object sender, MouseEventArgs e)
        {
            // Forwarded so that wheel turns scroll through the custom scrollbar.
            mCustomScrollbar.CustomScrollbar_MouseWheel(sender, e);
        }

        private void mHelpButton_Click(object sender, EventArgs e)
        {
            HelpProvider.ShowHelp(HelpProvider.Context.kContentManager);
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContentPanelView));
            this.mPanelContainer = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.mRunwithoutCustomContent = new System.Windows.Forms.CheckBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.label1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label2 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mLotsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabLots();
            this.mTableBottom = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.pictureBox1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mContentPanelLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mContentView = new Sims3Launcher.UI.Controls.TSLFlowLayoutPanel();
            this.mContentLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mBtnSelectAll = new Sims3Launcher.UI.Controls.TSLSelectButtonControl();
            this.mBtnSelectNone = new Sims3Launcher.UI.Controls.TSLSelectButtonControl();
            this.mHelpButton = new Sims3Launcher.UI.Controls.TSLHelpButtonControl();
            this.mTypeAll = new Sims3Launcher.UI.Controls.TSLTabAll();
            this.mTypeSim = new Sims3Launcher.UI.Controls.TSLTabSims();
            this.mCustomScrollbar = new Sims3Launcher.UI.Controls.CustomScrollbar();
            this.mTypePattern = new Sims3Launcher.UI.Controls.TSLTabPatterns();
            this.label3 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mTypeObject = new Sims3Launcher.UI.Controls.TSLTabObjects();
            this.mBtnUninstall = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mContentManagerLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mToolTip = new Sims3Launcher.UI.Controls.CustomToolTip(this.components);
            this.mPanelContainer.SuspendLayout();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // mPanelContainer
            // 
            this.mPanelContainer.BackColor = System.Drawing.Color.Transparent;
            this.mPanelContainer.Controls.Add(this.mContentView);
            resources.ApplyResources(this.mPanelContainer, "mPanelContainer");
            this.mPanelContainer.Name = "mPanelContainer";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.mPanelContainer);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            // 
            // mRunwithoutCustomContent
            // 
            resources.ApplyResources(this.mRunwithoutCustomContent, "mRunwithoutCustomContent");
            this.mRunwithoutCustomContent.BackColor = System.Drawing.Color.Transparent;
            this.mRunwithoutCustomContent.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_check_off;
            this.mRunwithoutCustomContent.FlatAppearance.BorderSize = 0;
            this.mRunwithoutCustomContent.Name = "mRunwithoutCustomContent";
            this.mRunwithoutCustomContent.UseVisualStyleBackColor = false;
            this.mRunwithoutCustomContent.MouseLeave += new System.EventHandler(this.mRunWithoutCustomContent_MouseLeave);
            this.mRunwithoutCustomContent.MouseEnter += new System.EventHandler(this.mRunWithoutCustomContent_MouseEnter);
            this.mRunwithoutCustomContent.CheckedChanged += new System.EventHandler(this.mRunwithoutCustomContent_CheckChanged);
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
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(39)))), ((int)(((byte)(89)))));
            this.label1.Name = "label1";
            this.label1.UseMnemonic = false;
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
            // mTableBottom
            // 
            this.mTableBottom.AutoEllipsis = true;
            this.mTableBottom.BackColor = System.Drawing.Color.Transparent;
            this.mTableBottom.Image = global::Sims3Launcher.Properties.Resources.launcher_table_bottombevel;
            resources.ApplyResources(this.mTableBottom, "mTableBottom");
            this.mTableBottom.Name = "mTableBottom";
            this.mTableBottom.UseMnemonic = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.AutoEllipsis = true;
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Sims3Launcher.Properties.Resources.launcher_title_icn_installed;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.UseMnemonic = false;
            // 
            // mContentPanelLabel
            // 
            this.mContentPanelLabel.AutoEllipsis = true;
            this.mContentPanelLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mContentPanelLabel, "mContentPanelLabel");
            this.mContentPanelLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(47)))), ((int)(((byte)(117)))));
            this.mContentPanelLabel.Name = "mContentPanelLabel";
            this.mContentPanelLabel.UseMnemonic = false;
            // 
            // mContentView
            // 
            resources.ApplyResources(this.mContentView, "mContentView");
            this.mContentView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(217)))), ((int)(((byte)(242)))), ((int)(((byte)(255)))));
            this.mContentView.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_content_bk_listbox;
            this.mContentView.Name = "mContentView";
            // 
            // mContentLabel
            // 
            this.mContentLabel.AutoEllipsis = true;
            this.mContentLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mContentLabel, "mContentLabel");
            this.mContentLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(66)))), ((int)(((byte)(84)))));
            this.mContentLabel.Name = "mContentLabel";
            this.mContentLabel.UseMnemonic = false;
            // 
            // mBtnSelectAll
            // 
            this.mBtnSelectAll.AutoEllipsis = true;
            this.mBtnSelectAll.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mBtnSelectAll, "mBtnSelectAll");
            this.mBtnSelectAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnSelectAll.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mBtnSelectAll.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_select;
            this.mBtnSelectAll.Name = "mBtnSelectAll";
            this.mToolTip.SetToolTip(this.mBtnSelectAll, resources.GetString("mBtnSelectAll.ToolTip"));
            this.mBtnSelectAll.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mBtnSelectAll_MouseClick);
            // 
            // mBtnSelectNone
            // 
            this.mBtnSelectNone.AutoEllipsis = true;
            this.mBtnSelectNone.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mBtnSelectNone, "mBtnSelectNone");
            this.mBtnSelectNone.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnSelectNone.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mBtnSelectNone.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_select;
            this.mBtnSelectNone.Name = "mBtnSelectNone";
            this.mToolTip.SetToolTip(this.mBtnSelectNone, resources.GetString("mBtnSelectNone.ToolTip"));
            this.mBtnSelectNone.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mBtnSelectNone_MouseClick);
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
            // mTypeAll
            // 
            resources.ApplyResources(this.mTypeAll, "mTypeAll");
            this.mTypeAll.AutoEllipsis = true;
            this.mTypeAll.BackColor = System.Drawing.Color.Transparent;
            this.mTypeAll.Checked = true;
            this.mTypeAll.FlatAppearance.BorderSize = 0;
            this.mTypeAll.Name = "mTypeAll";
            this.mTypeAll.TabStop = true;
            this.mToolTip.SetToolTip(this.mTypeAll, resources.GetString("mTypeAll.ToolTip"));
            this.mTypeAll.UseVisualStyleBackColor = false;
            this.mTypeAll.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mTypeSim
            // 
            resources.ApplyResources(this.mTypeSim, "mTypeSim");
            this.mTypeSim.AutoEllipsis = true;
            this.mTypeSim.BackColor = System.Drawing.Color.Transparent;
            this.mTypeSim.FlatAppearance.BorderSize = 0;
            this.mTypeSim.Name = "mTypeSim";
            this.mToolTip.SetToolTip(this.mTypeSim, resources.GetString("mTypeSim.ToolTip"));
            this.mTypeSim.UseVisualStyleBackColor = false;
            this.mTypeSim.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mCustomScrollbar
            // 
            this.mCustomScrollbar.BackColor = System.Drawing.Color.Transparent;
            this.mCustomScrollbar.DownArrowImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_btn_dwn;
            this.mCustomScrollbar.LargeChange = 10;
            resources.ApplyResources(this.mCustomScrollbar, "mCustomScrollbar");
            this.mCustomScrollbar.Maximum = 100;
            this.mCustomScrollbar.Minimum = 0;
            this.mCustomScrollbar.MinimumSize = new System.Drawing.Size(14, 78);
            this.mCustomScrollbar.Name = "mCustomScrollbar";
            this.mCustomScrollbar.ScrollbarBackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_bk;
            this.mCustomScrollbar.SmallChange = 1;
            this.mCustomScrollbar.ThumbMiddleImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_thumb;
            this.mCustomScrollbar.UpArrowImage = global::Sims3Launcher.Properties.Resources.launcher_scrollbar_btn_up;
            this.mCustomScrollbar.Value = 0;
            this.mCustomScrollbar.Scroll += new System.EventHandler(this.mCustomScrollbar_Scroll);
            // 
            // mTypePattern
            // 
            resources.ApplyResources(this.mTypePattern, "mTypePattern");
            this.mTypePattern.AutoEllipsis = true;
            this.mTypePattern.BackColor = System.Drawing.Color.Transparent;
            this.mTypePattern.FlatAppearance.BorderSize = 0;
            this.mTypePattern.Name = "mTypePattern";
            this.mToolTip.SetToolTip(this.mTypePattern, resources.GetString("mTypePattern.ToolTip"));
            this.mTypePattern.UseVisualStyleBackColor = false;
            this.mTypePattern.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(66)))), ((int)(((byte)(84)))));
            this.label3.Name = "label3";
            this.mToolTip.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            this.label3.UseMnemonic = false;
            // 
            // mTypeObject
            // 
            resources.ApplyResources(this.mTypeObject, "mTypeObject");
            this.mTypeObject.AutoEllipsis = true;
            this.mTypeObject.BackColor = System.Drawing.Color.Transparent;
            this.mTypeObject.FlatAppearance.BorderSize = 0;
            this.mTypeObject.Name = "mTypeObject";
            this.mToolTip.SetToolTip(this.mTypeObject, resources.GetString("mTypeObject.ToolTip"));
            this.mTypeObject.UseVisualStyleBackColor = false;
            this.mTypeObject.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mBtnUninstall
            // 
            resources.ApplyResources(this.mBtnUninstall, "mBtnUninstall");
            this.mBtnUninstall.AutoEllipsis = true;
            this.mBtnUninstall.BackColor = System.Drawing.Color.Transparent;
            this.mBtnUninstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnUninstall.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(34)))), ((int)(((byte)(102)))));
            this.mBtnUninstall.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mBtnUninstall.Name = "mBtnUninstall";
            this.mToolTip.SetToolTip(this.mBtnUninstall, resources.GetString("mBtnUninstall.ToolTip"));
            this.mBtnUninstall.Click += new System.EventHandler(this.mBtnUninstall_Click);
            // 
            // mContentManagerLabel
            // 
            this.mContentManagerLabel.AutoEllipsis = true;
            resources.ApplyResources(this.mContentManagerLabel, "mContentManagerLabel");
            this.mContentManagerLabel.BackColor = System.Drawing.Color.Transparent;
            this.mContentManagerLabel.Name = "mContentManagerLabel";
            this.mContentManagerLabel.UseMnemonic = false;
            // 
            // ContentPanelView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_content_bk_3col;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.mLotsTabRadioButton);
            this.Controls.Add(this.mTableBottom);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.mContentPanelLabel);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.mContentLabel);
            this.Controls.Add(this.mBtnSelectAll);
            this.Controls.Add(this.mBtnSelectNone);
            this.Controls.Add(this.mHelpButton);
            this.Controls.Add(this.mTypeAll);
            this.Controls.Add(this.mTypeSim);
            this.Controls.Add(this.mCustomScrollbar);
            this.Controls.Add(this.mRunwithoutCustomContent);
            this.Controls.Add(this.mTypePattern);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.mTypeObject);
            this.Controls.Add(this.mBtnUninstall);
            this.Controls.Add(this.mContentManagerLabel);
            this.DoubleBuffered = true;
            this.MinimumSize = new System.Drawing.Size(560, 450);
            this.Name = "ContentPanelView";
            this.Load += new System.EventHandler(this.ContentPanelView_Load);
            this.VisibleChanged += new System.EventHandler(this.ContentPanelView_VisibleChanged);
            this.mPanelContainer.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Sims3Launcher.UI.Controls.TSLLabelControl mContentManagerLabel;
        private Sims3Launcher.UI.Controls.TSLSelectButtonControl mBtnSelectAll;
        private Sims3Launcher.UI.Controls.TSLSelectButtonControl mBtnSelectNone;
        private Sims3Launcher.UI.Controls.TSLLabelControl mContentPanelLabel;
        private Sims3Launcher.UI.Controls.TSLFlowLayoutPanel mContentView;
        private System.Windows.Forms.Panel mPanelContainer;
        private Sims3Launcher.UI.Controls.TSLLabelControl label3;
        private Sims3Launcher.UI.Controls.TSLTabAll mTypeAll;
        private Sims3Launcher.UI.Controls.TSLTabSims mTypeSim;
        private Sims3Launcher.UI.Controls.TSLTabObjects mTypeObject;
        private Sims3Launcher.UI.Controls.TSLTabPatterns mTypePattern;
        private Sims3Launcher.UI.Controls.CustomToolTip mToolTip;
        private Sims3Launcher.UI.Controls.TSLHelpButtonControl mHelpButton;
        private System.Windows.Forms.Panel panel4;
        private Sims3Launcher.UI.Controls.CustomScrollbar mCustomScrollbar;
        private System.Windows.Forms.CheckBox mRunwithoutCustomContent;
        private Sims3Launcher.UI.Controls.TSLLabelControl mContentLabel;
        private Sims3Launcher.UI.Controls.TSLVerbButtonControl mBtnUninstall;
        private Sims3Launcher.UI.Controls.TSLLabelControl pictureBox1;
        private Sims3Launcher.UI.Controls.TSLLabelControl label2;
        private Sims3Launcher.UI.Controls.TSLLabelControl label1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private Sims3Launcher.UI.Controls.TSLLabelControl mTableBottom;
        private Sims3Launcher.UI.Controls.TSLTabLots mLotsTabRadioButton;

        #endregion
    }
}
