/*
 * Checks how GenerateSizeString picks GB, MB or KB, and that it returns an empty string while the
 * item is downloading.
 */
using Sims3Launcher.Localization;
using Xunit;

namespace Sims3Launcher.Tests
{
    public class LocaleUtilsTests
    {
        [Fact]
        public void SizeStringsPickTheirUnitAndHideWhilePending()
        {
            float oneAndHalf = 1.5f;
            // 1610612736 is 1.5 × 1024³, formatted with "F" in the current culture, so the
            // expected text follows the machine's decimal separator.
            Assert.Equal(oneAndHalf.ToString("F") + " " + Strings.kFileSizeUnit_Gigabyte, LocaleUtils.GenerateSizeString(1610612736, TransferState.kReadyToInstall));
            Assert.Equal(oneAndHalf.ToString("F") + " " + Strings.kFileSizeUnit_Megabyte, LocaleUtils.GenerateSizeString(1572864, TransferState.kReadyToInstall));
            // 1048575 is one byte under 1 MB, so it shows in KB. 1048575/1024 is 1023.999, shown
            // as 1023, so the figure is cut rather than rounded.
            Assert.Equal("1023 " + Strings.kFileSizeUnit_Kilobyte, LocaleUtils.GenerateSizeString(1048575, TransferState.kReadyToInstall));
            // 10 bytes still shows as 1 KB.
            Assert.Equal("1 " + Strings.kFileSizeUnit_Kilobyte, LocaleUtils.GenerateSizeString(10, TransferState.kReadyToInstall));
            Assert.Equal(string.Empty, LocaleUtils.GenerateSizeString(1048575, TransferState.kDownloading));
        }
    }
}
