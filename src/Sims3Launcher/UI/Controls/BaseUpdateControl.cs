/*
 * A small row control that pairs a checkbox with a name label. The constructor applies the
 * launcher's double-buffering setting, ambient font and checkbox mask. A checkbox change first
 * updates the checkbox image through Utils, then is raised again as OnCheckedChanged with the new
 * state.
 */
using System;
using System.Windows.Forms;

namespace Sims3Launcher.UI.Controls
{
	public partial class BaseUpdateControl : System.Windows.Forms.UserControl
	{
		internal delegate void CheckedChangedHandler(object sender, bool bChecked);
		internal event CheckedChangedHandler OnCheckedChanged;

		public BaseUpdateControl()
		{
			InitializeComponent();

			this.DoubleBuffered = AppManager.UseDoubleBuffering;

			AppManager.Instance.SetAmbientFont(this);
			Utils.SetMaskForSmallCheckBox(mCheckBox);
		}

		internal BaseUpdateControl(string patchName)
			:
			this()
		{
			mPatchNameLabel.Text = patchName;
		}

		internal bool Checked
		{
			get
			{
				return mCheckBox.Checked;
			}
		}

		private void mCheckBox_MouseEnter(object sender, EventArgs e)
		{
			Utils.HandleSmallCheckBoxMouseEnter(sender, e);
		}

		private void mCheckBox_MouseLeave(object sender, EventArgs e)
		{
			Utils.HandleSmallCheckBoxMouseLeave(sender, e);
		}

		private void mCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			Utils.HandleSmallCheckBoxCheckedChanged(sender, e);
			if (OnCheckedChanged != null)
			{
				OnCheckedChanged(this, mCheckBox.Checked);
			}
		}

		private void mPatchNameLabel_MouseClick(object sender, MouseEventArgs e)
		{
			// Raising the control's own MouseClick lets a click on the label reach handlers
			// attached to the whole row.
			OnMouseClick(e);
		}
	}
}
