namespace Sims3Launcher.UI.Controls
{
	partial class BaseUpdateControl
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseUpdateControl));
			this.mCheckBox = new System.Windows.Forms.CheckBox();
			this.mPatchNameLabel = new TSLLabelControl();
			this.SuspendLayout();
			// 
			// mCheckBox
			// 
			resources.ApplyResources(this.mCheckBox, "mCheckBox");
			this.mCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.mCheckBox.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_smallcheck_off;
			this.mCheckBox.FlatAppearance.BorderSize = 0;
			this.mCheckBox.Name = "mCheckBox";
			this.mCheckBox.TabStop = false;
			this.mCheckBox.UseVisualStyleBackColor = false;
			this.mCheckBox.MouseLeave += new System.EventHandler(this.mCheckBox_MouseLeave);
			this.mCheckBox.MouseEnter += new System.EventHandler(this.mCheckBox_MouseEnter);
			this.mCheckBox.CheckedChanged += new System.EventHandler(this.mCheckBox_CheckedChanged);
			// 
			// mPatchNameLabel
			// 
			this.mPatchNameLabel.AutoEllipsis = true;
			this.mPatchNameLabel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.mPatchNameLabel, "mPatchNameLabel");
			this.mPatchNameLabel.ForeColor = System.Drawing.Color.Black;
			this.mPatchNameLabel.Name = "mPatchNameLabel";
			this.mPatchNameLabel.UseMnemonic = false;
			this.mPatchNameLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.mPatchNameLabel_MouseClick);
			// 
			// BaseUpdateControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.mPatchNameLabel);
			this.Controls.Add(this.mCheckBox);
			this.Name = "BaseUpdateControl";
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.CheckBox mCheckBox;
		private TSLLabelControl mPatchNameLabel;
	}
}
