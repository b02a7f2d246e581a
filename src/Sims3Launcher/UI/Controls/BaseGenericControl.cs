/*
 * Base control that gives derived list controls one shared color palette, row shadow images and
 * two events for item clicks and check changes. Derived controls raise the events through the
 * protected invoke methods rather than directly.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Sims3Launcher.UI.Controls
{
	public class BaseGenericControl : UserControl
	{
		#region declarations

		protected static readonly Color kDefaultTextColor = Color.FromArgb (0, 0, 0);
		protected static readonly Color kDefaultBackColor = Color.FromArgb (210, 235, 247);

		/// <summary>
		/// Success rows keep the default background and differ only in text color.
		/// </summary>
		protected static readonly Color kSuccessBackColor = BaseGenericControl.kDefaultBackColor;
		protected static readonly Color kSuccessTextColor = Color.FromArgb (122, 150, 168);

		protected static readonly Color kFailureBackColor = Color.FromArgb (255, 219, 219);
		/// <summary>
		/// Failure rows share the success text color and are told apart only by background.
		/// </summary>
		protected static readonly Color kFailureTextColor = BaseGenericControl.kSuccessTextColor;

		protected static readonly Color kSelectedBackColor = Color.FromArgb (254, 248, 180);
		protected static readonly Color kHighlightedBackColor = Color.FromArgb (230, 244, 251);

		/// <summary>
		/// Instance fields, so each control gets its own references from the resources at
		/// construction.
		/// </summary>
		protected Image mDefaultLeftShadow = Properties.Resources.launcher_table_row_leftshadow;
		protected Image mDownLeftShadow = Properties.Resources.launcher_table_row_leftshadow_down;
		protected Image mDownErrorLeftShadow = Properties.Resources.launcher_table_row_leftshadow_downerror;

		internal event ItemClickedHandler OnItemClicked;
		internal delegate void ItemClickedHandler (ContentItemBase item, bool bShift, bool bCtrl);

		internal event ItemCheckedHandler OnItemChecked;
		internal delegate void ItemCheckedHandler (ContentItemBase item, bool bChecked);
		#endregion


		protected void InvokeOnItemClickedEvent (ContentItemBase item, bool bShift, bool bCtrl)
		{
			// Raising an event with no subscribers would throw a NullReferenceException, so it is
			// skipped.
			if (null != OnItemClicked)
				OnItemClicked(item, bShift, bCtrl);
		}

		protected void InvokeOnItemCheckedEvent (ContentItemBase item, bool bChecked)
		{
			if (null != OnItemChecked)
				OnItemChecked (item, bChecked);
		}
	}
}
