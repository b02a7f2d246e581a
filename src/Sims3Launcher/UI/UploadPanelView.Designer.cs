namespace Sims3Launcher.UI
{
    partial class UploadPanelView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UploadPanelView));
            this.mLblUploadManager = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mHelpButton = new Sims3Launcher.UI.Controls.TSLHelpButtonControl();
            this.mSelectAllBtn = new Sims3Launcher.UI.Controls.TSLSelectButtonControl();
            this.mSelectNoneBtn = new Sims3Launcher.UI.Controls.TSLSelectButtonControl();
            this.mScreenshotsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabScreenshots();
            this.mVideoTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabVideos();
            this.mLotsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabLots();
            this.mPatternsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabPatterns();
            this.mSimsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabSims();
            this.mObjectsTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabObjects();
            this.mAllTabRadioButton = new Sims3Launcher.UI.Controls.TSLTabAll();
            this.panel5 = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new Sims3Launcher.UI.Controls.TSLFlowLayoutPanel();
            this.mUploadView = new Sims3Launcher.UI.Controls.TSLFlowLayoutPanel();
            this.mCustomScrollBar = new Sims3Launcher.UI.Controls.CustomScrollbar();
            this.mDeleteBtn = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mBtnUploadSelected = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.mToolTip = new Sims3Launcher.UI.Controls.CustomToolTip(this.components);
            this.mShowFileButton = new Sims3Launcher.UI.Controls.TSLVerbButtonControl();
            this.pictureBox1 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label2 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label5 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label3 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.label4 = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.mTableBottom = new Sims3Launcher.UI.Controls.TSLLabelControl();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.panel5.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // mLblUploadManager
            // 
            this.mLblUploadManager.AutoEllipsis = true;
            this.mLblUploadManager.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mLblUploadManager, "mLblUploadManager");
            this.mLblUploadManager.ForeColor = System.Drawing.Color.FromArgb(0, 47, 117);
            this.mLblUploadManager.Name = "mLblUploadManager";
            this.mLblUploadManager.UseMnemonic = false;
            // 
            // label1
            // 
            this.label1.AutoEllipsis = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Cursor = System.Windows.Forms.Cursors.Arrow;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(52, 66, 84);
            this.label1.Name = "label1";
            this.mToolTip.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            this.label1.UseMnemonic = false;
            // 
            // mHelpButton
            // 
            this.mHelpButton.AutoEllipsis = true;
            this.mHelpButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mHelpButton, "mHelpButton");
            this.mHelpButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mHelpButton.ForeColor = System.Drawing.Color.FromArgb(0, 75, 112);
            this.mHelpButton.Image = Sims3Launcher.Properties.Resources.launcher_btn_help;
            this.mHelpButton.Name = "mHelpButton";
            this.mToolTip.SetToolTip(this.mHelpButton, resources.GetString("mHelpButton.ToolTip"));
            this.mHelpButton.Click += new System.EventHandler(this.mHelpButton_Click);
            // 
            // mSelectAllBtn
            // 
            this.mSelectAllBtn.AutoEllipsis = true;
            this.mSelectAllBtn.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mSelectAllBtn, "mSelectAllBtn");
            this.mSelectAllBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mSelectAllBtn.ForeColor = System.Drawing.Color.FromArgb(0, 34, 102);
            this.mSelectAllBtn.Image = Sims3Launcher.Properties.Resources.launcher_content_btn_select;
            this.mSelectAllBtn.Name = "mSelectAllBtn";
            this.mToolTip.SetToolTip(this.mSelectAllBtn, resources.GetString("mSelectAllBtn.ToolTip"));
            this.mSelectAllBtn.Click += new System.EventHandler(this.mSelectAllBtn_Click);
            // 
            // mSelectNoneBtn
            // 
            this.mSelectNoneBtn.AutoEllipsis = true;
            this.mSelectNoneBtn.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mSelectNoneBtn, "mSelectNoneBtn");
            this.mSelectNoneBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mSelectNoneBtn.ForeColor = System.Drawing.Color.FromArgb(0, 34, 102);
            this.mSelectNoneBtn.Image = Sims3Launcher.Properties.Resources.launcher_content_btn_select;
            this.mSelectNoneBtn.Name = "mSelectNoneBtn";
            this.mToolTip.SetToolTip(this.mSelectNoneBtn, resources.GetString("mSelectNoneBtn.ToolTip"));
            this.mSelectNoneBtn.Click += new System.EventHandler(this.mSelectNoneBtn_Click);
            // 
            // mScreenshotsTabRadioButton
            // 
            resources.ApplyResources(this.mScreenshotsTabRadioButton, "mScreenshotsTabRadioButton");
            this.mScreenshotsTabRadioButton.AutoEllipsis = true;
            this.mScreenshotsTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mScreenshotsTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mScreenshotsTabRadioButton.Name = "mScreenshotsTabRadioButton";
            this.mToolTip.SetToolTip(this.mScreenshotsTabRadioButton, resources.GetString("mScreenshotsTabRadioButton.ToolTip"));
            this.mScreenshotsTabRadioButton.UseVisualStyleBackColor = false;
            this.mScreenshotsTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
            // 
            // mVideoTabRadioButton
            // 
            resources.ApplyResources(this.mVideoTabRadioButton, "mVideoTabRadioButton");
            this.mVideoTabRadioButton.AutoEllipsis = true;
            this.mVideoTabRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.mVideoTabRadioButton.FlatAppearance.BorderSize = 0;
            this.mVideoTabRadioButton.Name = "mVideoTabRadioButton";
            this.mToolTip.SetToolTip(this.mVideoTabRadioButton, resources.GetString("mVideoTabRadioButton.ToolTip"));
            this.mVideoTabRadioButton.UseVisualStyleBackColor = false;
            this.mVideoTabRadioButton.CheckedChanged += new System.EventHandler(this.HandleTabButtonCheckedChanged);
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
            this.flowLayoutPanel1.Controls.Add(this.mUploadView);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // mUploadView
            // 
            resources.ApplyResources(this.mUploadView, "mUploadView");
            this.mUploadView.BackColor = System.Drawing.Color.FromArgb(217, 242, 255);
            this.mUploadView.BackgroundImage = Sims3Launcher.Properties.Resources.launcher_content_bk_listbox;
            this.mUploadView.Name = "mUploadView";
            // 
            // mCustomScrollBar
            // 
            this.mCustomScrollBar.BackColor = System.Drawing.Color.Transparent;
            this.mCustomScrollBar.DownArrowImage = Sims3Launcher.Properties.Resources.launcher_scrollbar_btn_dwn;
            this.mCustomScrollBar.LargeChange = 10;
            resources.ApplyResources(this.mCustomScrollBar, "mCustomScrollBar");
            this.mCustomScrollBar.Maximum = 100;
            this.mCustomScrollBar.Minimum = 0;
            this.mCustomScrollBar.MinimumSize = new System.Drawing.Size(14, 78);
            this.mCustomScrollBar.Name = "mCustomScrollBar";
            this.mCustomScrollBar.ScrollbarBackgroundImage = Sims3Launcher.Properties.Resources.launcher_scrollbar_bk;
            this.mCustomScrollBar.SmallChange = 1;
            this.mCustomScrollBar.ThumbMiddleImage = Sims3Launcher.Properties.Resources.launcher_scrollbar_thumb;
            this.mCustomScrollBar.UpArrowImage = Sims3Launcher.Properties.Resources.launcher_scrollbar_btn_up;
            this.mCustomScrollBar.Value = 0;
            this.mCustomScrollBar.Scroll += new System.EventHandler(this.mCustomScrollBar_Scroll);
            // 
            // mDeleteBtn
            // 
            this.mDeleteBtn.AutoEllipsis = true;
            this.mDeleteBtn.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mDeleteBtn, "mDeleteBtn");
            this.mDeleteBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mDeleteBtn.ForeColor = System.Drawing.Color.FromArgb(0, 34, 102);
            this.mDeleteBtn.Image = Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mDeleteBtn.Name = "mDeleteBtn";
            this.mToolTip.SetToolTip(this.mDeleteBtn, resources.GetString("mDeleteBtn.ToolTip"));
            this.mDeleteBtn.Click += new System.EventHandler(this.mDeleteBtn_Click);
            // 
            // mBtnUploadSelected
            // 
            this.mBtnUploadSelected.AutoEllipsis = true;
            this.mBtnUploadSelected.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mBtnUploadSelected, "mBtnUploadSelected");
            this.mBtnUploadSelected.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mBtnUploadSelected.ForeColor = System.Drawing.Color.FromArgb(0, 34, 102);
            this.mBtnUploadSelected.Image = Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mBtnUploadSelected.Name = "mBtnUploadSelected";
            this.mToolTip.SetToolTip(this.mBtnUploadSelected, resources.GetString("mBtnUploadSelected.ToolTip"));
            this.mBtnUploadSelected.Click += new System.EventHandler(this.mBtnUploadSelected_Click);
            // 
            // mShowFileButton
            // 
            this.mShowFileButton.AutoEllipsis = true;
            this.mShowFileButton.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.mShowFileButton, "mShowFileButton");
            this.mShowFileButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.mShowFileButton.ForeColor = System.Drawing.Color.FromArgb(0, 34, 102);
            this.mShowFileButton.Image = Sims3Launcher.Properties.Resources.launcher_content_btn_verb;
            this.mShowFileButton.Name = "mShowFileButton";
            this.mToolTip.SetToolTip(this.mShowFileButton, resources.GetString("mShowFileButton.ToolTip"));
            this.mShowFileButton.Click += new System.EventHandler(this.mShowFileButton_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.AutoEllipsis = true;
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Image = Sims3Launcher.Properties.Resources.launcher_title_icn_uploads;
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.UseMnemonic = false;
            // 
            // label2
            // 
            this.label2.AutoEllipsis = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.Color.FromArgb(22, 39, 89);
            this.label2.Name = "label2";
            this.label2.UseMnemonic = false;
            // 
            // label5
            // 
            this.label5.AutoEllipsis = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.Color.FromArgb(22, 39, 89);
            this.label5.Name = "label5";
            this.label5.UseMnemonic = false;
            // 
            // label3
            // 
            this.label3.AutoEllipsis = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.Color.FromArgb(22, 39, 89);
            this.label3.Name = "label3";
            this.label3.UseMnemonic = false;
            // 
            // label4
            // 
            this.label4.AutoEllipsis = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.Color.FromArgb(22, 39, 89);
            this.label4.Name = "label4";
            this.label4.UseMnemonic = false;
            // 
            // mTableBottom
            // 
            this.mTableBottom.AutoEllipsis = true;
            this.mTableBottom.BackColor = System.Drawing.Color.Transparent;
            this.mTableBottom.Image = Sims3Launcher.Properties.Resources.launcher_table_bottombevel;
            resources.ApplyResources(this.mTableBottom, "mTableBottom");
            this.mTableBottom.Name = "mTableBottom";
            this.mTableBottom.UseMnemonic = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(61, 89, 153);
            resources.ApplyResources(this.pictureBox2, "pictureBox2");
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(61, 89, 153);
            resources.ApplyResources(this.pictureBox3, "pictureBox3");
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.TabStop = false;
            // 
            // UploadPanelView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.BackgroundImage = Sims3Launcher.Properties.Resources.launcher_content_bk_4col;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.mShowFileButton);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.mTableBottom);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.mLblUploadManager);
            this.Controls.Add(this.mHelpButton);
            this.Controls.Add(this.mSelectAllBtn);
            this.Controls.Add(this.mSelectNoneBtn);
            this.Controls.Add(this.mCustomScrollBar);
            this.Controls.Add(this.mScreenshotsTabRadioButton);
            this.Controls.Add(this.mDeleteBtn);
            this.Controls.Add(this.mVideoTabRadioButton);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.mLotsTabRadioButton);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.mPatternsTabRadioButton);
            this.Controls.Add(this.mBtnUploadSelected);
            this.Controls.Add(this.mSimsTabRadioButton);
            this.Controls.Add(this.mObjectsTabRadioButton);
            this.Controls.Add(this.mAllTabRadioButton);
            this.Name = "UploadPanelView";
            this.Load += new System.EventHandler(this.UploadPanelView_Load);
            this.panel5.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private Sims3Launcher.UI.Controls.TSLLabelControl mLblUploadManager;
        private Sims3Launcher.UI.Controls.TSLVerbButtonControl mBtnUploadSelected;
        private Sims3Launcher.UI.Controls.TSLFlowLayoutPanel mUploadView;
        private Sims3Launcher.UI.Controls.TSLSelectButtonControl mSelectAllBtn;
        private Sims3Launcher.UI.Controls.TSLSelectButtonControl mSelectNoneBtn;
        private Sims3Launcher.UI.Controls.TSLVerbButtonControl mDeleteBtn;
        private Sims3Launcher.UI.Controls.TSLTabAll mAllTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLTabObjects mObjectsTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLTabPatterns mPatternsTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLTabVideos mVideoTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLTabScreenshots mScreenshotsTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLTabLots mLotsTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLTabSims mSimsTabRadioButton;
        private Sims3Launcher.UI.Controls.TSLLabelControl label1;
        private Sims3Launcher.UI.Controls.CustomToolTip mToolTip;
        private Sims3Launcher.UI.Controls.TSLHelpButtonControl mHelpButton;
        private System.Windows.Forms.Panel panel5;
        private Sims3Launcher.UI.Controls.CustomScrollbar mCustomScrollBar;
        private Sims3Launcher.UI.Controls.TSLFlowLayoutPanel flowLayoutPanel1;
        private Sims3Launcher.UI.Controls.TSLLabelControl pictureBox1;
        private Sims3Launcher.UI.Controls.TSLLabelControl label2;
        private Sims3Launcher.UI.Controls.TSLLabelControl label5;
        private Sims3Launcher.UI.Controls.TSLLabelControl label3;
        private Sims3Launcher.UI.Controls.TSLLabelControl label4;
        private Sims3Launcher.UI.Controls.TSLLabelControl mTableBottom;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox3;
        private Sims3Launcher.UI.Controls.TSLVerbButtonControl mShowFileButton;
    }
}
