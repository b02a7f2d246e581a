namespace Sims3Launcher.UI
{
    partial class UpdatesPanelView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( UpdatesPanelView ) );
            this.mPatchDescBrowser = new System.Windows.Forms.WebBrowser();
            this.mAutoUpdatesCheckBox = new System.Windows.Forms.CheckBox();
            this.mPatchLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.mAutoUpdatesLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.pictureBox1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mHelpButton = new Sims3Launcher.UI.Controls.TSLHelpButtonControl();
            this.mBtnConvert = new Sims3Launcher.UI.Controls.TSLDRMButtonControl();
            this.mUpdatesLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mBtnRefreshUpdates = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mBtnUpdateNow = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mToolTip = new Sims3Launcher.UI.Controls.CustomToolTip( this.components );
            this.SuspendLayout();
            // 
            // mPatchDescBrowser
            // 
            this.mPatchDescBrowser.AllowWebBrowserDrop = false;
            this.mPatchDescBrowser.IsWebBrowserContextMenuEnabled = false;
            resources.ApplyResources( this.mPatchDescBrowser, "mPatchDescBrowser" );
            this.mPatchDescBrowser.MinimumSize = new System.Drawing.Size( 20, 20 );
            this.mPatchDescBrowser.Name = "mPatchDescBrowser";
            this.mPatchDescBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // mAutoUpdatesCheckBox
            // 
            resources.ApplyResources( this.mAutoUpdatesCheckBox, "mAutoUpdatesCheckBox" );
            this.mAutoUpdatesCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.mAutoUpdatesCheckBox.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_check_off;
            this.mAutoUpdatesCheckBox.FlatAppearance.BorderSize = 0;
            this.mAutoUpdatesCheckBox.Name = "mAutoUpdatesCheckBox";
            this.mAutoUpdatesCheckBox.UseVisualStyleBackColor = false;
            this.mAutoUpdatesCheckBox.CheckedChanged += new System.EventHandler( this.mAutoUpdatesCheckBox_CheckChanged );
            this.mAutoUpdatesCheckBox.MouseEnter += new System.EventHandler( this.mAutoUpdatesCheckBox_MouseEnter );
            this.mAutoUpdatesCheckBox.MouseLeave += new System.EventHandler( this.mAutoUpdatesCheckBox_MouseLeave );
            // 
            // mPatchLayoutPanel
            // 
            resources.ApplyResources( this.mPatchLayoutPanel, "mPatchLayoutPanel" );
            this.mPatchLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this.mPatchLayoutPanel.Name = "mPatchLayoutPanel";
            // 
            // mAutoUpdatesLabel
            // 
            this.mAutoUpdatesLabel.AutoEllipsis = true;
            this.mAutoUpdatesLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.mAutoUpdatesLabel, "mAutoUpdatesLabel" );
            this.mAutoUpdatesLabel.ForeColor = System.Drawing.Color.FromArgb( 79, 25, 0 );
            this.mAutoUpdatesLabel.Name = "mAutoUpdatesLabel";
            this.mToolTip.SetToolTip( this.mAutoUpdatesLabel, resources.GetString( "mAutoUpdatesLabel.ToolTip" ) );
            this.mAutoUpdatesLabel.UseMnemonic = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.AutoEllipsis = true;
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = global::Sims3Launcher.Properties.Resources.launcher_title_icn_updates;
            resources.ApplyResources( this.pictureBox1, "pictureBox1" );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.UseMnemonic = false;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.label1, "label1" );
            this.label1.ForeColor = System.Drawing.Color.FromArgb( 79, 25, 0 );
            this.label1.Name = "label1";
            this.label1.UseMnemonic = false;
            // 
            // mHelpButton
            // 
            this.mHelpButton.AutoEllipsis = true;
            this.mHelpButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.mHelpButton, "mHelpButton" );
            this.mHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mHelpButton.ForeColor = System.Drawing.Color.FromArgb( 0, 75, 112 );
            this.mHelpButton.Image = global::Sims3Launcher.Properties.Resources.launcher_btn_help;
            this.mHelpButton.Name = "mHelpButton";
            this.mToolTip.SetToolTip( this.mHelpButton, resources.GetString( "mHelpButton.ToolTip" ) );
            this.mHelpButton.Click += new System.EventHandler( this.mHelpButton_Click );
            // 
            // mBtnConvert
            // 
            this.mBtnConvert.AutoEllipsis = true;
            this.mBtnConvert.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources( this.mBtnConvert, "mBtnConvert" );
            this.mBtnConvert.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnConvert.ForeColor = System.Drawing.Color.FromArgb( 0, 34, 102 );
            this.mBtnConvert.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_drm;
            this.mBtnConvert.Name = "mBtnConvert";
            this.mBtnConvert.Click += new System.EventHandler( this.mBtnConvert_Click );
            // 
            // mUpdatesLabel
            // 
            this.mUpdatesLabel.AutoEllipsis = true;
            this.mUpdatesLabel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.mUpdatesLabel, "mUpdatesLabel" );
            this.mUpdatesLabel.ForeColor = System.Drawing.Color.FromArgb( 79, 25, 0 );
            this.mUpdatesLabel.Name = "mUpdatesLabel";
            this.mUpdatesLabel.UseMnemonic = false;
            // 
            // mBtnRefreshUpdates
            // 
            this.mBtnRefreshUpdates.AutoEllipsis = true;
            this.mBtnRefreshUpdates.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.mBtnRefreshUpdates, "mBtnRefreshUpdates" );
            this.mBtnRefreshUpdates.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnRefreshUpdates.ForeColor = System.Drawing.Color.FromArgb( 79, 25, 0 );
            this.mBtnRefreshUpdates.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mBtnRefreshUpdates.Name = "mBtnRefreshUpdates";
            this.mToolTip.SetToolTip( this.mBtnRefreshUpdates, resources.GetString( "mBtnRefreshUpdates.ToolTip" ) );
            this.mBtnRefreshUpdates.Click += new System.EventHandler( this.mBtnRefreshUpdates_Click );
            // 
            // mBtnUpdateNow
            // 
            this.mBtnUpdateNow.AutoEllipsis = true;
            this.mBtnUpdateNow.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources( this.mBtnUpdateNow, "mBtnUpdateNow" );
            this.mBtnUpdateNow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnUpdateNow.ForeColor = System.Drawing.Color.FromArgb( 79, 25, 0 );
            this.mBtnUpdateNow.Image = global::Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mBtnUpdateNow.Name = "mBtnUpdateNow";
            this.mToolTip.SetToolTip( this.mBtnUpdateNow, resources.GetString( "mBtnUpdateNow.ToolTip" ) );
            this.mBtnUpdateNow.Click += new System.EventHandler( this.mBtnUpdateNow_Click );
            // 
            // UpdatesPanelView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_content_bk;
            resources.ApplyResources( this, "$this" );
            this.Controls.Add( this.mPatchLayoutPanel );
            this.Controls.Add( this.mAutoUpdatesCheckBox );
            this.Controls.Add( this.mAutoUpdatesLabel );
            this.Controls.Add( this.pictureBox1 );
            this.Controls.Add( this.label1 );
            this.Controls.Add( this.mHelpButton );
            this.Controls.Add( this.mBtnConvert );
            this.Controls.Add( this.mPatchDescBrowser );
            this.Controls.Add( this.mUpdatesLabel );
            this.Controls.Add( this.mBtnRefreshUpdates );
            this.Controls.Add( this.mBtnUpdateNow );
            this.Name = "UpdatesPanelView";
            this.Load += new System.EventHandler( this.UpdatesPanelView_Load );
            this.Enter += new System.EventHandler( this.UpdatesPanelView_Enter );
            this.ResumeLayout( false );
        }

        #endregion

        private Sims3Launcher.UI.Controls.TSLVerbButtonControl mBtnRefreshUpdates;
        private Sims3Launcher.UI.Controls.TSLVerbButtonControl mBtnUpdateNow;
        private Sims3Launcher.UI.Controls.TSLLabelControl label1;
        private Sims3Launcher.UI.Controls.CustomToolTip mToolTip;
        private Sims3Launcher.UI.Controls.TSLHelpButtonControl mHelpButton;
        private Sims3Launcher.UI.Controls.TSLLabelControl mUpdatesLabel;
        private Sims3Launcher.UI.Controls.TSLDRMButtonControl mBtnConvert;
        internal System.Windows.Forms.WebBrowser mPatchDescBrowser;
        private Sims3Launcher.UI.Controls.TSLLabelControl pictureBox1;
        private System.Windows.Forms.CheckBox mAutoUpdatesCheckBox;
        private Sims3Launcher.UI.Controls.TSLLabelControl mAutoUpdatesLabel;
        private System.Windows.Forms.FlowLayoutPanel mPatchLayoutPanel;
    }
}
