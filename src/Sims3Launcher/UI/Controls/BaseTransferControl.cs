/*
 * Shows one transfer item as a row of a list: content name, type, size, thumbnails, progress bar
 * and a check box. Assigning TransferItem moves a fixed set of event subscriptions from the old
 * item to the new one and redraws the row. Item events either update one child control directly or
 * call one of the *_Invoke methods by name through Utils.Forms.InvokeMethod.
 * ItemStateChange_Invoke maps the item's transfer state onto its display fields (status, status
 * text, thumbnails, progress-bar flag). SetStatus turns status plus selection into row colours,
 * shadow image and check image. Mouse events from the child controls are forwarded to the row's
 * hover and click handlers, so the highlight follows the pointer across the whole row.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sims3Launcher.Localization;
using Sims3Launcher.Properties;

namespace Sims3Launcher.UI.Controls
{
    internal class BaseTransferControl : BaseGenericControl
    {
        #region Properties
        /// <summary>
        /// Binding point for the row; every handler below reads mTransferItem rather than its
        /// sender, so the row always shows whichever item was bound last.
        /// </summary>
        internal TransferItemBase TransferItem
        {
            get { return mTransferItem; }
            set
            {
                // A null assignment is ignored, so the row keeps its current item and
                // subscriptions; the setter cannot detach an item.
                if( value == null )
                {
                    return;
                }

                // All twelve handlers come off the previous item first, so it no longer drives
                // this row; assigning the same item again removes and re-adds them, leaving one
                // subscription each.
                if( mTransferItem != null )
                {
                    mTransferItem.OnStateChange -= mItem_OnStateChange;
                    mTransferItem.OnThumbnailAssign -= mItem_OnThumbnailAssign;
                    mTransferItem.OnStatusThumbnailAssign -= mItem_OnStatusThumbnailAssign;
                    mTransferItem.OnCheckedChange -= mItem_OnCheckedChange;
                    mTransferItem.OnDisplayProgressBar -= mItem_OnDisplayProgressBar;
                    mTransferItem.OnXferProgressUpdate -= mItem_OnXferProgressUpdate;
                    mTransferItem.OnStatusChange -= mItem_OnStatusChange;
                    mTransferItem.OnFileSizeUpdate -= mItem_OnFileSizeUpdated;
                    mTransferItem.OnSelectedChange -= mItem_OnSelectedChange;
                    mTransferItem.OnDataChanged -= mItem_OnDataChanged;
                    mTransferItem.OnEPExportModeCheckUpdate -= mItem_OnEPExportModeCheckUpdate;
                    mTransferItem.OnEPDependencyCheckUpdate -= mItem_OnEPDependenciesCheckUpdate;
                }

                mTransferItem = value;

                // This list must mirror the removal list one for one; a handler added here but not
                // removed above would stay attached to every item bound earlier.
                mTransferItem.OnStateChange += mItem_OnStateChange;
                mTransferItem.OnThumbnailAssign += mItem_OnThumbnailAssign;
                mTransferItem.OnStatusThumbnailAssign += mItem_OnStatusThumbnailAssign;
                mTransferItem.OnCheckedChange += mItem_OnCheckedChange;
                mTransferItem.OnDisplayProgressBar += mItem_OnDisplayProgressBar;
                mTransferItem.OnXferProgressUpdate += mItem_OnXferProgressUpdate;
                mTransferItem.OnStatusChange += mItem_OnStatusChange;
                mTransferItem.OnFileSizeUpdate += mItem_OnFileSizeUpdated;
                mTransferItem.OnSelectedChange += mItem_OnSelectedChange;
                mTransferItem.OnDataChanged += mItem_OnDataChanged;
                mTransferItem.OnEPExportModeCheckUpdate += mItem_OnEPExportModeCheckUpdate;
                mTransferItem.OnEPDependencyCheckUpdate += mItem_OnEPDependenciesCheckUpdate;

                // RefreshUI ends by running ItemStateChange_Invoke, so binding an item also
                // rewrites that item's status fields from its XferState.
                RefreshUI();
            }
        }

        /// <summary>
        /// Setting this changes the check box, and WinForms raises CheckedChanged when the value
        /// differs, which reaches mCheckBox_CheckedChanged and InvokeOnItemCheckedEvent.
        /// </summary>
        internal bool Checked
        {
            get { return mCheckBox.Checked; }
            set { mCheckBox.Checked = value; }
        }
        #endregion

        #region Construction
        internal BaseTransferControl()
        {
            InitializeComponent();

            DoubleBuffered = AppManager.UseDoubleBuffering;

            AppManager.Instance.SetAmbientFont(this);

            Utils.SetMaskForCheckBox(mCheckBox);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Reporting Tab and the arrow keys as input keys makes them reach the control's key events
        /// instead of being used for focus navigation; all other keys keep the base behaviour.
        /// </summary>
        protected override bool IsInputKey( Keys keyData )
        {
            switch( keyData )
            {
            case Keys.Tab:
            case Keys.Left:
            case Keys.Up:
            case Keys.Right:
            case Keys.Down:
            {
                return true;
            }
            default:
            {
                return base.IsInputKey( keyData );
            }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Copies each displayed field from the item, applies colours with SetStatus, and then
        /// derives status fields from XferState; values written by that last step are not read back
        /// here.
        /// </summary>
        private void RefreshUI()
        {
            if( mTransferItem == null )
            {
                return;
            }

            // The control's Name follows the item Key, so a parent can find the row by key in its
            // Controls collection.
            Name = mTransferItem.Key;
            Checked = mTransferItem.Checked;
            mContentNameLabel.Text = mTransferItem.ContentName;
            mSizeLabel.Text = LocaleUtils.GenerateSizeString( mTransferItem.FileSize, mTransferItem.XferState );
            mXferProgress.Visible = mTransferItem.DisplayProgressBar;
            mStatusThumbnail.Image = mTransferItem.StatusThumbnail;

            // A sub-type string is used only for CAS parts and objects with a non-zero SubType;
            // for example, kObject with SubType 0 shows the plain type string, and every other
            // type ignores SubType.
            if( ( mTransferItem.Type == ContentType.kCASPart )
                || ( mTransferItem.Type == ContentType.kObject ) )
            {
                if( mTransferItem.SubType != 0 )
                {
                    mTypeLabel.Text = LocaleUtils.GetContentSubTypeString( mTransferItem.Type, mTransferItem.SubType );
                }
                else
                {
                    mTypeLabel.Text = LocaleUtils.GetContentTypeString( mTransferItem.Type );
                }
            }
            else
            {
                mTypeLabel.Text = LocaleUtils.GetContentTypeString( mTransferItem.Type );
            }

            SetStatus( mTransferItem.CurStatus, mTransferItem.Selected );

            ItemStateChange_Invoke( mTransferItem );
        }

        /// <summary>
        /// Paints the row and each child that sits on the row background, so the row reads as one
        /// colour; dividers, shadow and progress bar keep their own colours.
        /// </summary>
        private void SetBackColor( Color newBackColor )
        {
            BackColor = newBackColor;
            mCheckBox.BackColor = newBackColor;
            mThumbnail.BackColor = newBackColor;
            mStatusThumbnail.BackColor = newBackColor;
            mContentNameLabel.BackColor = newBackColor;
            mTypeLabel.BackColor = newBackColor;
            mSizeLabel.BackColor = newBackColor;
        }

        private void SetForeColor( Color newForeColor )
        {
            mContentNameLabel.ForeColor = newForeColor;
            mTypeLabel.ForeColor = newForeColor;
            mSizeLabel.ForeColor = newForeColor;
        }

        /// <summary>
        /// Selection picks the base back colour and shadow, and the status then overrides them. For
        /// example, kSuccess gives the success back colour when unselected but the selected colour
        /// when selected, with success text either way. kFailure gives the default back colour when
        /// unselected, and the failure back colour with the error shadow when selected. Any other
        /// status keeps the default text colour.
        /// </summary>
        private void SetStatus( ContentItemBase.Status curStatus, bool bSelected )
        {
            Color newBackColor = bSelected ? kSelectedBackColor : kDefaultBackColor;
            Color newForeColor = kDefaultTextColor;
            Image newOnImage = Resources.launcher_check_on;
            Image newOffImage = Resources.launcher_check_off;
            Image leftShadowImage = bSelected ? mDownLeftShadow : mDefaultLeftShadow;

            switch( curStatus )
            {
            case ContentItemBase.Status.kSuccess:
            {
                newBackColor = bSelected ? kSelectedBackColor : kSuccessBackColor;
                newForeColor = kSuccessTextColor;

                // Success and failure clip the thumbnail to the table-row region; it is set only
                // while Region is null, so repeated calls reuse the same region.
                if( mThumbnail.Region == null )
                {
                    Utils.SetRegion( mThumbnail, AppManager.RegionId.kRegion_TableRowScreen );
                }
                break;
            }
            case ContentItemBase.Status.kFailure:
            {
                newBackColor = bSelected ? kFailureBackColor : kDefaultBackColor;
                newForeColor = kFailureTextColor;
                leftShadowImage = bSelected ? mDownErrorLeftShadow : mDefaultLeftShadow;

                if( mThumbnail.Region == null )
                {
                    Utils.SetRegion( mThumbnail, AppManager.RegionId.kRegion_TableRowScreen );
                }
                break;
            }
            default:
            {
                // Any other status removes the clipping, so the thumbnail is drawn unclipped
                // again.
                if( mThumbnail.Region != null )
                {
                    mThumbnail.Region = null;
                }
                break;
            }
            }

            mLeftShadow.BackgroundImage = leftShadowImage;
            SetBackColor( newBackColor );
            SetForeColor( newForeColor );
            // The check image follows the check box's current state, so whoever changes Checked
            // must call SetStatus afterwards to keep the image in step.
            mCheckBox.Image = mCheckBox.Checked ? newOnImage : newOffImage;
        }

        /// <summary>
        /// Input counts as enabled only for a bound item whose status is neither kDisabled nor
        /// kSuccess; the check-box helpers receive this flag.
        /// </summary>
        private bool IsUserInputEnabled()
        {
            return ( mTransferItem != null )
                   && ( ( mTransferItem.CurStatus != ContentItemBase.Status.kDisabled )
                        && ( mTransferItem.CurStatus != ContentItemBase.Status.kSuccess ) );
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handlers that compare sender ignore events from any item other than the bound one; the
        /// thumbnail, checked, progress-bar-visibility and status handlers only check for null.
        /// </summary>
        private void mItem_OnEPDependenciesCheckUpdate( object sender, EventArgs e )
        {
            if( ( mTransferItem != null ) && mTransferItem.Equals( sender ) )
            {
                // The string names the private method below; renaming either side must keep the
                // two equal.
                Utils.Forms.InvokeMethod( this, "ItemDataEPDependenciesCheckUpdate_Invoke" );
            }
        }

        private void mItem_OnEPExportModeCheckUpdate( object sender, EventArgs e )
        {
            if( ( mTransferItem != null ) && mTransferItem.Equals( sender ) )
            {
                Utils.Forms.InvokeMethod( this, "ItemDataEPExportModeCheckUpdate_Invoke" );
            }
        }

        private void mItem_OnDataChanged( object sender )
        {
            if( ( mTransferItem != null ) && mTransferItem.Equals( sender ) )
            {
                Utils.Forms.InvokeMethod( this, "ItemDataChange_Invoke" );
            }
        }

        /// <summary>
        /// A selection change only recolours the row; no other field is re-read.
        /// </summary>
        private void mItem_OnSelectedChange( object sender )
        {
            if( ( mTransferItem != null ) && mTransferItem.Equals( sender ) )
            {
                SetStatus( mTransferItem.CurStatus, mTransferItem.Selected );
            }
        }

        private void mItem_OnThumbnailAssign( object sender )
        {
            if( mTransferItem != null )
            {
                // Layout is suspended around the image swap so the row lays out once after the
                // change.
                SuspendLayout();
                mThumbnail.Image = mTransferItem.Thumbnail;
                ResumeLayout();
            }
        }

        private void mItem_OnStatusThumbnailAssign( object sender )
        {
            if( mTransferItem != null )
            {
                SuspendLayout();
                mStatusThumbnail.Image = mTransferItem.StatusThumbnail;
                ResumeLayout();
            }
        }

        /// <summary>
        /// Checked is set before SetStatus so that the check image chosen there matches the new
        /// state.
        /// </summary>
        private void mItem_OnCheckedChange( object sender )
        {
            if( mTransferItem != null )
            {
                SuspendLayout();
                Checked = mTransferItem.Checked;
                SetStatus( mTransferItem.CurStatus, mTransferItem.Selected );
                ResumeLayout();
            }
        }

        private void mItem_OnDisplayProgressBar( object sender )
        {
            if( mTransferItem != null )
            {
                mXferProgress.Visible = mTransferItem.DisplayProgressBar;
            }
        }

        /// <summary>
        /// Only progress from the bound item is forwarded to ItemProgressUpdate_Invoke.
        /// </summary>
        private void mItem_OnXferProgressUpdate( object sender )
        {
            if( sender.Equals( mTransferItem ) )
            {
                Utils.Forms.InvokeMethod( this, "ItemProgressUpdate_Invoke" );
            }
        }

        private void mItem_OnStateChange( object sender )
        {
            if( sender.Equals( mTransferItem ) )
            {
                // The sender is passed on as the argument of ItemStateChange_Invoke.
                Utils.Forms.InvokeMethod( this, "ItemStateChange_Invoke", sender );
            }
        }

        /// <summary>
        /// Recomputes the size text from the file size together with the transfer state, as
        /// RefreshUI does.
        /// </summary>
        private void mItem_OnFileSizeUpdated( object sender )
        {
            if( sender.Equals( mTransferItem ) )
            {
                mSizeLabel.Text = LocaleUtils.GenerateSizeString( mTransferItem.FileSize, mTransferItem.XferState );
            }
        }

        private void mItem_OnStatusChange( object sender )
        {
            if( mTransferItem != null )
            {
                SuspendLayout();
                SetStatus( mTransferItem.CurStatus, mTransferItem.Selected );
                ResumeLayout();
            }
        }

        /// <summary>
        /// A failed dependency check is a warning: the item stays kEnabled with the attention icon.
        /// The following RefreshUI runs ItemStateChange_Invoke, which rewrites these fields for the
        /// states it handles; kReadyToInstall derives the same warning again, while kDownloading
        /// replaces it.
        /// </summary>
        private void ItemDataEPDependenciesCheckUpdate_Invoke()
        {
            if( mTransferItem == null )
            {
                return;
            }

            if( mTransferItem.EPDependencyCheckPassed == false )
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kWarn_VerifyEPDependenciesFail;
                mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_attention;
            }

            RefreshUI();
        }

        /// <summary>
        /// A failed export-mode check is an error: kDisabled also turns off check-box input through
        /// IsUserInputEnabled. A missing EP data package with index 1 gets its own text and icon in
        /// place of the general error.
        /// </summary>
        private void ItemDataEPExportModeCheckUpdate_Invoke()
        {
            if( mTransferItem == null )
            {
                return;
            }

            if( mTransferItem.EPExportModeCheckPassed == false )
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kError_VerifyEPModeFail;
                mTransferItem.CurStatus = ContentItemBase.Status.kDisabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_error;

                if( ( mTransferItem.MissingPkgType == PackageType.kEPData )
                    && ( mTransferItem.MissingPkgIndex == 1 ) )
                {
                    mTransferItem.StatusText = Strings.kError_VerifyEPModeFail_EP1;
                    mTransferItem.StatusThumbnail = Resources.launcher_table_status_ep1;
                }
            }

            RefreshUI();
        }

        private void ItemDataChange_Invoke()
        {
            if( mTransferItem == null )
            {
                return;
            }

            RefreshUI();
        }

        /// <summary>
        /// Progress is copied only in active states. Processing media, uploading and downloading
        /// also turn the progress bar on. kReadyToDownload updates the value without touching the
        /// flag, and every other state leaves the bar as it is.
        /// </summary>
        private void ItemProgressUpdate_Invoke()
        {
            if( mTransferItem == null )
            {
                return;
            }

            if( ( mTransferItem.XferState == TransferState.kProcessingMedia )
                || ( mTransferItem.XferState == TransferState.kUploading )
                || ( mTransferItem.XferState == TransferState.kDownloading ) )
            {
                mTransferItem.DisplayProgressBar = true;
                mXferProgress.Value = mTransferItem.XferProgress;
            }
            else if( mTransferItem.XferState == TransferState.kReadyToDownload )
            {
                mXferProgress.Value = mTransferItem.XferProgress;
            }
        }

        /// <summary>
        /// Maps XferState onto the item's display fields; states not listed leave the item
        /// unchanged, and the sender argument is not read.
        /// </summary>
        private void ItemStateChange_Invoke( object sender )
        {
            if( mTransferItem == null )
            {
                return;
            }

            switch( mTransferItem.XferState )
            {
            case TransferState.kUploaded:
            case TransferState.kMediaProcessed:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kTransferState_Uploaded;
                mTransferItem.CurStatus = ContentItemBase.Status.kSuccess;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_uploaded;

                break;
            }
            case TransferState.kInstalled:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kTransferState_Installed;
                mTransferItem.CurStatus = ContentItemBase.Status.kSuccess;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_installed;
                break;
            }
            // Export mode is checked before dependencies, so an item failing both shows the
            // disabling error. An item passing both gets empty status text and no status
            // thumbnail.
            case TransferState.kReadyToInstall:
            {
                mTransferItem.DisplayProgressBar = false;

                if( mTransferItem.EPExportModeCheckPassed == false )
                {
                    mTransferItem.StatusText = Strings.kError_VerifyEPModeFail;
                    mTransferItem.CurStatus = ContentItemBase.Status.kDisabled;
                    mTransferItem.StatusThumbnail = Resources.launcher_table_status_error;

                    if( ( mTransferItem.MissingPkgType == PackageType.kEPData )
                        && ( mTransferItem.MissingPkgIndex == 1 ) )
                    {
                        mTransferItem.StatusText = Strings.kError_VerifyEPModeFail_EP1;
                        mTransferItem.StatusThumbnail = Resources.launcher_table_status_ep1;
                    }
                }
                else if( mTransferItem.EPDependencyCheckPassed == false )
                {
                    mTransferItem.StatusText = Strings.kWarn_VerifyEPDependenciesFail;
                    mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                    mTransferItem.StatusThumbnail = Resources.launcher_table_status_attention;
                }
                else
                {
                    mTransferItem.StatusText = string.Empty;
                    mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                    mTransferItem.StatusThumbnail = null;
                }

                break;
            }
            // Cancelled items keep whatever StatusText they already had; only status, icon and
            // progress flag change.
            case TransferState.kCancelled:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.CurStatus = ContentItemBase.Status.kFailure;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_error;
                break;
            }
            case TransferState.kInstallError:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kError_ContentInstall;
                mTransferItem.CurStatus = ContentItemBase.Status.kFailure;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_error;
                break;
            }
            // As with cancellation, the existing StatusText is left in place.
            case TransferState.kTransferError:
            case TransferState.kMediaProcessingFailed:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.CurStatus = ContentItemBase.Status.kFailure;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_error;
                break;
            }
            // Entering the download queue resets progress to 0 and shows the bar, so
            // ItemProgressUpdate_Invoke starts from an empty bar in this state.
            case TransferState.kReadyToDownload:
            {
                mTransferItem.DisplayProgressBar = true;
                mTransferItem.XferProgress = 0;
                mTransferItem.StatusText = Strings.kTransferState_QueuedForDownload;
                mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_queued_download;
                mTransferItem.Thumbnail = Resources.launcher_table_status_converted;
                break;
            }
            case TransferState.kQueuedForDownload:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kTransferState_QueuedForProcessing;
                mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_queued_download;
                mTransferItem.Thumbnail = Resources.launcher_table_status_converted;
                break;
            }
            // Media and upload queues share the processing text but use the upload-queue icon.
            case TransferState.kMediaQueued:
            case TransferState.kQueuedForUpload:
            {
                mTransferItem.DisplayProgressBar = false;
                mTransferItem.StatusText = Strings.kTransferState_QueuedForProcessing;
                mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_queued_upload;
                break;
            }
            case TransferState.kDownloading:
            {
                mTransferItem.DisplayProgressBar = true;
                mTransferItem.StatusText = Strings.kTransferState_Downloading;
                mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_downloading;
                mTransferItem.Thumbnail = Resources.launcher_table_status_converted;
                break;
            }
            case TransferState.kUploading:
            case TransferState.kProcessingMedia:
            {
                mTransferItem.DisplayProgressBar = true;
                mTransferItem.StatusText = Strings.kTransferState_Uploading;
                mTransferItem.CurStatus = ContentItemBase.Status.kEnabled;
                mTransferItem.StatusThumbnail = Resources.launcher_table_status_uploading;
                break;
            }
            }
        }

        /// <summary>
        /// Each repaint re-syncs the check box and thumbnail from the item, or clears both when
        /// unbound. A Checked value that differs here raises CheckedChanged and so reaches
        /// InvokeOnItemCheckedEvent from a paint.
        /// </summary>
        private void BaseTransferControl_Paint( object sender, PaintEventArgs e )
        {
            if( mTransferItem != null )
            {
                Checked = mTransferItem.Checked;
                mThumbnail.Image = mTransferItem.Thumbnail;
            }
            else
            {
                Checked = false;
                mThumbnail.Image = null;
            }
        }
        #endregion

        #region UI Event Handlers
        /// <summary>
        /// The check box does not use the shared row handlers, so it runs its helper and then
        /// forwards to the row's hover handler itself.
        /// </summary>
        private void mCheckBox_MouseEnter( object sender, EventArgs e )
        {
            Utils.HandleCheckBoxMouseEnter( sender, e, IsUserInputEnabled() );
            BaseTransferControl_MouseEnter( sender, e );
        }

        private void mCheckBox_MouseLeave( object sender, EventArgs e )
        {
            Utils.HandleCheckBoxMouseLeave( sender, e, IsUserInputEnabled() );
            BaseTransferControl_MouseLeave( sender, e );
        }

        /// <summary>
        /// CheckedChanged also fires for programmatic changes from RefreshUI, Paint and
        /// mItem_OnCheckedChange, so InvokeOnItemCheckedEvent fires for those as well; an unbound
        /// row raises nothing.
        /// </summary>
        private void mCheckBox_CheckedChanged( object sender, EventArgs e )
        {
            if( mTransferItem != null )
            {
                Utils.HandleCheckBoxCheckChanged( sender, e, IsUserInputEnabled() );
                InvokeOnItemCheckedEvent( mTransferItem, Checked );
            }
        }

        /// <summary>
        /// The tooltip is created only when the status text is non-empty and none exists yet. Its
        /// text is fixed when it is created, and disposing it on leave lets the next hover pick up
        /// the current text.
        /// </summary>
        private void mStatusThumbnail_MouseEnter( object sender, EventArgs e )
        {
            if( mTransferItem != null )
            {
                var statusMessage = mTransferItem.StatusText;
                if( !string.IsNullOrEmpty( statusMessage ) && ( mStatusToolTip == null ) )
                {
                    mStatusToolTip = new ToolTip();
                    mStatusToolTip.SetToolTip( mStatusThumbnail, statusMessage );
                }
            }

            BaseTransferControl_MouseEnter( sender, e );
        }

        private void mStatusThumbnail_MouseLeave( object sender, EventArgs e )
        {
            if( mStatusToolTip != null )
            {
                mStatusToolTip.Dispose();
                mStatusToolTip = null;
            }

            BaseTransferControl_MouseLeave( sender, e );
        }

        /// <summary>
        /// Each flag is true only when that modifier is the sole one held; with Shift and Control
        /// both down, ModifierKeys equals neither, so both flags are false. The item is passed even
        /// when it is null.
        /// </summary>
        private void BaseTransferControl_MouseClick( object sender, MouseEventArgs e )
        {
            if( e.Button == MouseButtons.Left )
            {
                InvokeOnItemClickedEvent( mTransferItem, ModifierKeys == Keys.Shift, ModifierKeys == Keys.Control );
            }
        }

        /// <summary>
        /// The hover highlight applies only to rows that are neither selected nor checked. A failed
        /// row keeps the failure colour and error shadow; any other row gets the highlight colour.
        /// </summary>
        private void BaseTransferControl_MouseEnter( object sender, EventArgs e )
        {
            if( ( mTransferItem != null )
                && ( mTransferItem.Selected == false )
                && ( mTransferItem.Checked == false ) )
            {
                if( mTransferItem.CurStatus == ContentItemBase.Status.kFailure )
                {
                    SetBackColor( kFailureBackColor );
                    mLeftShadow.BackgroundImage = mDownErrorLeftShadow;
                }
                else
                {
                    SetBackColor( kHighlightedBackColor );
                    mLeftShadow.BackgroundImage = mDefaultLeftShadow;
                }
            }
        }

        /// <summary>
        /// Uses the same guard as MouseEnter, so selected or checked rows are never restyled by
        /// hovering.
        /// </summary>
        private void BaseTransferControl_MouseLeave( object sender, EventArgs e )
        {
            if( ( mTransferItem != null )
                && ( mTransferItem.Selected == false )
                && ( mTransferItem.Checked == false ) )
            {
                // Leaving restores the status colours that were shown before hovering.
                SetStatus( mTransferItem.CurStatus, mTransferItem.Selected );
            }
        }
        #endregion

        #region Cleanup
        /// <summary>
        /// Disposes the designer container when disposing and then defers to the base class.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Each child forwards MouseEnter, MouseLeave and MouseClick to the row handlers, except
        /// that the check box has no click handler and the status thumbnail uses its own enter and
        /// leave. Controls added first sit in front, so mStatusThumbnail is frontmost and
        /// mLeftShadow is at the back.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager( typeof( BaseTransferControl ) );
            mContentNameLabel = new TSLLabelControl();
            mSizeLabel = new TSLLabelControl();
            mTypeLabel = new TSLLabelControl();
            mXferProgress = new CustomProgressBar();
            mThumbnail = new PictureBox();
            pictureBox2 = new PictureBox();
            pictureBox1 = new PictureBox();
            mHorizontalDivider = new PictureBox();
            mVerticalDivider1 = new PictureBox();
            mCheckBox = new CheckBox();
            pictureBox3 = new PictureBox();
            mLeftShadow = new PictureBox();
            mStatusThumbnail = new PictureBox();
            ( (ISupportInitialize)( mThumbnail ) ).BeginInit();
            ( (ISupportInitialize)( pictureBox2 ) ).BeginInit();
            ( (ISupportInitialize)( pictureBox1 ) ).BeginInit();
            ( (ISupportInitialize)( mHorizontalDivider ) ).BeginInit();
            ( (ISupportInitialize)( mVerticalDivider1 ) ).BeginInit();
            ( (ISupportInitialize)( pictureBox3 ) ).BeginInit();
            ( (ISupportInitialize)( mLeftShadow ) ).BeginInit();
            ( (ISupportInitialize)( mStatusThumbnail ) ).BeginInit();
            SuspendLayout();
            //
            // mContentNameLabel
            //
            mContentNameLabel.AutoEllipsis = true;
            mContentNameLabel.BackColor = Color.FromArgb( 210, 235, 247 );
            resources.ApplyResources( mContentNameLabel, "mContentNameLabel" );
            mContentNameLabel.ForeColor = Color.Black;
            mContentNameLabel.Name = "mContentNameLabel";
            mContentNameLabel.UseMnemonic = false;
            mContentNameLabel.MouseLeave += BaseTransferControl_MouseLeave;
            mContentNameLabel.MouseClick += BaseTransferControl_MouseClick;
            mContentNameLabel.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mSizeLabel
            //
            resources.ApplyResources( mSizeLabel, "mSizeLabel" );
            mSizeLabel.AutoEllipsis = true;
            mSizeLabel.BackColor = Color.FromArgb( 210, 235, 247 );
            mSizeLabel.ForeColor = Color.Black;
            mSizeLabel.Name = "mSizeLabel";
            mSizeLabel.UseMnemonic = false;
            mSizeLabel.MouseLeave += BaseTransferControl_MouseLeave;
            mSizeLabel.MouseClick += BaseTransferControl_MouseClick;
            mSizeLabel.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mTypeLabel
            //
            resources.ApplyResources( mTypeLabel, "mTypeLabel" );
            mTypeLabel.AutoEllipsis = true;
            mTypeLabel.BackColor = Color.FromArgb( 210, 235, 247 );
            mTypeLabel.ForeColor = Color.Black;
            mTypeLabel.Name = "mTypeLabel";
            mTypeLabel.UseMnemonic = false;
            mTypeLabel.MouseLeave += BaseTransferControl_MouseLeave;
            mTypeLabel.MouseClick += BaseTransferControl_MouseClick;
            mTypeLabel.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mXferProgress
            //
            mXferProgress.BackColor = SystemColors.Window;
            mXferProgress.BorderColor = Color.Black;
            mXferProgress.BorderRoundness = 2;
            mXferProgress.ForeColor = Color.Green;
            resources.ApplyResources( mXferProgress, "mXferProgress" );
            mXferProgress.Maximum = 100;
            mXferProgress.Minimum = 0;
            mXferProgress.Name = "mXferProgress";
            mXferProgress.Value = 0;
            mXferProgress.MouseLeave += BaseTransferControl_MouseLeave;
            mXferProgress.MouseClick += BaseTransferControl_MouseClick;
            mXferProgress.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mThumbnail
            //
            mThumbnail.BackColor = Color.FromArgb( 210, 235, 247 );
            mThumbnail.ErrorImage = Resources.placeholder_thumbnail;
            resources.ApplyResources( mThumbnail, "mThumbnail" );
            mThumbnail.InitialImage = Resources.placeholder_thumbnail;
            mThumbnail.Name = "mThumbnail";
            mThumbnail.TabStop = false;
            mThumbnail.MouseLeave += BaseTransferControl_MouseLeave;
            mThumbnail.MouseClick += BaseTransferControl_MouseClick;
            mThumbnail.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // pictureBox2
            //
            pictureBox2.BackColor = Color.FromArgb( 179, 200, 210 );
            resources.ApplyResources( pictureBox2, "pictureBox2" );
            pictureBox2.Name = "pictureBox2";
            pictureBox2.TabStop = false;
            pictureBox2.MouseLeave += BaseTransferControl_MouseLeave;
            pictureBox2.MouseClick += BaseTransferControl_MouseClick;
            pictureBox2.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // pictureBox1
            //
            pictureBox1.BackColor = Color.FromArgb( 179, 200, 210 );
            resources.ApplyResources( pictureBox1, "pictureBox1" );
            pictureBox1.Name = "pictureBox1";
            pictureBox1.TabStop = false;
            pictureBox1.MouseLeave += BaseTransferControl_MouseLeave;
            pictureBox1.MouseClick += BaseTransferControl_MouseClick;
            pictureBox1.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mHorizontalDivider
            //
            mHorizontalDivider.BackColor = Color.FromArgb( 179, 200, 210 );
            resources.ApplyResources( mHorizontalDivider, "mHorizontalDivider" );
            mHorizontalDivider.InitialImage = null;
            mHorizontalDivider.Name = "mHorizontalDivider";
            mHorizontalDivider.TabStop = false;
            mHorizontalDivider.MouseLeave += BaseTransferControl_MouseLeave;
            mHorizontalDivider.MouseClick += BaseTransferControl_MouseClick;
            mHorizontalDivider.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mVerticalDivider1
            //
            mVerticalDivider1.BackColor = Color.FromArgb( 179, 200, 210 );
            resources.ApplyResources( mVerticalDivider1, "mVerticalDivider1" );
            mVerticalDivider1.Name = "mVerticalDivider1";
            mVerticalDivider1.TabStop = false;
            mVerticalDivider1.MouseLeave += BaseTransferControl_MouseLeave;
            mVerticalDivider1.MouseClick += BaseTransferControl_MouseClick;
            mVerticalDivider1.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mCheckBox
            //
            resources.ApplyResources( mCheckBox, "mCheckBox" );
            mCheckBox.BackColor = Color.FromArgb( 210, 235, 247 );
            mCheckBox.BackgroundImage = Resources.launcher_check_off;
            mCheckBox.FlatAppearance.BorderSize = 0;
            mCheckBox.Name = "mCheckBox";
            mCheckBox.TabStop = false;
            mCheckBox.UseVisualStyleBackColor = false;
            mCheckBox.MouseLeave += mCheckBox_MouseLeave;
            mCheckBox.MouseEnter += mCheckBox_MouseEnter;
            mCheckBox.CheckedChanged += mCheckBox_CheckedChanged;
            //
            // pictureBox3
            //
            pictureBox3.BackColor = Color.FromArgb( 179, 200, 210 );
            resources.ApplyResources( pictureBox3, "pictureBox3" );
            pictureBox3.Name = "pictureBox3";
            pictureBox3.TabStop = false;
            pictureBox3.MouseLeave += BaseTransferControl_MouseLeave;
            pictureBox3.MouseClick += BaseTransferControl_MouseClick;
            pictureBox3.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mLeftShadow
            //
            mLeftShadow.BackColor = Color.Transparent;
            mLeftShadow.BackgroundImage = Resources.launcher_table_row_leftshadow1;
            resources.ApplyResources( mLeftShadow, "mLeftShadow" );
            mLeftShadow.Name = "mLeftShadow";
            mLeftShadow.TabStop = false;
            mLeftShadow.MouseLeave += BaseTransferControl_MouseLeave;
            mLeftShadow.MouseClick += BaseTransferControl_MouseClick;
            mLeftShadow.MouseEnter += BaseTransferControl_MouseEnter;
            //
            // mStatusThumbnail
            //
            mStatusThumbnail.BackColor = Color.FromArgb( 210, 235, 247 );
            mStatusThumbnail.ErrorImage = Resources.placeholder_thumbnail;
            resources.ApplyResources( mStatusThumbnail, "mStatusThumbnail" );
            mStatusThumbnail.InitialImage = Resources.placeholder_thumbnail;
            mStatusThumbnail.Name = "mStatusThumbnail";
            mStatusThumbnail.TabStop = false;
            mStatusThumbnail.MouseLeave += mStatusThumbnail_MouseLeave;
            mStatusThumbnail.MouseClick += BaseTransferControl_MouseClick;
            mStatusThumbnail.MouseEnter += mStatusThumbnail_MouseEnter;
            //
            // BaseTransferControl
            //
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb( 210, 235, 247 );
            Controls.Add( mStatusThumbnail );
            Controls.Add( mHorizontalDivider );
            Controls.Add( pictureBox3 );
            Controls.Add( mTypeLabel );
            Controls.Add( mSizeLabel );
            Controls.Add( mXferProgress );
            Controls.Add( mContentNameLabel );
            Controls.Add( mThumbnail );
            Controls.Add( pictureBox2 );
            Controls.Add( pictureBox1 );
            Controls.Add( mVerticalDivider1 );
            Controls.Add( mCheckBox );
            Controls.Add( mLeftShadow );
            resources.ApplyResources( this, "$this" );
            Name = "BaseTransferControl";
            MouseLeave += BaseTransferControl_MouseLeave;
            Paint += BaseTransferControl_Paint;
            MouseClick += BaseTransferControl_MouseClick;
            MouseEnter += BaseTransferControl_MouseEnter;
            ( (ISupportInitialize)( mThumbnail ) ).EndInit();
            ( (ISupportInitialize)( pictureBox2 ) ).EndInit();
            ( (ISupportInitialize)( pictureBox1 ) ).EndInit();
            ( (ISupportInitialize)( mHorizontalDivider ) ).EndInit();
            ( (ISupportInitialize)( mVerticalDivider1 ) ).EndInit();
            ( (ISupportInitialize)( pictureBox3 ) ).EndInit();
            ( (ISupportInitialize)( mLeftShadow ) ).EndInit();
            ( (ISupportInitialize)( mStatusThumbnail ) ).EndInit();
            ResumeLayout( false );
        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Null until the first non-null assignment to TransferItem, which is why every handler
        /// checks it.
        /// </summary>
        private TransferItemBase mTransferItem = null;
        /// <summary>
        /// Exists only while the pointer is over the status thumbnail and the status text was
        /// non-empty on entry.
        /// </summary>
        private ToolTip mStatusToolTip = null;

        private IContainer components = null;
        private CheckBox mCheckBox;
        private PictureBox mVerticalDivider1;
        private PictureBox mHorizontalDivider;
        private PictureBox pictureBox1;
        private PictureBox pictureBox2;
        private PictureBox mThumbnail;
        private CustomProgressBar mXferProgress;
        private TSLLabelControl mContentNameLabel;
        private TSLLabelControl mSizeLabel;
        private TSLLabelControl mTypeLabel;
        private PictureBox pictureBox3;
        private PictureBox mLeftShadow;
        private PictureBox mStatusThumbnail;
        #endregion
    }
}
