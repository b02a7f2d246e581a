/*
 * A Label that paints its text with ClearType grid fitting, cuts overflowing text with an
 * ellipsis, shows ampersands literally instead of as mnemonic markers, and uses double buffering
 * when AppManager.UseDoubleBuffering is set.
 */
using System.Windows.Forms;
using System.Drawing;
using Sims3Launcher.UI;

namespace Sims3Launcher.UI.Controls
{
    public class TSLLabelControl : Label
    {
        private System.ComponentModel.IContainer components;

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
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        public TSLLabelControl()
            : base()
        {
            InitializeComponent();
            this.DoubleBuffered = AppManager.UseDoubleBuffering;
            this.AutoEllipsis = true;
			this.UseMnemonic = false;
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // The hint is set before the base paint so that the label's own text drawing uses it.
            pevent.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pevent);
        }
    }
}
