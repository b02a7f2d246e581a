using System;
using System.Drawing;
using System.Windows.Forms;
using Sims3Launcher.Localization;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher
{
    /// <summary>
    /// The launcher's message box: a message over one or two buttons, right-aligned. The static
    /// ShowDialog overloads build one, show it modally and return the button pressed.
    /// </summary>
    public class ModalDialog : Form
    {
        public enum ModalDialogButtons
        {
            kOk,
            kOkCancel,
            kRetryCancel
        }

        #region declarations
        internal const int kMargin = 12;
        internal const int kButtonWidth = 88;
        internal const int kButtonHeight = 26;
        private const int kTextWidth = 360;
        #endregion

        /// <summary>
        /// OK and Cancel.
        /// </summary>
        public static DialogResult ShowDialog(string message, string caption)
        {
            return ShowDialog(message, caption, ModalDialogButtons.kOkCancel, null, ContentAlignment.MiddleCenter);
        }

        /// <summary>
        /// OK alone, or OK and Cancel when bCancel is set.
        /// </summary>
        public static DialogResult ShowDialog(string message, string title, bool bCancel)
        {
            return ShowDialog(message, title, bCancel ? ModalDialogButtons.kOkCancel : ModalDialogButtons.kOk, null, ContentAlignment.MiddleCenter);
        }

        /// <summary>
        /// A null owner makes the active window the owner.
        /// </summary>
        public static DialogResult ShowDialog(string message, string caption, ModalDialogButtons buttons, IWin32Window owner, ContentAlignment textAlign)
        {
            using (ModalDialog dialog = new ModalDialog(message, caption, buttons, textAlign))
            {
                return dialog.ShowDialog(owner);
            }
        }

        private ModalDialog(string message, string caption, ModalDialogButtons buttons, ContentAlignment textAlign)
        {
            this.SuspendLayout();
            InitDialogForm(this, caption);

            // The label is as tall as the wrapped message, plus a line so that no renderer cuts
            // the last one.
            TSLLabelControl messageLabel = new TSLLabelControl();
            messageLabel.Text = message;
            messageLabel.TextAlign = textAlign;
            int textHeight = TextRenderer.MeasureText(message, Font, new Size(kTextWidth, 0), TextFormatFlags.WordBreak).Height + Font.Height;
            messageLabel.Bounds = new Rectangle(kMargin, kMargin, kTextWidth, textHeight);
            this.Controls.Add(messageLabel);

            int buttonsTop = messageLabel.Bottom + kMargin;
            int right = kMargin + kTextWidth;
            if (buttons == ModalDialogButtons.kOk)
            {
                AcceptButton = AddButton(this, Strings.kButton_Ok, DialogResult.OK, right - kButtonWidth, buttonsTop);
            }
            else
            {
                string acceptText = (buttons == ModalDialogButtons.kRetryCancel) ? Strings.kButton_Retry : Strings.kButton_Ok;
                DialogResult acceptResult = (buttons == ModalDialogButtons.kRetryCancel) ? DialogResult.Retry : DialogResult.OK;
                AcceptButton = AddButton(this, acceptText, acceptResult, right - 2 * kButtonWidth - kMargin, buttonsTop);
                CancelButton = AddButton(this, Strings.kButton_Cancel, DialogResult.Cancel, right - kButtonWidth, buttonsTop);
            }

            this.ClientSize = new Size(right + kMargin, buttonsTop + kButtonHeight + kMargin);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The frame the launcher's dialogs share: fixed, centred on the owner, no taskbar entry.
        /// </summary>
        internal static void InitDialogForm(Form form, string caption)
        {
            form.Text = caption;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// A button that closes the form with result when pressed.
        /// </summary>
        internal static Button AddButton(Form form, string text, DialogResult result, int left, int top)
        {
            Button button = new Button();
            button.Text = text;
            button.DialogResult = result;
            button.Bounds = new Rectangle(left, top, kButtonWidth, kButtonHeight);
            form.Controls.Add(button);
            return button;
        }
    }
}
