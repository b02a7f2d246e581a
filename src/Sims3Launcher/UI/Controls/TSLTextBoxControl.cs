/*
 * A single- or multi-line text box that refuses input which would not fit its visible area,
 * rejects the characters listed in InvalidChars with an error message, and ignores right-clicks.
 * Typed characters and Ctrl-V or Shift-Ins pastes are each checked the same way: the input is
 * inserted at the caret into a copy of the text, measured with the current font, and compared
 * against the client area less the control's margins.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;

namespace Sims3Launcher.UI.Controls
{
    public class TSLTextBoxControl : TextBox
    {
        private IContainer components;

        /// <summary>
        /// Callers fill this through the InvalidChars property, which hands out this same list. It
        /// is checked on every key press before the fit test.
        /// </summary>
        protected List<char> mInvalidChars = new List<char>();

        public TSLTextBoxControl()
        {
            Init();
        }

        [Browsable(false)]
        public List<char> InvalidChars
        {
            get { return mInvalidChars; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }


        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Ctrl-V and Shift-Ins should be handled
            if ((e.Control && e.KeyCode == Keys.V) ||
                (e.Shift && e.KeyCode == Keys.Insert))
            {
                // Clipboard text that does not fit blocks the whole paste. No part of it is
                // inserted: the key press that pastes is suppressed too.
                if (Clipboard.ContainsData(DataFormats.Text) &&
                    IsTooWide(Clipboard.GetText()))
                {
                    e.SuppressKeyPress = true;
                }
            }
            // Base handling runs even for a suppressed paste, so KeyDown subscribers still see the
            // key.
            base.OnKeyDown(e);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // The characters that Delete and Backspace map to are worked out on each key press and
            // exempted from the fit test, so the user can still remove text from a full box.
            char delChar = Convert.ToChar(Win32.MapVirtualKey((uint)Keys.Delete, Win32.VirutalKeyMapType.MAPVK_VK_TO_CHAR));
            char bkspChar = Convert.ToChar(Win32.MapVirtualKey((uint)Keys.Back, Win32.VirutalKeyMapType.MAPVK_VK_TO_CHAR));

            // A listed character shows the error and is marked handled, so the base text box never
            // inserts it. The fit test is then skipped.
            if (mInvalidChars.Contains(e.KeyChar)) {
                Utils.DisplayError(Localization.Strings.kError_InvalidNameChar);
                e.Handled = true;
            }
            else if (e.KeyChar != delChar &&
                e.KeyChar != bkspChar &&
                IsTooWide(e.KeyChar))
            {
                e.Handled = true;
            }         

            base.OnKeyPress(e);
        }

        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;

            // The messages are answered here before the base TextBox sees them, so right-clicks
            // have no effect on the control and no context menu opens.
            const int WM_RBUTTONDOWN = 0x0204;
            const int WM_CONTEXTMENU = 0x007B;

            if (msg == WM_RBUTTONDOWN || msg == WM_CONTEXTMENU)
            {
                m.Result = IntPtr.Zero;
                return;
            }

            base.WndProc(ref m);
        }


        /// <summary>
        /// Sizes the font so that one line of text fills the given pixel height less seven.
        /// Example: height 30, with a family whose em height is 2048 and line spacing is 2355,
        /// gives (30 - 7) * 2048 / 2355 ≈ 20 px. The pixel-unit copy is disposed by the using
        /// block, while the new Font assigned to the control outlives it.
        /// </summary>
        public void SetActualHeight(int height)
        {
            // trim height by 7 pixels ( 3 px for margins/control spacing + 4 border width)
            // & set our minimum at 8px to avoid div by 0.
            float paddedHeight = height;
            using (Font currentFont = new Font(Font.FontFamily, Font.Size, Font.Style, GraphicsUnit.Pixel))
            {
                if (paddedHeight < 8.0f)
                    paddedHeight = 8.0f;

                float emHeight = currentFont.FontFamily.GetEmHeight(currentFont.Style);
                float lineSpacing = currentFont.FontFamily.GetLineSpacing(currentFont.Style);
                float newSize = (paddedHeight - 7) * emHeight / lineSpacing;

                Font = new Font(currentFont.FontFamily,
                    newSize,
                    currentFont.Style,
                    GraphicsUnit.Pixel);
            }

        }

        protected virtual void Init()
        {
            this.InitializeComponent();

            // Double buffering follows the application-wide AppManager setting.
            DoubleBuffered = AppManager.UseDoubleBuffering;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }

        private bool IsTooWide(char newChar)
        {
            return IsTooWide(new string(newChar, 1));
        }

        /// <summary>
        /// Returns true when the text, with newStr inserted at SelectionStart and the rest kept as
        /// is, reaches or passes the limit. Example: a single-line box with client width 200 and a
        /// horizontal margin of 6 rejects input once the measured width is 194 or more.
        /// </summary>
        private bool IsTooWide(string newStr)
        {
            using (Graphics g = CreateGraphics())
            {
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                StringBuilder sb = new StringBuilder(Text);

                sb.Insert(SelectionStart, newStr);

                // A copy, so the NoWrap flag set below does not stay on the shared generic format.
                StringFormat format = new StringFormat(System.Drawing.StringFormat.GenericDefault);
                float lineHeight = Font.GetHeight(g);
                if (!Multiline)
                {
                    format.FormatFlags |= System.Drawing.StringFormatFlags.NoWrap;

                    // In single-line mode the text is laid out unwrapped in a box 1000 pixels wide
                    // and one line high, so only its width is compared.
                    RectangleF layoutRect = new RectangleF(0, 0, 1000, lineHeight);

                    System.Drawing.SizeF fitSize = g.MeasureString(sb.ToString(),
                        Font,
                        layoutRect.Size,
                        format);

                    // calculate width
                    if (fitSize.Width >= ClientRectangle.Width - Margin.Horizontal)
                    {
                        return true;
                    }
                }
                else
                {
                    // In multi-line mode the text wraps to the usable width with up to 1000 pixels
                    // of height, so its total height is compared instead.
                    RectangleF layoutRect = new RectangleF(0, 0, ClientRectangle.Width - Margin.Horizontal, 1000);

                    System.Drawing.SizeF fitSize = g.MeasureString(sb.ToString(),
                        Font,
                        layoutRect.Size,
                        format);

                    // calculate height
                    if (fitSize.Height >= ClientRectangle.Height - Margin.Vertical)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
