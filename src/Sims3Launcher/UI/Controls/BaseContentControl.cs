/*
 * Shows one installed content item as a table row with a checkbox, thumbnail, name and type, and
 * keeps the row in step with that item. Assigning ContentItem subscribes the control to the item's
 * thumbnail, status, checked and selected events. Those handlers and RefreshUI all funnel into
 * SetStatus, which picks the row colours, left shadow and checkbox image from the item's status
 * and selection. Mouse events from the row and every child but the checkbox go to shared handlers
 * that highlight on hover, restore on leave and report left clicks; checkbox changes are reported
 * through InvokeOnItemCheckedEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Sims3Launcher;
using Sims3Launcher.Properties;
using Sims3Launcher.Localization;


namespace Sims3Launcher.UI.Controls
{
	/// <summary>
	/// This class corresponds to a content item where we can
	/// display checkbox, thumbnail, name, type etc.
	/// </summary>
	public class BaseContentControl : BaseGenericControl
	{
		#region Class Data
		private System.ComponentModel.IContainer components;
		private TSLLabelControl mTypeLabel;
		private TSLLabelControl mContentNameLabel;
		private PictureBox mThumbnail;
		private PictureBox pictureBox2;
		private PictureBox mHorizontalDivider;
		private PictureBox mVerticalDivider1;
		private CheckBox mCheckBox;
		private PictureBox mLeftShadow;

		/// <summary>
		/// The item this row displays; it stays null until ContentItem is assigned, and every
		/// handler checks for null before using it.
		/// </summary>
		private InstalledItem mContentItem = null;
		#endregion

		#region Constructor & Destructor
		/// <summary>
		/// Disposes the designer container only when called from Dispose() and only if it exists,
		/// then lets the base control release the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the row from resources. Every child except the checkbox is wired to the row's
		/// MouseEnter, MouseLeave and MouseClick handlers, so hovering or clicking anywhere on the
		/// row acts on the whole row. The checkbox has its own enter and leave handlers and no
		/// click handler, so clicking it does not select the row.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseContentControl));
			this.mTypeLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
			this.mContentNameLabel = new Sims3Launcher.UI.Controls.TSLLabelControl();
			this.mHorizontalDivider = new System.Windows.Forms.PictureBox();
			this.mThumbnail = new System.Windows.Forms.PictureBox();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.mVerticalDivider1 = new System.Windows.Forms.PictureBox();
			this.mCheckBox = new System.Windows.Forms.CheckBox();
			this.mLeftShadow = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.mHorizontalDivider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mThumbnail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mVerticalDivider1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mLeftShadow)).BeginInit();
			this.SuspendLayout();
			// 
			// mTypeLabel
			// 
			resources.ApplyResources(this.mTypeLabel, "mTypeLabel");
			this.mTypeLabel.AutoEllipsis = true;
			this.mTypeLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(235)))), ((int)(((byte)(247)))));
			this.mTypeLabel.ForeColor = System.Drawing.Color.Black;
			this.mTypeLabel.Name = "mTypeLabel";
			this.mTypeLabel.UseMnemonic = false;
			this.mTypeLabel.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.mTypeLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.mTypeLabel.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// mContentNameLabel
			// 
			this.mContentNameLabel.AutoEllipsis = true;
			this.mContentNameLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(235)))), ((int)(((byte)(247)))));
			resources.ApplyResources(this.mContentNameLabel, "mContentNameLabel");
			this.mContentNameLabel.ForeColor = System.Drawing.Color.Black;
			this.mContentNameLabel.Name = "mContentNameLabel";
			this.mContentNameLabel.UseMnemonic = false;
			this.mContentNameLabel.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.mContentNameLabel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.mContentNameLabel.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// mHorizontalDivider
			// 
			this.mHorizontalDivider.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(200)))), ((int)(((byte)(210)))));
			resources.ApplyResources(this.mHorizontalDivider, "mHorizontalDivider");
			this.mHorizontalDivider.InitialImage = null;
			this.mHorizontalDivider.Name = "mHorizontalDivider";
			this.mHorizontalDivider.TabStop = false;
			this.mHorizontalDivider.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.mHorizontalDivider.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.mHorizontalDivider.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// mThumbnail
			// 
			this.mThumbnail.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(235)))), ((int)(((byte)(247)))));
			this.mThumbnail.ErrorImage = global::Sims3Launcher.Properties.Resources.placeholder_thumbnail;
			resources.ApplyResources(this.mThumbnail, "mThumbnail");
			this.mThumbnail.InitialImage = global::Sims3Launcher.Properties.Resources.placeholder_thumbnail;
			this.mThumbnail.Name = "mThumbnail";
			this.mThumbnail.TabStop = false;
			this.mThumbnail.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.mThumbnail.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.mThumbnail.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(200)))), ((int)(((byte)(210)))));
			resources.ApplyResources(this.pictureBox2, "pictureBox2");
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.TabStop = false;
			this.pictureBox2.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.pictureBox2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.pictureBox2.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// mVerticalDivider1
			// 
			this.mVerticalDivider1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(179)))), ((int)(((byte)(200)))), ((int)(((byte)(210)))));
			resources.ApplyResources(this.mVerticalDivider1, "mVerticalDivider1");
			this.mVerticalDivider1.Name = "mVerticalDivider1";
			this.mVerticalDivider1.TabStop = false;
			this.mVerticalDivider1.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.mVerticalDivider1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.mVerticalDivider1.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// mCheckBox
			// 
			resources.ApplyResources(this.mCheckBox, "mCheckBox");
			this.mCheckBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(235)))), ((int)(((byte)(247)))));
			this.mCheckBox.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_check_off;
			this.mCheckBox.FlatAppearance.BorderSize = 0;
			this.mCheckBox.Name = "mCheckBox";
			this.mCheckBox.TabStop = false;
			this.mCheckBox.UseVisualStyleBackColor = false;
			this.mCheckBox.MouseLeave += new System.EventHandler(this.mCheckBox_MouseLeave);
			this.mCheckBox.MouseEnter += new System.EventHandler(this.mCheckBox_MouseEnter);
			this.mCheckBox.CheckedChanged += new System.EventHandler(this.mCheckBox_CheckedChanged);
			// 
			// mLeftShadow
			// 
			this.mLeftShadow.BackColor = System.Drawing.Color.Transparent;
			this.mLeftShadow.BackgroundImage = global::Sims3Launcher.Properties.Resources.launcher_table_row_leftshadow1;
			resources.ApplyResources(this.mLeftShadow, "mLeftShadow");
			this.mLeftShadow.Name = "mLeftShadow";
			this.mLeftShadow.TabStop = false;
			this.mLeftShadow.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.mLeftShadow.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.mLeftShadow.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			// 
			// BaseContentControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(210)))), ((int)(((byte)(235)))), ((int)(((byte)(247)))));
			this.Controls.Add(this.mHorizontalDivider);
			this.Controls.Add(this.mTypeLabel);
			this.Controls.Add(this.mContentNameLabel);
			this.Controls.Add(this.mThumbnail);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.mVerticalDivider1);
			this.Controls.Add(this.mCheckBox);
			this.Controls.Add(this.mLeftShadow);
			resources.ApplyResources(this, "$this");
			this.Name = "BaseContentControl";
			this.MouseLeave += new System.EventHandler(this.BaseContentControl_MouseLeave);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.BaseContentControl_Paint);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.BaseContentControl_MouseClick);
			this.MouseEnter += new System.EventHandler(this.BaseContentControl_MouseEnter);
			((System.ComponentModel.ISupportInitialize)(this.mHorizontalDivider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mThumbnail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mVerticalDivider1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mLeftShadow)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Class Properties

		[
			Category(@"Downpour-nyd"),
			Browsable(true),
			DefaultValue(null),
			RefreshProperties(RefreshProperties.Repaint),
			DesignOnly(true),
		]
		internal InstalledItem ContentItem
		{
			get
			{
				return mContentItem;
			}

			// A null value is ignored, so the previous item stays attached. The old item's four
			// handlers are removed before the new item's are added, so only one item ever drives
			// this row, and reassigning the same item does not double its handlers.
			set
			{
				if (value == null)
				{
					return;
				}

				if (mContentItem != null)
				{
					mContentItem.OnThumbnailAssign -= new ContentItemBase.ThumbnailAssignHandler(mItem_OnThumbnailAssign);
					mContentItem.OnStatusChange -= new ContentItemBase.StatusChangeHandler(mItem_OnStatusChange);
					mContentItem.OnCheckedChange -= new ContentItemBase.CheckedChangeHandler(mItem_OnCheckedChange);
					mContentItem.OnSelectedChange -= new ContentItemBase.SelectedChangeHandler(mItem_OnSelectedChange);
				}

				mContentItem = value;

				mContentItem.OnThumbnailAssign += new ContentItemBase.ThumbnailAssignHandler(mItem_OnThumbnailAssign);
				mContentItem.OnStatusChange += new ContentItemBase.StatusChangeHandler(mItem_OnStatusChange);
				mContentItem.OnCheckedChange += new ContentItemBase.CheckedChangeHandler(mItem_OnCheckedChange);
				mContentItem.OnSelectedChange += new ContentItemBase.SelectedChangeHandler(mItem_OnSelectedChange);

				// Pushes the new item's name, type, checked state and status into the controls at
				// once instead of waiting for the item's next event.
				RefreshUI();
			}
		}

		/// <summary>
		/// Logically set or clear the checkbox.
		/// </summary>
		internal bool Checked
		{
			get
			{
				return mCheckBox.Checked;
			}

			// Setting the checkbox raises its CheckedChanged event when the value actually
			// changes, so a change made in code is also reported through mCheckBox_CheckedChanged.
			set
			{
				mCheckBox.Checked = value;
			}
		}

		#endregion

		public BaseContentControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// InitializeComponent must run first, because the calls below use the controls it
			// creates.
			DoubleBuffered = AppManager.UseDoubleBuffering;
			// Apply manager screen's ambient propertie to the UI
			AppManager.Instance.SetAmbientFont(this);

			//hack for the fun hover checkbox problem in the content ui screens
			Utils.SetMaskForCheckBox(this.mCheckBox);
		}

		#region Inherited methods

		/// <summary>
		/// To make sure that Keyboard notification come to this control even when
		/// modifier keys like shift, alt etc are pressed.
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		protected override bool IsInputKey(Keys keyData)
		{
			// Masking with KeyCode drops the modifier bits, so for example Shift+Tab reduces to
			// Tab and is still treated as an input key.
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Tab:
				case Keys.Left:
				case Keys.Up:
				case Keys.Right:
				case Keys.Down:
					return true;
				default:
					return base.IsInputKey(keyData);
			}
		}

		#endregion

		private void RefreshUI()
		{
			if (mContentItem == null)
				return;

			// The control takes the item's Key as its Name.
			this.Name = mContentItem.Key;
			Checked = mContentItem.Checked;

			// Pattern items show the localized pattern label instead of their own content name.
			if (ContentType.kPattern == mContentItem.Type)
			{
				mContentNameLabel.Text = Strings.kContentType_Pattern;
			}
			else
				mContentNameLabel.Text = mContentItem.ContentName;
			// Only CASPart and Object items use a subtype string, and only when SubType is
			// nonzero; a CASPart with SubType 0 falls back to the plain type string.
			if ((mContentItem.Type == ContentType.kCASPart) 
				|| (mContentItem.Type == ContentType.kObject))
			{
				if (mContentItem.SubType != 0)
					mTypeLabel.Text = LocaleUtils.GetContentSubTypeString(mContentItem.Type, mContentItem.SubType);
				else
					mTypeLabel.Text = LocaleUtils.GetContentTypeString(mContentItem.Type);
			}
			else
				mTypeLabel.Text = LocaleUtils.GetContentTypeString(mContentItem.Type);

			SetStatus(mContentItem.CurStatus, mContentItem.Selected);
		}

		private void SetBackColor(Color newBackColor)
		{
			this.BackColor = newBackColor;
			// We don't want image on the CheckBox. So explicitly setting the BackColor.
			mCheckBox.BackColor = newBackColor;
			// We don't want image on the thumbnail. So explicitly setting the BackColor.
			mThumbnail.BackColor = newBackColor;

			mContentNameLabel.BackColor = newBackColor;
			mTypeLabel.BackColor = newBackColor;
		}

		private void SetForeColor(Color newForeColor)
		{
			mContentNameLabel.ForeColor = newForeColor;
			mTypeLabel.ForeColor = newForeColor;
		}

		private void SetStatus(ContentItemBase.Status curStatus, bool bSelected)
		{
			// These defaults apply to any status other than success or failure; the switch below
			// overrides them.
			Color newBackColor = (bSelected ? BaseGenericControl.kSelectedBackColor : BaseGenericControl.kDefaultBackColor);
			Color newForeColor = BaseGenericControl.kDefaultTextColor;
			Image checkedImage = Resources.launcher_check_on;
			Image uncheckedImage = Resources.launcher_check_off;
			Image leftShadow = (bSelected ? mDownLeftShadow : mDefaultLeftShadow);

			switch (curStatus)
			{
				case ContentItemBase.Status.kSuccess:
					newBackColor = ( 
						bSelected ? 
						BaseGenericControl.kSelectedBackColor :
						BaseGenericControl.kSuccessBackColor);
					newForeColor = BaseGenericControl.kSuccessTextColor;

					// The thumbnail region is set only once, while it is still null, and the
					// default branch clears it again.
					if (mThumbnail.Region == null)
						Utils.SetRegion(mThumbnail, AppManager.RegionId.kRegion_TableRowScreen);
					break;

				// For failure, a selected row gets the failure background and the error shadow
				// rather than the selection colour, and an unselected row keeps the default
				// background.
				case ContentItemBase.Status.kFailure:
					newBackColor = (bSelected ?
						BaseGenericControl.kFailureBackColor :
						BaseGenericControl.kDefaultBackColor);
					newForeColor = BaseGenericControl.kFailureTextColor;
					leftShadow = (bSelected ? mDownErrorLeftShadow : mDefaultLeftShadow);

					if (mThumbnail.Region == null)
						Utils.SetRegion(mThumbnail, AppManager.RegionId.kRegion_TableRowScreen);
					break;

				default:
					{
						if (mThumbnail.Region != null)
							mThumbnail.Region = null;
						break;
					}
			}

			mLeftShadow.BackgroundImage = leftShadow;
			SetBackColor(newBackColor);
			SetForeColor(newForeColor);

			// The checkbox image is read from the checkbox's current state, so callers must update
			// Checked before calling SetStatus, as mItem_OnCheckedChange does.
			mCheckBox.Image = (mCheckBox.Checked ? checkedImage : uncheckedImage);
		}

		/// <summary>
		/// Check if the Checkbox is disabled for Input.
		/// </summary>
		/// <returns></returns>
		private bool IsUserInputEnabled()
		{
			// Returns false when there is no item or its status is disabled or success; this flag
			// is passed to the Utils checkbox helpers.
			return ((mContentItem != null) && (mContentItem.CurStatus != ContentItemBase.Status.kDisabled) && (ContentItemBase.Status.kSuccess != mContentItem.CurStatus));
		}

		/// <summary>
		/// Notification when the content item is Selected / deselected.
		/// </summary>
		/// <param name="sender"></param>
		private void mItem_OnSelectedChange(object sender)
		{
			// Make sure we got notification for the correct content item.
			if ((mContentItem != null) && mContentItem.Equals(sender))
			{
				// Unlike the other item handlers, this one reacts only when the sender is the item
				// currently shown.
				SetStatus(mContentItem.CurStatus, mContentItem.Selected);
			}
		}

		/// <summary>
		/// Notification when the content item has assigned a new thumbnail
		/// </summary>
		/// <param name="sender"></param>
		private void mItem_OnThumbnailAssign(object sender)
		{
			if (mContentItem != null)
			{
				this.SuspendLayout();
				mThumbnail.Image = mContentItem.Thumbnail;
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Notification when the content item is checked / unchecked.
		/// </summary>
		/// <param name="sender"></param>
		private void mItem_OnCheckedChange(object sender)
		{
			if (mContentItem != null)
			{
				this.SuspendLayout();
				// The checked state is copied before SetStatus so that the checkbox image picked
				// there matches it.
				Checked = mContentItem.Checked;
				SetStatus(mContentItem.CurStatus, mContentItem.Selected);
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Notification when the content item status has changed.
		/// </summary>
		/// <param name="sender"></param>
		private void mItem_OnStatusChange(object sender)
		{
			if (mContentItem != null)
			{
				this.SuspendLayout();
				SetStatus(mContentItem.CurStatus, mContentItem.Selected);
				this.ResumeLayout();
			}
		}

		/// <summary>
		/// Every repaint copies the item's checked state and thumbnail back into the controls. With
		/// no item attached, the row shows unchecked and without a thumbnail; the resulting
		/// CheckedChanged does nothing because there is no item.
		/// </summary>
		private void BaseContentControl_Paint(object sender, PaintEventArgs e)
		{
			if (mContentItem != null)
			{
				Checked = mContentItem.Checked;
				mThumbnail.Image = mContentItem.Thumbnail;
			}
			else
			{
				Checked = false;
				mThumbnail.Image = null;
			}
		}

		/// <summary>
		/// Handle the Event when cursor enters Checkbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mCheckBox_MouseEnter(object sender, EventArgs e)
		{
			Utils.HandleCheckBoxMouseEnter(sender, e, IsUserInputEnabled());
			// Forwarding to the row handler keeps the row highlighted while the pointer is over
			// the checkbox.
			BaseContentControl_MouseEnter(sender, e);
		}

		/// <summary>
		/// Handle the Event when cursor leaves Checkbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mCheckBox_MouseLeave(object sender, EventArgs e)
		{
			Utils.HandleCheckBoxMouseLeave(sender, e, IsUserInputEnabled());
			BaseContentControl_MouseLeave(sender, e);
		}

		/// <summary>
		/// Handle the Event when checkbox is checked.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (mContentItem != null)
			{
				Utils.HandleCheckBoxCheckChanged(sender, e, IsUserInputEnabled());

				// Notify the Main App that user has checked this content item.
				InvokeOnItemCheckedEvent(mContentItem, Checked);
			}
		}

		/// <summary>
		/// Handle the mouse click event for the content item which updates the 
		/// selection of the content item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BaseContentControl_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The modifiers are compared for exact equality, so Shift+Ctrl passes false for
				// both flags, and Shift alone passes true, false.
				InvokeOnItemClickedEvent(mContentItem, (Control.ModifierKeys == Keys.Shift), (Control.ModifierKeys == Keys.Control));
			}
		}

		/// <summary>
		/// Indicate that the mouse is hovering over this content item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BaseContentControl_MouseEnter(object sender, EventArgs e)
		{
			// Only unselected, unchecked rows change on hover. Failure rows take the failure
			// background and the error shadow. The text colour is left as it is, and MouseLeave
			// restores everything through SetStatus.
			if ((mContentItem != null) && (!mContentItem.Selected) && (!mContentItem.Checked))
			{
				if (mContentItem.CurStatus == ContentItemBase.Status.kFailure)
				{
					SetBackColor(BaseGenericControl.kFailureBackColor);
					mLeftShadow.BackgroundImage = mDownErrorLeftShadow;
				}
				else
				{
					SetBackColor(BaseGenericControl.kHighlightedBackColor);
					mLeftShadow.BackgroundImage = mDefaultLeftShadow;
				}
			}
		}

		/// <summary>
		/// Indicate that the mouse has left this content item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BaseContentControl_MouseLeave(object sender, EventArgs e)
		{
			// This restores the SetStatus colours, so an unselected, unchecked success row keeps
			// its success background after hover.
			if ((mContentItem != null) && (!mContentItem.Selected) && (!mContentItem.Checked))
			{
				SetStatus(mContentItem.CurStatus, mContentItem.Selected);
			}
		}


	}
}
