using System.Linq;
using System.Windows.Forms;
using Sims3Launcher.UI.Controls;
using Xunit;

namespace Sims3Launcher.Tests
{
    [Collection("Launcher")]
    public class ControlsTests
    {
        private readonly LauncherFixture mLauncher;

        public ControlsTests(LauncherFixture launcher)
        {
            mLauncher = launcher;
        }

        [Fact]
        public void MediaDescriptionNeedsANameAndADescription()
        {
            mLauncher.OnUI(() =>
            {
                using (MediaDescriptionDialog dialog = new MediaDescriptionDialog("clip", "", null))
                {
                    Button ok = (Button)dialog.AcceptButton;
                    Assert.False(ok.Enabled);

                    TextBox[] boxes = dialog.Controls.OfType<TextBox>().ToArray();
                    boxes[1].Text = "at the fair";
                    Assert.True(ok.Enabled);
                    Assert.Equal("at the fair", dialog.DescText);

                    // The name becomes a file name, so the characters a file name cannot hold are refused.
                    Assert.Contains('/', ((TSLTextBoxControl)boxes[0]).InvalidChars);
                }
            });
        }
    }
}
