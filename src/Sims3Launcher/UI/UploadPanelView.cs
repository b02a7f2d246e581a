/*
 * Shows the upload items held by the content manager as rows in a flow layout, filtered by the
 * checked content-type tab, and lets the user select, upload, delete or reveal them. The
 * ContentMan getter subscribes to content and transfer events on first use, and Init is the first
 * place it is touched. Add and remove events come from another thread and are marshalled by method
 * name onto the _Invoke handlers. UpdateUIControls records whether anything is selected in
 * mbEnabledState, which EnableButtons reads when it turns buttons back on. Upload and delete
 * disable the buttons until a completion or error event, or the end of the delete, enables them
 * again.
 */
namespace Sims3Launcher.UI
{
    using System;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using Sims3Launcher;
    using Sims3Launcher.Content;
    using Sims3Launcher.DAL.Managers;
    using Sims3Launcher.Event.EventArgs;
    using Sims3Launcher.Localization;
    using Sims3Launcher.Util;
    using Sims3Launcher.UI.Controls;
    using Sims3Launcher.DownloadContent;
    using HelpProvider = Sims3Launcher.HelpProvider;

    public partial class UploadPanelView : UserControl
    {
        /// <summary>
        /// Delegate used by mCustomScrollBar_Scroll to marshal the scroll handling onto the thread
        /// that owns the view.
        /// </summary>
        private delegate void SetScrollbarCallback();

        #region Fields
        ContentManager mContentMan = null;
        GameController mGameCon = null;
        bool mbInitialized = false;
        /// <summary>
        /// Set to whether any row is selected by UpdateUIControls; EnableButtons(true) restores the
        /// delete, upload and select-none buttons from it instead of enabling them all.
        /// </summary>
        bool mbEnabledState = false;
        /// <summary>
        /// kUnknown is the value the All tab assigns, so the panel starts out unfiltered.
        /// </summary>
        ContentType mUploadTypeFilter = ContentType.kUnknown;
        UploadFlowLayoutControl mUploadLayoutControl = null;
        #endregion

        #region Properties

        public bool Initialized
        {
            get { return mbInitialized; }
        }

        /// <summary>
        /// Subscribes to the game controller's events only on first access, since mGameCon stays
        /// non-null afterwards.
        /// </summary>
        GameController GameCon
        {
            get
            {
                if (mGameCon == null)
                {
                    mGameCon = GameController.Instance;
                    mGameCon.GameProcessExitedEvent += new GameProcessExitedDelegate(OnGameExited);
                    mGameCon.InstallExitedEvent += new InstallExitedDelegate(OnGameExited);
                    mGameCon.UnInstallExitedEvent += new UnInstallExitedDelegate(OnGameExited);
                    mGameCon.UpdateExitedEvent += new UpdateExitedDelegate(OnGameExited);
                    mGameCon.GameProcessStartedEvent += new GameProcessStartedDelegate(OnGameStarted);
                }
                return (mGameCon);
            }
        }

        /// <summary>
        /// First access hooks the upload scan and item events plus the upload-complete and transfer
        /// events; later accesses just return the cached instance, so no handler is attached twice.
        /// </summary>
        ContentManager ContentMan
        {
            get
            {
                if (mContentMan == null)
                {
                    mContentMan = ContentManager.Instance;
                    mContentMan.OnUploadItemsScanCompleted += new ContentManager.UploadItemsScanCompletedHandler(OnUploadsScanCompleted);
                    mContentMan.OnUploadItemUpdate += new ContentManager.UploadItemUpdateHandler(OnContentFileUpdated);

                    DownloadManager.Instance.OnUploadsComplete += new DownloadManager.UploadsCompleteHandler(OnUploadsComplete);
                    DownloadManager.Instance.OnTransferUpdate += new DownloadManager.TransferUpdateHandler(DownloadManager_OnTransferUpdate);
                }
                return (mContentMan);
            }
        }

