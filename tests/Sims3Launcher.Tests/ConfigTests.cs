/*
 * Checks Config.GetEntry and GetEntryAsBool against the launcher's own ini file and against an ini
 * file named by path. A missing section, key or file gives back the caller's default.
 */
using System.IO;
using Sims3Launcher;
using Xunit;

namespace Sims3Launcher.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ReadsTheLauncherConfigFile()
        {
            // Only Default.ini next to the executable can give these.
            Assert.StartsWith("http://127.0.0.1:", Config.GetEntry("SimsMedievalLauncher", "ExchangeServerURL", "none"));
            Assert.Equal("Screenshots", Config.GetEntry("videorecording", "snapshotsfolder", "none"));
            // A key that is absent from a section that does exist still yields the caller's
            // default, unchanged.
            Assert.Equal("def", Config.GetEntry("SimsMedievalLauncher", "NoSuchKey", "def"));
        }

        [Fact]
        public void TheLauncherConfigLeavesSecurityOn()
        {
            // No entry: the caller's default decides, so DrmController's true stays.
            Assert.False(Config.GetEntryAsBool("Config", "Security", false));
            // Together with the line above, this shows that Security has no entry, because each
            // default comes back as given.
            Assert.True(Config.GetEntryAsBool("Config", "Security", true));
        }

        [Fact]
        public void ReadsANamedFile()
        {
            string iniFile = Path.GetTempFileName();
            // The value is read past the leading ';' line, and the spaces around '=' are not part
            // of it.
            File.WriteAllText(iniFile, "; note\n[Version]\nGameVersion = 1.2.3.4\n");
            try
            {
                Assert.Equal("1.2.3.4", Config.GetEntry(iniFile, "Version", "GameVersion", "0.0.0.0"));
                Assert.Equal("0.0.0.0", Config.GetEntry(iniFile, "Other", "GameVersion", "0.0.0.0"));
            }
            finally
            {
                File.Delete(iniFile);
            }
            // After the file is deleted, the lookup gives the default instead of an earlier read.
            Assert.Equal("0.0.0.0", Config.GetEntry(iniFile, "Version", "GameVersion", "0.0.0.0"));
        }
    }
}
