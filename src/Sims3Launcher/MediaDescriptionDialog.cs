/*
 * Builds a form with the thumbnail on the left and the name and description boxes stacked on its
 * right. A running top offset places each control below the last one, then positions the buttons
 * and sets the client height. OnTextChanged is wired to both boxes and is also run once at the end
 * of construction, so OK's enabled state matches the starting text. NameText and DescText read the
 * boxes once the dialog has closed.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Sims3Launcher.Localization;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher
{
    /// <summary>
    /// Asks for the name and description a video or screenshot is uploaded with, beside its
    /// thumbnail. OK stays off while either is blank.
    /// </summary>
    public class MediaDescriptionDialog : Form
    {
        #region declarations
        private const int kThumbnailSize = 64;
        private const int kTextWidth = 280;
        private const int kLabelHeight = 20;
        private const int kDescHeight = 80;

        private TSLTextBoxControl mNameBox;
        private TSLTextBoxControl mDescBox;
        private Button mOkButton;
        #endregion

        public MediaDescriptionDialog(string name, string desc, Image thumbnail)
        {
            this.SuspendLayout();
            ModalDialog.InitDialogForm(this, Strings.kMediaDescription_Caption);

            PictureBox thumbnailBox = new PictureBox();
            thumbnailBox.Image = thumbnail;
            thumbnailBox.SizeMode = PictureBoxSizeMode.Zoom;
            thumbnailBox.Bounds = new Rectangle(ModalDialog.kMargin, ModalDialog.kMargin, kThumbnailSize, kThumbnailSize);
            this.Controls.Add(thumbnailBox);

            // The text column starts past the thumbnail and two margins: 2*12 + 64 = 88.
            int left = 2 * ModalDialog.kMargin + kThumbnailSize;
            int top = ModalDialog.kMargin;
            AddLabel(Strings.kMediaDescription_Name, left, top);
            top += kLabelHeight;

            // The name becomes the file name of the pack made from the media (MediaManager), so
            // characters a file name cannot hold are refused as they are typed.
            mNameBox = new TSLTextBoxControl();
            mNameBox.InvalidChars.AddRange(Path.GetInvalidFileNameChars());
            // The starting text is set before OnTextChanged is attached and before mOkButton
            // exists, so setting it raises nothing that would touch the still-null button.
            mNameBox.Text = name;
            mNameBox.Bounds = new Rectangle(left, top, kTextWidth, kLabelHeight + 2);
            this.Controls.Add(mNameBox);
            // The name box is 22 pixels tall, so the offset goes from 32 to 32 + 22 + 12 = 66 for
            // the description label.
            top += kLabelHeight + 2 + ModalDialog.kMargin;

            AddLabel(Strings.kMediaDescription_Description, left, top);
            top += kLabelHeight;

            mDescBox = new TSLTextBoxControl();
            mDescBox.Multiline = true;
            mDescBox.Text = desc;
            mDescBox.Bounds = new Rectangle(left, top, kTextWidth, kDescHeight);
            this.Controls.Add(mDescBox);
            // The description box spans 86 to 166, so the buttons go at 166 + 12 = 178 and the
            // client area becomes 380 by 178 + 26 + 12 = 216.
            top += kDescHeight + ModalDialog.kMargin;

            int right = left + kTextWidth;
            // OK sits at 368 - 2*88 - 12 = 180, and Cancel at 280. mOkButton must be assigned
            // before the handlers are attached and run, because OnTextChanged reads it.
            mOkButton = ModalDialog.AddButton(this, Strings.kButton_Ok, DialogResult.OK, right - 2 * ModalDialog.kButtonWidth - ModalDialog.kMargin, top);
            AcceptButton = mOkButton;
            CancelButton = ModalDialog.AddButton(this, Strings.kButton_Cancel, DialogResult.Cancel, right - ModalDialog.kButtonWidth, top);

            mNameBox.TextChanged += OnTextChanged;
            mDescBox.TextChanged += OnTextChanged;
            // Setting Text earlier raised no handled event, so a blank name or description passed
            // in would leave OK enabled without this direct call.
            OnTextChanged(this, System.EventArgs.Empty);

            this.ClientSize = new Size(right + ModalDialog.kMargin, top + ModalDialog.kButtonHeight + ModalDialog.kMargin);
            this.ResumeLayout(false);
        }

        public string NameText
        {
            get { return mNameBox.Text; }
        }

        public string DescText
        {
            get { return mDescBox.Text; }
        }

        private void AddLabel(string text, int left, int top)
        {
            TSLLabelControl label = new TSLLabelControl();
            label.Text = text;
            label.Bounds = new Rectangle(left, top, kTextWidth, kLabelHeight);
            this.Controls.Add(label);
        }

        private void OnTextChanged(object sender, System.EventArgs e)
        {
            // Trimming makes text of spaces alone count as blank: "  " trims to length 0, which
            // keeps OK disabled.
            mOkButton.Enabled = (mNameBox.Text.Trim().Length > 0) && (mDescBox.Text.Trim().Length > 0);
        }
    }
}