        /// <summary>
        /// Relies on mUploadLayoutControl, which the constructor creates.
        /// </summary>
        private bool IsUploadItemsAvailable
        {
            get
            {
                return mUploadLayoutControl.Count > 0;
            }
        }

        #endregion

        #region Constructor

        public UploadPanelView()
        {
            InitializeComponent();
            DoubleBuffered = AppManager.UseDoubleBuffering;
            Utils.SetRegion(mTableBottom, AppManager.RegionId.kRegion_TableBottomBevel);

            // Must run after InitializeComponent, because the layout control wraps mUploadView,
            // which only exists once the designer code has run.
            mUploadLayoutControl = new UploadFlowLayoutControl(mUploadView, this);
        }

        private void Init()
        {
            // The wait cursor and disabled controls stay until OnUploadsScanCompleted clears them.
            Application.UseWaitCursor = true;
            EnableControls(false);

            Application.DoEvents(); // update loading screen

            // Items the watchers listed before this panel subscribed get their rows too.
            foreach (UploadItem item in new List<UploadItem>(ContentMan.UploadItems))
            {
                // The loop walks a copied list, so the enumeration does not depend on later
                // changes to the manager's collection.
                OnContentFileAdded_Invoke(item);
            }
            // Started only after every listed item has its row, so later scan events add to the
            // list rather than race the initial fill.
            ContentMan.StartUploadsListUpdate();

            Application.DoEvents();

            mbInitialized = true;
            // Wheel input over the list is forwarded to the custom scrollbar, which then drives
            // the scroll position.
            mUploadView.MouseWheel += DoMouseWheelEvent;
            
            AppManager.Instance.SetAmbientFont(this);
        }

        private void UpdateCustomScrollBar()
        {
            Utils.UpdateCustomScrollBar(mCustomScrollBar, mUploadLayoutControl);
        }

        private void AddItem(UploadItem item)
        {
            SuspendLayout();

            mUploadLayoutControl.AddItem(item, false);

            ResumeLayout();
        }

        private void RemoveItem(string itemKey)
        {
            SuspendLayout();

            mUploadLayoutControl.RemoveItem(itemKey);

            ResumeLayout();
        }

        /// <summary>
        /// When enabling, selection-dependent buttons take their state from the cached
        /// mbEnabledState, select-all from whether any rows exist, and show-file only if exactly
        /// one row is selected; with two rows selected, show-file stays disabled. Tabs just follow
        /// bEnable.
        /// </summary>
        private void EnableButtons(bool bEnable)
        {
            mDeleteBtn.Enabled = bEnable ? mbEnabledState : false;
            mBtnUploadSelected.Enabled = bEnable ? mbEnabledState : false;
            mSelectAllBtn.Enabled = bEnable ? IsUploadItemsAvailable : false;
            mSelectNoneBtn.Enabled = bEnable ? mbEnabledState : false;
            mShowFileButton.Enabled = bEnable ? mUploadLayoutControl.GetSelectedItemsCount() == 1 : false;

            mAllTabRadioButton.Enabled = bEnable;
            mSimsTabRadioButton.Enabled = bEnable;
            mLotsTabRadioButton.Enabled = bEnable;
            mObjectsTabRadioButton.Enabled = bEnable;
            mPatternsTabRadioButton.Enabled = bEnable;
            mVideoTabRadioButton.Enabled = bEnable;
            mScreenshotsTabRadioButton.Enabled = bEnable;
        }

        /// <summary>
        /// Disables the list and scrollbar on top of the buttons; Init uses this while loading.
        /// </summary>
        private void EnableControls(bool bEnable)
        {
            EnableButtons(bEnable);

            mUploadView.Enabled = bEnable;
            mCustomScrollBar.Enabled = bEnable;
        }

        #endregion

