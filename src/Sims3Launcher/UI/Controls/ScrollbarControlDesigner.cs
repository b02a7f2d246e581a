/*
 * Limits how the scrollbar can be resized in the Windows Forms designer, based on the control's
 * AutoSize property read through TypeDescriptor. With AutoSize on, only the top and bottom edges
 * can be dragged, since CustomScrollbar pins its width to the arrow image; otherwise all four
 * edges can be dragged.
 */
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace Sims3Launcher.UI.Controls
{
    internal class ScrollbarControlDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                SelectionRules rules = base.SelectionRules;
                PropertyDescriptor descriptor = TypeDescriptor.GetProperties(Component)["AutoSize"];
                // Without an AutoSize property, the base rules are returned unchanged.
                if (descriptor != null)
                {

                    bool bAutoSize = (bool)descriptor.GetValue(Component);
                    if (bAutoSize)
                    {
                        rules = SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.TopSizeable | SelectionRules.BottomSizeable;
                    }
                    else
                    {
                        rules = SelectionRules.Moveable | SelectionRules.Visible | SelectionRules.TopSizeable | SelectionRules.BottomSizeable | SelectionRules.LeftSizeable | SelectionRules.RightSizeable;
                    }
                }
                return rules;
            }
        }
    }
}
