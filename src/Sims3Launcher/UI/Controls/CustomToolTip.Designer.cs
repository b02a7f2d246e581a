namespace Sims3Launcher.UI.Controls
{
	partial class CustomToolTip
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
			// 
			// CustomToolTip
			// 
			this.Popup += new System.Windows.Forms.PopupEventHandler(this.CustomToolTip_Popup);
		}
	}
}
