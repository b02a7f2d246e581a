using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    public class DefaultSettingsTests
    {
        [Fact]
        public void ReadsTheEmbeddedFile()
        {
            // Only the embedded file can give these; a missing resource would return the defaults.
            Assert.StartsWith(@"SOFTWARE\", DefaultSettings.GetSetting("BGKeyRoot", "none"));
        }

        [Fact]
        public void UnknownOrEmptyKeyGivesTheDefault()
        {
            Assert.Equal("def", DefaultSettings.GetSetting("NoSuchKey", "def"));
            Assert.Equal("def", DefaultSettings.GetSetting(string.Empty, "def"));
        }
    }
}
