using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Sims3Launcher.Properties;

namespace Sims3Launcher.UI.Controls
{
    /// <summary>
    /// A content-type tab over a panel's list: a RadioButton drawn flat on the tab art. Checking one unchecks the other tabs
    /// under the same parent; the panels read Checked to pick their content-type filter.
    /// </summary>
    public abstract class TSLBaseTabControl : RadioButton
    {
        protected Image mDefaultImage = Resources.launcher_content_tab;
        protected Image mHighlightedImage = Resources.launcher_content_tab_over;
        protected Image mCheckedImage = Resources.launcher_content_tab_selected;

        protected TSLBaseTabControl()
        {
            this.DoubleBuffered = AppManager.UseDoubleBuffering;
            this.Appearance = Appearance.Button;
            this.FlatStyle = FlatStyle.Flat;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.BackgroundImage = mDefaultImage;
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            BackgroundImage = Checked ? mCheckedImage : mDefaultImage;
            base.OnCheckedChanged(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            // The checked tab keeps its art on hover.
            if (Enabled && !Checked)
            {
                BackgroundImage = mHighlightedImage;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            BackgroundImage = Checked ? mCheckedImage : mDefaultImage;
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Set before base painting so the text is drawn with this hint.
            pevent.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pevent);
        }
    }
}
