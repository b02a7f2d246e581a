/*
 * Tests the Downloads and Installed panels through the launcher's real form. WritePack drops small
 * packs into the imports folder. The tests click navigation buttons, wait for rows, queue a pack
 * as a command, answer the dialogs that follow, and check the help button and the content-type
 * filter. Files written to shared folders are removed or restored in finally blocks, because the
 * launcher lives for the whole run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sims3Launcher.Localization;
using Sims3Launcher.UI;
using Sims3Launcher.UI.Controls;
using Xunit;

namespace Sims3Launcher.Tests
{
    [Collection("Launcher")]
    public class PanelsTests
    {
        private readonly LauncherFixture mLauncher;

        public PanelsTests(LauncherFixture launcher)
        {
            mLauncher = launcher;
        }

        private static string WritePack(string name, ContentType type)
        {
            // An 8×8 PNG in a temp file serves as both the pack's content file and its thumbnail.
            string png = Path.GetTempFileName();
            using (Bitmap bitmap = new Bitmap(8, 8))
            {
                bitmap.Save(png, System.Drawing.Imaging.ImageFormat.Png);
            }
            // The pack is written straight into ImportsFolder, the folder the Downloads panel
            // lists.
            string path = Path.Combine(ContentManager.Instance.ImportsFolder, name + ".Sims3Pack");
            Sims3Pack pack = new Sims3Pack();
            Assert.True(pack.Open(path, Sims3Pack.AccessMode.kWriteAccess));
            pack.DisplayName = name;
            pack.ExportType = type;
            Assert.True(pack.AddFile(png, Guid.NewGuid().ToString(), type));
            Assert.True(pack.AddThumbnail(png, Guid.NewGuid().ToString()));
            Assert.True(pack.GenerateArchiveFile());
            pack.Close();
            return path;
        }

        private List<string> DownloadRows()
        {
            // Each row becomes "name|type", for example "Test House|kLot", so tests can compare
            // plain strings.
            return mLauncher.OnUI(() => mLauncher.Rows<BaseTransferControl>().Where(row => row.Visible && row.TransferItem != null)
                .Select(row => row.TransferItem.ContentName + "|" + row.TransferItem.Type).ToList());
        }

        [Fact]
        public void DownloadsPanelListsThePacksOfItsFolderAndOnesAddedLater()
        {
            string chair = WritePack("Test Chair", ContentType.kObject);
            string house = WritePack("Test House", ContentType.kLot);
            string copy = Path.Combine(ContentManager.Instance.ImportsFolder, "Copied Chair.Sims3Pack");
            try
            {
                mLauncher.Click("mContentButton");
                // The test waits on the house, then checks the chair once, since both were written
                // before the click.
                mLauncher.WaitFor(() => DownloadRows().Contains("Test House|kLot"));
                Assert.Contains("Test Chair|kObject", DownloadRows());

                // The folder is watched: a pack copied in while the launcher runs is listed too.
                File.Copy(chair, copy);
                // The copy has the same display name and type, so "Test Chair|kObject" appears
                // twice.
                mLauncher.WaitFor(() => DownloadRows().Count(row => row == "Test Chair|kObject") == 2);
            }
            finally
            {
                File.Delete(chair);
                File.Delete(house);
                File.Delete(copy);
            }
        }

        [Fact]
        public void PackGivenToTheLauncherIsInstalledThroughTheGameAndTheDiscCheckRefuses()
        {
            string pack = WritePack("Test Pattern", ContentType.kPattern);
            try
            {
                // A command like a second start's: the launcher shows Downloads and asks the game
                // to install the pack, and the game's launch stops at the disc check.
                AppManager.Instance.AddCommandToQueue(new CommandMessageData(new string[] { pack }));
                // The message box that appears reports the missing disc, and OK closes it.
                Assert.Equal(Strings.kError_DiscAuthenticationFailureNoDisc, mLauncher.Answer(DialogResult.OK));
                // The command also switched to Downloads, which shows as its nav button being
                // checked.
                Assert.True(mLauncher.OnUI(() => Launcher.Field<NavButtonControl>(mLauncher.Form, "mContentButton").Checked));
            }
            finally
            {
                File.Delete(pack);
            }
        }

        [Fact]
        public void InstalledPanelListsTheInstalledItemsAndUninstallStopsAtTheDiscCheck()
        {
            // RefreshInstalledContent reads installed.txt in DBCacheFolder, and the earlier
            // contents are kept so they can be restored.
            string cache = Path.Combine(ContentManager.Instance.DBCacheFolder, "installed.txt");
            string kept = File.Exists(cache) ? File.ReadAllText(cache) : null;
            // Tab-separated lines hold an id, a type name, two numbers and a display name; here
            // they give one object and one sim.
            File.WriteAllText(cache, "0x00000000000000A1\tobject\t0\t1\tTest Sofa\n0x00000000000000A2\tsim\t0\t1\tTest Sim\n");
            try
            {
                // With the setting on, the panel's first showing warns about it first.
                AppSettings.Instance.CustomContentDisabled = false;
                // Reloads the installed list from the file just written, before the panel is
                // shown.
                ContentManager.Instance.RefreshInstalledContent();
                mLauncher.Click("mContentManagerButton");
                Func<List<string>> rows = () => mLauncher.OnUI(() => mLauncher.Rows<BaseContentControl>()
                    .Where(row => row.Visible && row.ContentItem != null).Select(row => row.ContentItem.ContentName).ToList());
                mLauncher.WaitFor(() => rows().Contains("Test Sim"));
                Assert.Contains("Test Sofa", rows());

                mLauncher.Click("mBtnSelectAll");
                mLauncher.Click("mBtnUninstall");
                // The first dialog asks to confirm the uninstall, and the second reports that the
                // disc check refused.
                Assert.Equal(Strings.kPrompt_ConfirmUninstall, mLauncher.Answer(DialogResult.OK));
                Assert.Equal(Strings.kError_DiscAuthenticationFailureNoDisc, mLauncher.Answer(DialogResult.OK));
            }
            finally
            {
                if (kept == null)
                {
                    File.Delete(cache);
                }
                else
                {
                    File.WriteAllText(cache, kept);
                }
                // Reloading from the restored file gives later tests the earlier list.
                ContentManager.Instance.RefreshInstalledContent();
            }
        }

        [Fact]
        public void HelpHandsThePanelsPageToTheShell()
        {
            // stubs/explorer.exe stands in for the shell and notes what it was given.
            string shellLog = Path.Combine(Path.GetTempPath(), "explorer.log");
            // PATH is saved for restoring afterwards. The stubs folder is put first, so explorer
            // is found there before any other copy.
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("EXPLORER_LOG", shellLog);
            Environment.SetEnvironmentVariable("PATH", ExchangeServerFixture.StubsFolder() + Path.PathSeparator + path);
            try
            {
                mLauncher.Click("mContentButton");
                Control help = Launcher.Field<Control>(Launcher.Field<DownloadPanelView>(mLauncher.Form, "mDownloadPanelView"), "mHelpButton");
                // OnClick is protected, so it is called through reflection on the UI thread.
                mLauncher.OnUI(() => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(help, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) }));
                mLauncher.WaitFor(() => File.Exists(shellLog));
                // The single log line must be "open" followed by a path ending at the Downloads
                // panel's help page.
                Assert.Matches("^open .*HelpPages.*DownloadPanelHelp.html$", File.ReadAllText(shellLog).Trim());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                // Setting the variable to null removes it from the environment.
                Environment.SetEnvironmentVariable("EXPLORER_LOG", null);
                File.Delete(shellLog);
            }
        }

        [Fact]
        public void TabsFilterByContentType()
        {
            // The All tab passes kUnknown; households and CAS parts go under Sims, room and
            // save-game presets under Objects, color presets under Patterns.
            Func<ContentType, uint, InstalledItem> item = (type, subType) =>
            {
                InstalledItem installed = new InstalledItem("name", "id", true);
                installed.Type = type;
                installed.SubType = subType;
                return installed;
            };
            // kUnknown, the All tab's filter, matches any type, here a lot.
            Assert.True(Utility.DoesFilterMatch(ContentType.kUnknown, item(ContentType.kLot, 0)));
            Assert.True(Utility.DoesFilterMatch(ContentType.kSim, item(ContentType.kHousehold, 0)));
            // A preset with subtype 2 counts under Objects, while subtype 0 counts under Patterns.
            Assert.True(Utility.DoesFilterMatch(ContentType.kObject, item(ContentType.kPreset, 2)));
            Assert.True(Utility.DoesFilterMatch(ContentType.kPattern, item(ContentType.kPreset, 0)));
            // Filters that name a different group reject the item.
            Assert.False(Utility.DoesFilterMatch(ContentType.kObject, item(ContentType.kLot, 0)));
            Assert.False(Utility.DoesFilterMatch(ContentType.kLot, item(ContentType.kSim, 0)));
        }
    }
}
