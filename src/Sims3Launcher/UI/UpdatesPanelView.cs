/*
 * A WinForms user control that lists available game updates from the PatchManager singleton, shows
 * the selected update's description in an embedded browser, and starts installing the checked
 * ones. On the first Load while the app is running, Init syncs the controls, shows the "up to
 * date" placeholder, and then either connects to the update service and requests a refresh, or
 * renders the list PatchManager already holds. Refreshed lists arrive through the PatchListChanged
 * event, which is marshalled to the UI thread before UpdatePatchControl rebuilds one row control
 * per update. The mbPatchAvailable flag and the rows' Checked states decide whether Update Now is
 * enabled; a successful install request disconnects and exits the app.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Sims3Launcher.Localization;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher.UI
{
    public partial class UpdatesPanelView : UserControl
    {
        #region Members ( Instance Members)

        private DrmController mDrmCon = DrmController.Instance;
        /// <summary>
        /// Set lazily by the PatchMan property, which also subscribes this view to
        /// PatchListChanged; go through PatchMan rather than this field so the handler gets
        /// attached.
        /// </summary>
        private PatchManager mPatchMan;
        /// <summary>
        /// Set lazily by the Settings property on first use.
        /// </summary>
        private AppSettings mSettings;

        /// <summary>
        /// A single placeholder label that ShowDefaultLabel restyles and re-adds each time the
        /// panel is reset, instead of creating a new one.
        /// </summary>
        private TSLLabelControl mDefaultPatchInfo = new TSLLabelControl();
        /// <summary>
        /// Ensures Init runs only once; Init sets it even when connecting or fetching failed.
        /// </summary>
        private bool mbInitialized;
        /// <summary>
        /// True only while the panel holds rows built from a non-empty list; IsAnyPatchItemChecked
        /// and mBtnUpdateNow_Click both return early when it is false.
        /// </summary>
        private bool mbPatchAvailable;

        #endregion

        #region Public Methods

        public UpdatesPanelView()
        {
            InitializeComponent();

            this.DoubleBuffered = AppManager.UseDoubleBuffering;

            // Shows the static local page before any update data is available, so the browser is
            // never blank.
            ShowDefaultPage();
            Utils.SetMaskForCheckBox( mAutoUpdatesCheckBox );
        }

        /// <summary>
        /// Subscribed through PatchMan; the event may be raised off the UI thread, so the work is
        /// forwarded to the callback by name.
        /// </summary>
        public void PatchListChanged( object sender, PatchListChangeEventArgs args )
        {
            // execute on main thread
            Utils.Forms.InvokeMethod( this, "PatchListChanges_AsyncCallback", args );
        }

        public void PatchListChanges_AsyncCallback( PatchListChangeEventArgs args )
        {
            // A nonzero ErrorCode is explained in the same order as in Init and Refresh: installer
            // missing, then no internet, otherwise a generic connection error.
            if ( 0 != args.ErrorCode )
            {
                if ( !PatchManager.IsVELVARENInstalled() )
                {
                    ShowVELVARENNotInstalledMssg();
                }
                else
                {
                    if ( !Utility.IsConnectedToInternet() )
                    {
                        Utils.DisplayError( Strings.kError_VELVAREN_NoInternet );
                    }
                    else
                    {
                        Utils.DisplayError( Strings.kError_UnableToConnectToVELVAREN );
                    }
                }
            }
            else
            {
                // Reads the field directly; it is already set, because this event is only
                // subscribed inside PatchMan.
                UpdatePatchControl( this.mPatchMan.PatchList );
            }
        }

        #endregion

        #region Private Methods (General)
        private void ShowDefaultPage()
        {
            try
            {
                // Builds "<startup dir>\StaticPages\<language code>\AvailableUpdates.html", with
                // the folder chosen from the current UI culture's IETF tag.
                string path = Application.StartupPath + Path.DirectorySeparatorChar + "StaticPages" + 
                                Path.DirectorySeparatorChar + SharedDotNet.LanguageCodes.ToHALCode(
                                System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag) + 
                                Path.DirectorySeparatorChar + "AvailableUpdates.html";
                // An ArgumentException (including ArgumentNullException) from building the path or
                // Uri is swallowed and the browser keeps its current page; other exceptions
                // propagate to the caller.
                this.mPatchDescBrowser.Url = new Uri( path );
            }
            catch ( System.ArgumentException )
            {
            }
        }

        private void ShowPatchInfo( SoftwareUpdateData patchData )
        {
            // A null or empty description leaves the browser unchanged, so it keeps showing the
            // previously selected update.
            if ( !string.IsNullOrEmpty( patchData.description ) )
            {
                // A description matching IsValidUrl's http/https pattern is navigated to. Any
                // other text is HTML-encoded and wrapped in a minimal page, so "Fix <x>" is
                // displayed literally as "Fix &lt;x&gt;".
                if ( Utility.IsValidUrl( patchData.description ) )
                {
                    this.mPatchDescBrowser.Url = new Uri( patchData.description );                    
                }
                else
                {
                    string htmlCtx = "<html><body><font color='#004B70'>" + System.Net.WebUtility.HtmlEncode( patchData.description ) + "</font></body></html>";
                    this.mPatchDescBrowser.DocumentText = htmlCtx;
                }
            }
        }

        private static bool IsPatchAvailable( List<SoftwareUpdateData> patchList )
        {
            // Null and empty lists both count as "no patch".
            return ( null != patchList && ( patchList.Count >= 1 ) );
        }

        private bool IsAnyPatchItemChecked()
        {
            if ( !this.mbPatchAvailable ) { return false; }

            // Only BaseUpdateControl children count, so the placeholder label is skipped.
            foreach ( Control ctrlItem in this.mPatchLayoutPanel.Controls )
            {
                BaseUpdateControl updateItem = ctrlItem as BaseUpdateControl;
                if ( null != updateItem )
                {
                    if ( updateItem.Checked )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private void ShowDefaultLabel()
        {
            // Layout is suspended so the clear, restyle and add cause one re-layout. Clear removes
            // the controls without disposing them, which lets mDefaultPatchInfo be reused.
            this.mPatchLayoutPanel.SuspendLayout();

            this.mPatchLayoutPanel.Controls.Clear();
            this.mDefaultPatchInfo.Size = new System.Drawing.Size( 575, 32 );
            this.mDefaultPatchInfo.BackColor = System.Drawing.Color.Transparent;
            this.mDefaultPatchInfo.ForeColor = System.Drawing.Color.FromArgb( 79, 25, 0 );
            this.mDefaultPatchInfo.Image = global::Sims3Launcher.Properties.Resources.launcher_content_bk_updateversion;
            this.mDefaultPatchInfo.UseMnemonic = false;
            this.mDefaultPatchInfo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.mDefaultPatchInfo.Text = Strings.kUpdatesLabel_GameUpToDate;
            this.mPatchLayoutPanel.Controls.Add( this.mDefaultPatchInfo );

            this.mPatchLayoutPanel.ResumeLayout();
        }

        private void UpdatePatchControl( List<SoftwareUpdateData> patchList )
        {
            // Cached here because the checked-row scan and the install handler depend on it after
            // the list is replaced.
            this.mbPatchAvailable = IsPatchAvailable( patchList );
            if ( this.mbPatchAvailable )
            {
                // The old rows are copied into a list before disposal, because disposing a child
                // control removes it from Controls and would change the collection being
                // enumerated. Clear then removes what is left, such as the placeholder label.
                this.mPatchLayoutPanel.SuspendLayout();

                // The update controls of the last list are disposed as they are replaced.
                foreach ( BaseUpdateControl oldCtrl in new List<BaseUpdateControl>( this.mPatchLayoutPanel.Controls.OfType<BaseUpdateControl>() ) )
                {
                    oldCtrl.Dispose();
                }
                this.mPatchLayoutPanel.Controls.Clear();

                // add update controls:
                foreach ( SoftwareUpdateData patchData in patchList )
                {
                    // Each row keeps its SoftwareUpdateData in Tag; the click and install handlers
                    // cast Tag back to that type.
                    BaseUpdateControl patchCtrl = new BaseUpdateControl( patchData.displayName );
                    patchCtrl.Tag = patchData;

                    // The click shows this row's description. The checked-change event keeps
                    // Update Now's enabled state in step with the rows.
                    patchCtrl.MouseClick += new MouseEventHandler( OnUpdateCtrlMouseClick );
                    patchCtrl.OnCheckedChanged += new BaseUpdateControl.CheckedChangedHandler( OnUpdateCtrlCheckedChanged );

                    this.mPatchLayoutPanel.Controls.Add( patchCtrl );
                }

                // After the rebuild the first update's description is shown, and Update Now stays
                // disabled until a checked change enables it again.
                this.mPatchLayoutPanel.ResumeLayout();

                // show patch info
                ShowPatchInfo( patchList[0] );

                // disable update now button
                this.mBtnUpdateNow.Enabled = false;
            }
            else
            {
                // With a null or empty list the panel falls back to the placeholder label and the
                // static page.
                ShowDefaultLabel();
                ShowDefaultPage();
            }
        }

        /// <summary>
        /// Initializes the updates panel.
        /// </summary>
        private void Init()
        {
            // Update the UI controls:
            this.UpdateUIControls();

            // We have some static controls in here
            ShowDefaultLabel();


            // A failed connection is reported the same way as a failed refresh. A successful new
            // connection only requests a refresh, and the rows appear later through
            // PatchListChanged.
            bool bConnected = PatchMan.IsConnected();
            if ( !bConnected )
            {
                // VELVAREN not connected, try to connect
                bConnected = PatchMan.Connect();
                if ( !bConnected )
                {
                    // Check whether the Software Update Manager is installed
                    if ( !PatchManager.IsVELVARENInstalled() )
                    {
                        ShowVELVARENNotInstalledMssg();
                    }
                    else
                    {
                        /* Show message that cannot connect to VELVAREN or no internet connectivity */
                        if ( !Utility.IsConnectedToInternet() )
                        {
                            Utils.DisplayError( Strings.kError_VELVAREN_NoInternet );
                        }
                        else
                        {
                            Utils.DisplayError( Strings.kError_UnableToConnectToVELVAREN );
                        }
                    }
                }
                else
                {
                    PatchMan.RefreshAvailableUpdates();
                }
            }
            else
            {
                // Get any available updates
                List<SoftwareUpdateData> patchList = PatchMan.PatchList;
                // If already connected, the list PatchManager holds is rendered right away. An
                // empty or null list keeps the placeholder shown above.
                if ( patchList != null && patchList.Count > 0 )
                {
                    UpdatePatchControl( patchList );
                }
            }

            // Regardless of whether above process succeeded or not, the panel initialization is complete
            this.mbInitialized = true;

            // Applied last so the rows created above also get the ambient font.
            AppManager.Instance.SetAmbientFont( this ); // set ambient font for this control
        }

        /// <summary>
        /// Set the drm button with given text
        /// </summary>
        /// <param name="buttonText">The text to be set on the button</param>
        /// <param name="labelText">Not used</param>
        private void SetDRMButtonAndLabel( string buttonText, string labelText )
        {
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip( this.mBtnConvert, buttonText );
            // The button text and its tooltip both use buttonText, and the button is enabled each
            // time.
            this.mBtnConvert.Text = buttonText;
            this.mBtnConvert.Enabled = true;
        }

        /// <summary>
        /// Handles properties of Singleton type
        /// </summary>
        private PatchManager PatchMan
        {
            get
            {
                // The first access subscribes PatchListChanged. Because the field then stays set,
                // the subscription happens only once per view.
                if ( this.mPatchMan == null )
                {
                    this.mPatchMan = PatchManager.Instance;
                    this.mPatchMan.OnPatchListChanged +=
                        new PatchManager.PatchListChangeHandler( this.PatchListChanged );
                }
                return this.mPatchMan;
            }
        }

        /// <summary>
        /// Settings class to refer for the application
        /// </summary>
        private AppSettings Settings
        {
            get
            {
                // Cached after the first access to AppSettings.Instance.
                if ( this.mSettings == null )
                {
                    this.mSettings = AppSettings.Instance;
                }
                return this.mSettings;
            }
        }

        /// <summary>
        /// Updates the IU Controls State
        /// </summary>
        private void UpdateUIControls()
        {
            // The checkbox mirrors UpdateMode == kPrompt. Setting Checked raises CheckedChanged,
            // which writes the matching mode back. If reading settings throws, the checkbox keeps
            // its previous state.
            try
            {
                // Update the mode:
                this.mAutoUpdatesCheckBox.Checked = ( Settings.UpdateMode == SoftwareUpdateMode.kPrompt );
            }
            catch ( Exception )
            {
                // don't fail, just use defaults
            }

            // Update the update button status
            this.mBtnUpdateNow.Enabled = this.IsAnyPatchItemChecked();
        }

        /// <summary>
        /// Performs manual refresh
        /// </summary>
        public void Refresh()
        {
            // Try to connect 
            bool bConnected = PatchMan.IsConnected();
            // This method hides Control.Refresh instead of overriding it, so only calls through an
            // UpdatesPanelView reference reach it.
            if ( !bConnected )
            {
                bConnected = PatchMan.Connect();
                if ( !bConnected )
                {
                    // Check whether the Software Update Manager is installed
                    if ( !PatchManager.IsVELVARENInstalled() )
                    {
                        ShowVELVARENNotInstalledMssg();
                    }
                    else
                    {
                        // Show message that cannot connect to VELVAREN or no internet connectivity
                        if ( !Utility.IsConnectedToInternet() )
                        {
                            Utils.DisplayError( Strings.kError_VELVAREN_NoInternet );
                        }
                        else
                        {
                            Utils.DisplayError( Strings.kError_UnableToConnectToVELVAREN );
                        }
                    }
                    // After a connection failure no refresh is requested; the error has already
                    // been shown.
                    return;
                }
            }

            // The refresh result is not returned here; it arrives through PatchListChanged and
            // then UpdatePatchControl.
            PatchMan.RefreshAvailableUpdates();
        }

        #endregion

        #region Private Methods (Event handlers)

        private void mBtnRefreshUpdates_Click( object sender, EventArgs e )
        {
            Refresh();
        }

        private void UpdatesPanelView_Load( object sender, EventArgs e )
        {
            // Init runs only while AppManager reports the app running and only once. Any exception
            // is swallowed, so the control still loads.
            try
            {
                // Initialize on first load
                if ( AppManager.Instance.IsRunning && !mbInitialized )
                {
                    Init();
                }
            }
            catch ( Exception )
            {
                // Don't want to crash, just move on (shouldn't happen anyway)
            }
        }

        private void mBtnUpdateNow_Click( object sender, EventArgs e )
        {
            // Check whether the download manager is installed or not
            if ( !PatchManager.IsVELVARENInstalled() )
            {
                ShowVELVARENNotInstalledMssg();
                return;
            }

            // With no rows available the click does nothing; the installer check above still runs
            // first.
            if ( this.mbPatchAvailable )
            {
                try
                {
                    List<SoftwareUpdateData> patchesToInstall = new List<SoftwareUpdateData>();

                    // search and collect checked items:
                    foreach ( Control ctrlItem in this.mPatchLayoutPanel.Controls )
                    {
                        BaseUpdateControl updateItem = ctrlItem as BaseUpdateControl;
                        if ( null != updateItem )
                        {
                            // Rows without a Tag are skipped even when checked.
                            if ( updateItem.Checked && null != updateItem.Tag )
                            {
                                SoftwareUpdateData updateData = (SoftwareUpdateData)updateItem.Tag;
                                patchesToInstall.Add( updateData );
                            }
                        }
                    }

                    // If nothing is checked the click is a no-op.
                    if ( patchesToInstall.Count == 0 ) { return; }

                    // call VELVAREN
                    TSLHost.PatchInstallResponse response;
                    // Passes the restart command line along with the chosen patches. A false
                    // return shows an error and leaves the app running.
                    bool bRtn = PatchMan.InstallPatches( patchesToInstall, out response, Utils.RestartCmdLine );
                    if ( !bRtn )
                    {
                        Utils.DisplayError( Strings.kError_PatchInstallStartError );
                        return;
                    }

                    // success - exit the application so patches can be installed:
                    PatchMan.Disconnect();
                    AppManager.Instance.ExitApp();
                }
                catch ( Exception )
                {
                    // Any exception during collection or installation is reported with the same
                    // install-start error.
                    Utils.DisplayError( Strings.kError_PatchInstallStartError );
                }
            }
        }

        /// <summary>
        /// Re-syncs the checkbox and Update Now each time focus enters the panel.
        /// </summary>
        private void UpdatesPanelView_Enter( object sender, EventArgs e )
        {
            // Update the enablness of the update now button
            this.UpdateUIControls();
        }

        private void mHelpButton_Click( object sender, EventArgs e )
        {
            HelpProvider.ShowHelp( HelpProvider.Context.kSoftwareUpdates );
        }

        /// <summary>
        /// Update the Auto update settings based on the check button state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mAutoUpdatesCheckBox_CheckChanged( object sender, EventArgs e )
        {
            CheckBox checkBox = sender as CheckBox;
            if ( null != checkBox )
            {
                // Utils.HandleCheckBoxCheckChanged runs before the setting is saved. Checked maps
                // to kPrompt and unchecked to kDisabled.
                Utils.HandleCheckBoxCheckChanged( sender, e, true );

                try
                {
                    // update setting as well (controls might not be initialized yet)
                    Settings.UpdateMode =
                        ( checkBox.Checked ) ? SoftwareUpdateMode.kPrompt : SoftwareUpdateMode.kDisabled;
                }
                catch ( Exception ex )
                {
                    // Incase of an exception just skip this code (not critical)
                    System.Diagnostics.Debug.WriteLine( ex.ToString() );
                }
            }
        }

        private void mAutoUpdatesCheckBox_MouseEnter( object sender, EventArgs e )
        {
            Utils.HandleCheckBoxMouseEnter( sender, e, true );
        }

        private void mAutoUpdatesCheckBox_MouseLeave( object sender, EventArgs e )
        {
            Utils.HandleCheckBoxMouseLeave( sender, e, true );
        }

        private void OnUpdateCtrlMouseClick( object sender, MouseEventArgs e )
        {
            // Shows the description of the row that was clicked; a row without a Tag does nothing.
            BaseUpdateControl updateItem = sender as BaseUpdateControl;

            if ( null != updateItem )
            {
                if ( null != updateItem.Tag )
                {
                    SoftwareUpdateData updateData = (SoftwareUpdateData)updateItem.Tag;
                    ShowPatchInfo( updateData );
                }
            }
        }

        private void OnUpdateCtrlCheckedChanged( object sender, bool bChecked )
        {
            BaseUpdateControl updateItem = sender as BaseUpdateControl;

            // A row that becomes checked enables the button right away. Unchecking needs a full
            // rescan, because other rows may still be checked.
            if ( null != updateItem && updateItem.Checked )
            {
                mBtnUpdateNow.Enabled = true;
            }
            else
            {
                mBtnUpdateNow.Enabled = IsAnyPatchItemChecked();
            }
        }

        #endregion

        #region Private Methods (Drm)
        private void mBtnConvert_Click( object sender, EventArgs e )
        {
        }
        #endregion

        #region Private Methods (Miscellaneous)
        private void ShowVELVARENNotInstalledMssg()
        {
            // Re-checks installation itself, so the error appears only when the installer is
            // actually missing, whatever the caller checked.
            if ( !PatchManager.IsVELVARENInstalled() )
            {
                Utils.DisplayError( Sims3Launcher.Localization.Strings.kError_InvalidInstallation );
            }
        }
        #endregion
    }
}
