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
        public void CheckingATabUnchecksTheOthers()
        {
            mLauncher.OnUI(() =>
            {
                // The panels pick their filter from the one checked tab, and act only on the
                // CheckedChanged of the tab that became checked.
                Panel panel = new Panel();
                TSLTabAll all = new TSLTabAll();
                TSLTabSims sims = new TSLTabSims();
                panel.Controls.Add(all);
                panel.Controls.Add(sims);
                all.Checked = true;

                int checkedEvents = 0;
                sims.CheckedChanged += delegate { if (sims.Checked) checkedEvents++; };
                sims.Checked = true;

                Assert.False(all.Checked);
                Assert.Equal(1, checkedEvents);
            });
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

        [Fact]
        public void ProgressStaysInItsRange()
        {
            mLauncher.OnUI(() =>
            {
                CustomProgressBar bar = new CustomProgressBar();
                bar.Maximum = 100;
                bar.Minimum = 0;
                bar.Value = 150;
                Assert.Equal(100, bar.Value);
                bar.Value = -5;
                Assert.Equal(0, bar.Value);
            });
        }
    }
}
