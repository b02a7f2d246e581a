using System.Windows.Forms;
using System.ComponentModel;

namespace Sims3Launcher.UI.Controls
{
	public partial class CustomToolTip : ToolTip
	{
		public CustomToolTip()
		{
			InitializeComponent();
		}

		public CustomToolTip(IContainer container)
		{
			// Required for Windows.Forms Class Composition Designer support
			container.Add(this);

			InitializeComponent();
		}

		/// <summary>
		/// Wired in InitializeComponent, so both constructors get this filter. It hides tips for
		/// disabled controls.
		/// </summary>
		private void CustomToolTip_Popup(object sender, PopupEventArgs e)
		{
			Control controlToolTipBelongTo = e.AssociatedControl;

			if (controlToolTipBelongTo.Enabled == false)
			{
				// Don't display tool tips on disabled UI elements					
				e.Cancel = true;
				return;
			}
		}
	}
}