        private void DownloadManager_OnTransferUpdate(object sender, TransferEventArgs e)
        {
            // A failed transfer re-enables the buttons only once nothing is queued and nothing is
            // uploading, so an error partway through a batch leaves them disabled until the batch
            // ends.
            if (e.EventType == TransferEventType.kError &&
                DownloadManager.Instance.IsUploadQueueEmpty &&
                !DownloadManager.Instance.IsUploadInProgress)
            {
                EnableButtons(true);
            }
        }

        private void OnUploadsComplete()
        {
            EnableButtons(true);
        }

        private void OnGameStarted()
        {
        }

        private void OnGameExited()
        {
        }

        /// <summary>
        /// Also called directly with a null sender after a tab change, to refresh buttons and the
        /// scrollbar and lift the wait state.
        /// </summary>
        private void OnUploadsScanCompleted(object sender)
        {
            UpdateUIControls();

            Application.UseWaitCursor = false;
            EnableControls(true);
        }

        private void OnContentFileRemoved_Invoke(UploadItem item)
        {
            // Removing a newly built delegate with the same target and method detaches the handler
            // attached in OnContentFileAdded_Invoke.
            item.OnSelectedChange -= new ContentItemBase.SelectedChangeHandler(OnItemSelectedChange);
            RemoveItem(item.Key);
            UpdateUIControls();
        }

        private void OnContentFileAdded_Invoke(UploadItem item)
        {
            // Items outside the current tab get no row and no selection handler.
            if (Utility.DoesFilterMatch(mUploadTypeFilter, item))
            {
                item.OnSelectedChange += new ContentItemBase.SelectedChangeHandler(OnItemSelectedChange);
                AddItem(item);
                UpdateUIControls();
            }
        }

        private void OnContentFileUpdated(object sender, ItemUpdateEventArgs e)
        {
            UploadItem item = sender as UploadItem;
            switch (e.EventType)
            {
                // The handlers are looked up by name, so renaming OnContentFileAdded_Invoke or
                // OnContentFileRemoved_Invoke breaks this dispatch.
                case UpdateEventType.kAdded:
                    // this is being triggered from a non-UI thread, so need to invoke this
                    // if the thread is a different one than the one that initally created it.
                    Utils.Forms.InvokeMethod(this, "OnContentFileAdded_Invoke", item);
                    break;

                case UpdateEventType.kRemoved:
                    // this is being triggered from a non-UI thread, so need to invoke this
                    // if the thread is a different one than the one that initally created it.
                    Utils.Forms.InvokeMethod(this, "OnContentFileRemoved_Invoke", item);
                    break;

                // Runs on the calling thread and only changes the item's status; no row is added
                // or removed.
                case UpdateEventType.kUpdated:
                    if (item != null && item.XferState == TransferState.kUploaded)
                    {
                        item.CurStatus = ContentItemBase.Status.kSuccess;
                    }
                    break;
            }
        }

        private void OnUpdateScrollFromCustomScroll()
        {
            // Skipping equal values avoids a full refresh on scroll events that did not move the
            // position.
            if (mUploadLayoutControl.ScrollValue == mCustomScrollBar.Value)
            {
                return;
            }

            mUploadView.SuspendLayout();

            mUploadLayoutControl.ScrollValue = mCustomScrollBar.Value;
            mUploadView.Refresh();
            mCustomScrollBar.Invalidate();
            // Pumps messages so the list repaints while the thumb is being dragged.
            Application.DoEvents();

            mUploadView.ResumeLayout();
        }

