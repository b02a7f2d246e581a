using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using Sims3Launcher.UI.Themes;

namespace Sims3Launcher.UI.Controls
{
	/// <summary>
	/// Draws dropdown controls
	/// </summary>
	public class TSLComboBoxControl : ComboBox
	{
		private System.ComponentModel.IContainer components;

		#region Constructor/Destructor
		public TSLComboBoxControl()
		{
			

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.DoubleBuffered = AppManager.UseDoubleBuffering;
			

			// Set up ownerdraw on combo box
			this.DrawMode = DrawMode.OwnerDrawFixed;

			
		}

		#endregion

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			if (!this.Visible)
				return;

			// Windows Forms can request an index of -1 when the list is empty or nothing is
			// selected, so out-of-range indexes draw nothing.
			if ((e.Index < 0) || (e.Index >= this.Items.Count))
				return;

			e.DrawBackground();

			e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

			// Entries that are not strings become null here, so only string entries show text.
			string text = this.Items[e.Index] as string;
			// GDI+ DrawString and GDI TextRenderer measure text differently, so one
			// application-wide setting keeps all controls in the same style.
			if (AppManager.UseCompatibleTextRendering)
				using (Brush b = new SolidBrush(e.ForeColor))
					e.Graphics.DrawString(text, this.Font, b, e.Bounds);
			else
				TextRenderer.DrawText(e.Graphics, text, this.Font, e.Bounds, e.ForeColor, TextFormatFlags.Default);

			e.DrawFocusRectangle();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
			// 
			// TSLComboBoxControl
			// 			
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
		#endregion
		
	}
}
