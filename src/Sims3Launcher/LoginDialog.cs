/*
 * Builds a fixed credential form on the shared ModalDialog frame: AddRow lays out two label and
 * text box rows, and OK and Cancel are placed below them. Username and Password read the boxes
 * once the dialog has closed. ShowModalDialog shows the form owned by the main window and, when
 * called from another thread, hands the show to that window's thread and waits for the result.
 */
using System.Drawing;
using System.Windows.Forms;
using Sims3Launcher.Localization;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher
{
    /// <summary>
    /// Asks for the exchange account's user name and password. OK and Cancel close it; the caller
    /// checks the credentials and asks again with a new dialog if they fail.
    /// </summary>
    public class LoginDialog : Form
    {
        #region declarations
        private const int kLabelWidth = 100;
        private const int kBoxWidth = 240;
        private const int kRowHeight = 28;

        private TSLTextBoxControl mUsernameBox;
        private TSLTextBoxControl mPasswordBox;

        private delegate DialogResult ShowDialogCallback(IWin32Window owner);
        #endregion

        public LoginDialog()
        {
            this.SuspendLayout();
            ModalDialog.InitDialogForm(this, Strings.kLogin_Caption);

            mUsernameBox = AddRow(Strings.kLogin_Username, ModalDialog.kMargin);
            mPasswordBox = AddRow(Strings.kLogin_Password, ModalDialog.kMargin + kRowHeight);
            // Only the password row is masked, and only the returned Text carries the typed value.
            mPasswordBox.UseSystemPasswordChar = true;

            // right is the right edge of the Cancel button: 2*12 + 100 + 240 = 364, so the client
            // width becomes 376.
            int right = 2 * ModalDialog.kMargin + kLabelWidth + kBoxWidth;
            // The buttons start one margin below the two rows: 12 + 2*28 + 12 = 80, giving a
            // client height of 80 + 26 + 12 = 118.
            int buttonsTop = ModalDialog.kMargin + 2 * kRowHeight + ModalDialog.kMargin;
            // OK sits one button width and a margin left of Cancel: 364 - 2*88 - 12 = 176, and
            // Cancel spans 276 to 364.
            AcceptButton = ModalDialog.AddButton(this, Strings.kButton_Ok, DialogResult.OK, right - 2 * ModalDialog.kButtonWidth - ModalDialog.kMargin, buttonsTop);
            CancelButton = ModalDialog.AddButton(this, Strings.kButton_Cancel, DialogResult.Cancel, right - ModalDialog.kButtonWidth, buttonsTop);

            this.ClientSize = new Size(right + ModalDialog.kMargin, buttonsTop + ModalDialog.kButtonHeight + ModalDialog.kMargin);
            this.ResumeLayout(false);
        }

        public string Username
        {
            get { return mUsernameBox.Text; }
        }

        public string Password
        {
            get { return mPasswordBox.Text; }
        }

        /// <summary>
        /// Shows the dialog owned by the main window, on that window's thread: the upload worker
        /// asks for credentials from its own thread.
        /// </summary>
        public DialogResult ShowModalDialog()
        {
            Control owner = Control.FromHandle(AppManager.Instance.GetMainWindowHandle());
            // Invoke blocks the calling worker until ShowDialog returns on the owner's thread and
            // hands the result back as an object, hence the cast.
            if (owner.InvokeRequired)
            {
                return (DialogResult)owner.Invoke(new ShowDialogCallback(ShowDialog), owner);
            }
            return ShowDialog(owner);
        }

        private TSLTextBoxControl AddRow(string labelText, int top)
        {
            TSLLabelControl label = new TSLLabelControl();
            label.Text = labelText;
            label.TextAlign = ContentAlignment.MiddleLeft;
            // Each control is 6 pixels shorter than the 28-pixel row pitch, which leaves a gap
            // between the two rows.
            label.Bounds = new Rectangle(ModalDialog.kMargin, top, kLabelWidth, kRowHeight - 6);
            this.Controls.Add(label);

            TSLTextBoxControl box = new TSLTextBoxControl();
            box.Bounds = new Rectangle(ModalDialog.kMargin + kLabelWidth, top, kBoxWidth, kRowHeight - 6);
            this.Controls.Add(box);
            return box;
        }
    }
}
