using System.Drawing;
using System.Windows.Forms;

namespace Sims3Launcher.UI.Controls
{
	/// <summary>
	/// Shared base for content-list rows: holds the state colors and left-shadow images, and
	/// forwards item clicks and check changes to whoever subscribed.
	/// </summary>
	public class BaseGenericControl : UserControl
	{
		#region declarations

		protected static readonly Color kDefaultTextColor = Color.FromArgb ((int)((byte)0), (int)((byte)0), (int)((byte)0));
		protected static readonly Color kDefaultBackColor = Color.FromArgb ((int)((byte)210), (int)((byte)235), (int)((byte)247));

		protected static readonly Color kSuccessBackColor = BaseGenericControl.kDefaultBackColor;
		protected static readonly Color kSuccessTextColor = Color.FromArgb ((int)((byte)122), (int)((byte)150), (int)((byte)168));

		protected static readonly Color kFailureBackColor = Color.FromArgb ((int)((byte)255), (int)((byte)219), (int)((byte)219));
		/// <summary>
		/// Failure rows reuse the success text color, so only the back color tells the two states
		/// apart.
		/// </summary>
		protected static readonly Color kFailureTextColor = BaseGenericControl.kSuccessTextColor;

		protected static readonly Color kSelectedBackColor = Color.FromArgb ((int)((byte)254), (int)((byte)248), (int)((byte)180));
		protected static readonly Color kHighlightedBackColor = Color.FromArgb ((int)((byte)230), (int)((byte)244), (int)((byte)251));

		/// <summary>
		/// Instance fields, so each row holds its own references to the shadow images.
		/// </summary>
		protected Image mDefaultLeftShadow = Properties.Resources.launcher_table_row_leftshadow;
		protected Image mDownLeftShadow = Properties.Resources.launcher_table_row_leftshadow_down;
		protected Image mDownErrorLeftShadow = Properties.Resources.launcher_table_row_leftshadow_downerror;

		internal event ItemClickedHandler OnItemClicked;
		internal delegate void ItemClickedHandler (ContentItemBase item, bool bShift, bool bCtrl);

		internal event ItemCheckedHandler OnItemChecked;
		internal delegate void ItemCheckedHandler (ContentItemBase item, bool bChecked);
		#endregion


		/// <summary>
		/// Shift and Ctrl are passed through so handlers can treat the click as a range or toggle
		/// selection.
		/// </summary>
		protected void InvokeOnItemClickedEvent (ContentItemBase item, bool bShift, bool bCtrl)
		{
			// With no subscribers the event is null, so raising it is skipped rather than
			// throwing.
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