        /// <summary>
        /// Exceptions are swallowed, so a failure here leaves the buttons in their previous state.
        /// </summary>
        internal void UpdateUIControls()
        {
            try
            {
                mbEnabledState = mUploadLayoutControl.IsAnyItemSelected();
                mDeleteBtn.Enabled = mBtnUploadSelected.Enabled = mbEnabledState;
                // Select-all stays disabled while a scan is still running, even if rows already
                // exist.
                mSelectAllBtn.Enabled = IsUploadItemsAvailable && !ContentMan.UploadScanInProgress;
                mSelectNoneBtn.Enabled = mbEnabledState;

                mShowFileButton.Enabled = (mUploadLayoutControl.GetSelectedItemsCount() == 1);

                UpdateCustomScrollBar();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// If the user is not logged in with a valid exchange token, the handler only offers a
        /// login and queues nothing; the user must click again afterwards.
        /// </summary>
        private void mBtnUploadSelected_Click(object sender, EventArgs e)
        {
            // for now, always require a login
            if (!(DownloadManager.Instance.LoggedIn &&
                DownloadManager.Instance.IsAuthTokenValid(LoginType.kExchange)))
            {
                if (ModalDialog.ShowDialog(Strings.kError_AskToLogin, Strings.kError_NotLoggedIn)
                    == DialogResult.OK)
                {
                    AppManager.Instance.DoLogin();
                }
                return;
            }

            // Disabled here and re-enabled by OnUploadsComplete, by a terminal transfer error, or
            // just below if nothing was queued.
            EnableButtons(false);

            List<UploadItem> ItemsToUpload = new List<UploadItem>();
            foreach (UploadItem item in mUploadLayoutControl.Items)
            {
                if (item != null && item.Selected)
                {
                    if (item is MediaItem)
                    {
                        MediaItem media = item as MediaItem;
                        // get name and description
                        using (MediaDescriptionDialog dialog = new MediaDescriptionDialog(
                            media.ContentName, media.Description, media.Thumbnail))
                        {
                            // A cancelled description dialog skips only that media item; the
                            // remaining selected items still go into the batch.
                            if (dialog.ShowDialog(this) == DialogResult.OK)
                            {
                                media.ContentName = dialog.NameText;
                                media.Description = dialog.DescText;
                            }
                            else
                            {
                                // for now, ignore any that don't provide this info.
                                continue;
                            }
                        }
                    }
                    ItemsToUpload.Add(item);
                }
            }

            // queue and upload the items
            foreach (UploadItem item in ItemsToUpload)
            {
                DownloadManager.Instance.QueueForUpload(item);
            }

            // This also covers the case where every selected item was a cancelled media item.
            if (DownloadManager.Instance.IsUploadQueueEmpty)
            {
                // nothing got into the queue...?
                EnableButtons(true);
            }
        }

        private void UploadPanelView_Load(object sender, EventArgs e)
        {
            try
            {
                // Runs Init only once, and only while the application is running.
                if (AppManager.Instance.IsRunning && !mbInitialized)
                {
                    Init();
                }
            }
            catch (Exception) { }
        }

        private void HandleTabButtonCheckedChanged(object sender, EventArgs e)
        {
            TSLBaseTabControl tabButton = sender as TSLBaseTabControl;
            // Switching tabs fires CheckedChanged on both the old and new button; ignoring the
            // unchecked one makes each switch rebuild the list once.
            if (tabButton == null || !tabButton.Checked)
            {
                // event came from one that just got unchecked.
                return;
            }

            // get rid of it all
            mUploadLayoutControl.ScrollValue = 0;
            mUploadLayoutControl.Clear();

            // Exactly one tab is checked at a time, so the first matching branch picks the filter.
            if (mAllTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kUnknown;
            }
            else if (mSimsTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kSim;
            }
            else if (mLotsTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kLot;
            }
            else if (mObjectsTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kObject;
            }
            else if (mPatternsTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kPattern;
            }
            else if (mVideoTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kVideo;
            }
            else if (mScreenshotsTabRadioButton.Checked)
            {
                mUploadTypeFilter = ContentType.kScreenShotImage;
            }

            Cursor.Current = Cursors.WaitCursor;
            RefreshUploadViewControl();
            OnUploadsScanCompleted(null); // no good sender at the moment
        }

        /// <summary>
        /// Resets the scroll, empties the list, then adds each matching item while updating the
        /// scrollbar and pumping messages, so rows appear as they are added.
        /// </summary>
        private void RefreshUploadViewControl()
        {
            mUploadLayoutControl.ScrollValue = 0;
            mUploadLayoutControl.Clear();

            UpdateCustomScrollBar();

            Application.DoEvents();

            foreach (UploadItem item in ContentMan.UploadItems)
            {
                if (Utility.DoesFilterMatch(mUploadTypeFilter, item))
                {
                    AddItem(item);
                    UpdateCustomScrollBar();
                    Application.DoEvents();
                }
            }
        }

        private void SetAllChecked(bool bChecked)
        {
            foreach (UploadItem item in mUploadLayoutControl.Items)
            {
                if (item != null)
                {
                    // Goes through the layout control rather than setting Selected directly, so
                    // the row's check state is updated as well.
                    mUploadLayoutControl.CheckItem(item, bChecked);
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
            if (DialogResult.OK != ModalDialog.ShowDialog(Strings.kPrompt_ConfirmDelete, Strings.kCaption_Warning))
            {
                return;
            }

              EnableButtons(false);
              List<string> ItemsToRemove = new List<string>();
              bool bNeedToDisplayError = false;
              foreach (UploadItem item in mUploadLayoutControl.Items)
              {
                  if (item != null && item.Selected)
                  {
                      // Only files that are neither uploading nor queued and still exist on disk
                      // are deleted; any other selected row is kept and triggers the error
                      // message.
                      if ((item.XferState != TransferState.kUploading) &&
                          !DownloadManager.Instance.IsUploadItemQueued(item) &&
                          System.IO.File.Exists(item.FilePath))
                      {
                          try
                          {
                              System.IO.File.Delete(item.FilePath);
                          }
                          catch (Exception) 
                          {
                              bNeedToDisplayError = true;
                              // A file that fails to delete keeps its row and is not added to the
                              // removal list.
                              continue;
                          }
                          ItemsToRemove.Add(item.Key);
                      }
                      else
                      {
                          bNeedToDisplayError = true;
                      }
                  }
              }

              // Rows are removed in a second pass, after the walk over Items is done; for example,
              // with three rows selected where one is uploading, one deletes and one is gone from
              // disk, one row is removed and the error is shown.
              foreach (string key in ItemsToRemove)
              {
                  RemoveItem(key);
              }
              ItemsToRemove.Clear();

              if (bNeedToDisplayError)
              {
                  Utils.DisplayError(Strings.kError_UnableToDeleteSomeFiles);
              }

              EnableButtons(true);            
        }

        private void mCustomScrollBar_Scroll(object sender, EventArgs e)
        {
            // Scroll events can arrive off the owning thread; Invoke then runs the update
            // synchronously on the UI thread.
            if (mUploadView.InvokeRequired)
            {
                SetScrollbarCallback d = new SetScrollbarCallback(OnUpdateScrollFromCustomScroll);
                Invoke(d, new object[] { });
            }
            else
            {
                OnUpdateScrollFromCustomScroll();
            }
        }

        /// <summary>
        /// Public so other controls can forward wheel input to the panel's scrollbar.
        /// </summary>
        public void DoMouseWheelEvent(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            mCustomScrollBar.CustomScrollbar_MouseWheel(sender, e);
        }

        private void mHelpButton_Click(object sender, EventArgs e)
        {
            HelpProvider.ShowHelp(HelpProvider.Context.kUploadManager);
        }

        private void OnItemSelectedChange(object sender)
        {
            UploadItem item = sender as UploadItem;
            // Events whose sender is not an UploadItem are ignored.
            if (item == null)
            {
                return;
            }

            UpdateUIControls();
        }

        private void mShowFileButton_Click(object sender, EventArgs e)
        {
            // The show-file button is enabled only when exactly one row is selected, so the first
            // selected item is the one meant.
            UploadItem item = mUploadLayoutControl.GetFirstSelectedItem() as UploadItem;

            if (item != null)
            {
                Utility.ShowFile(item.FilePath);
            }
        }
    }
}
