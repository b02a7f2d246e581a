using System.Windows.Forms;

namespace Sims3Launcher.UI.Controls
{
    /// <summary>
    /// Holds a list's row controls one under the other. VirtualFlowLayoutControl binds the rows
    /// and scrolls them itself, so the rows never wrap into a second column.
    /// </summary>
    public class TSLFlowLayoutPanel : FlowLayoutPanel
    {
        public TSLFlowLayoutPanel()
        {
            this.DoubleBuffered = AppManager.UseDoubleBuffering;
            this.FlowDirection = FlowDirection.TopDown;
            this.WrapContents = false;
        }
    }
}
