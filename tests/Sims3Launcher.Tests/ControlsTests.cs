/*
 * Drives two controls on the launcher's UI thread. The media description dialog keeps OK disabled
 * until the description has text, and CustomScrollbar's wheel handling keeps Value inside its
 * range.
 */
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
                    // AcceptButton is the dialog's OK button, and it starts disabled while the
                    // description is empty.
                    Button ok = (Button)dialog.AcceptButton;
                    Assert.False(ok.Enabled);

                    // boxes[0] is the name box and boxes[1] the description box, in the order they
                    // sit in Controls.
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
        public void ScrollbarKeepsItsThumbAndValueWithinItsRange()
        {
            mLauncher.OnUI(() =>
            {
                using (CustomScrollbar bar = new CustomScrollbar())
                {
                    bar.Height = 300;
                    bar.Minimum = 10;
                    bar.Maximum = 110;
                    bar.LargeChange = 10;
                    bar.Value = 10;
                    // With Value at Minimum, the thumb sits at the top, offset 0.
                    Assert.Equal(0, Launcher.Field<int>(bar, "moThumbTop"));

                    // The wheel turned far up, then far down.
                    bar.CustomScrollbar_MouseWheel(bar, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 6000));
                    Assert.Equal(10, bar.Value);
                    bar.CustomScrollbar_MouseWheel(bar, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -6000));
                    // Scrolling down stops at 100, which is Maximum 110 minus LargeChange 10, the
                    // last value that still shows a full page.
                    Assert.Equal(100, bar.Value);

                    // A list that fits leaves nothing to scroll.
                    bar.Maximum = 20;
                    bar.CustomScrollbar_MouseWheel(bar, new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
                    Assert.Equal(100, bar.Value);
                }
            });
        }
    }
}
