/*
 * Tests PatchManager against an executable copied into a fresh temporary folder, next to a
 * tab-separated patches.txt. Each test calls Connect and then Refresh before reading PatchList.
 * The install test reads back installed.txt, which the copied program fills with the restart
 * command and the patch names it received. The other tests pass the refreshed list to
 * UpdatesPanelView and Sims3LauncherForm by setting private fields through reflection. Shared
 * singletons and settings are put back in finally blocks, because tests in the Launcher collection
 * share them and do not run in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sims3Launcher;
using Sims3Launcher.Localization;
using Sims3Launcher.UI;
using Sims3Launcher.UI.Controls;
using Xunit;

namespace Sims3Launcher.Tests
{
    /// <summary>
    /// Runs PatchManager against stubs/updatemanager.py, installed as the update manager in a
    /// temporary folder with two patches, one a client update.
    /// </summary>
    [Collection("Launcher")]
    public class PatchManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own random folder, and
        /// Dispose deletes that folder.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PatchManager mPatchMan;
        private readonly LauncherFixture mLauncher;

        public PatchManagerTests(LauncherFixture launcher)
        {
            mLauncher = launcher;
            Directory.CreateDirectory(mDir);
            string exe = Path.Combine(mDir, "eadm-installer.exe");
            // The copy keeps the stand-in's executable bit.
            File.Copy(Path.Combine(ExchangeServerFixture.StubsFolder(), "updatemanager.py"), exe);
            // Each line holds a flag, a name and a description. Only the first line has flag 1,
            // and that is the only patch InstallGamePatches is expected to install. The second
            // patch's description is a URL that must reach its panel row unchanged.
            File.WriteAllText(Path.Combine(mDir, "patches.txt"),
                "1\tGame Update 2\tFixes the game.\n0\tPack Fix\thttp://127.0.0.1:8090/fix.html\n");
            mPatchMan = new PatchManager(exe);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// The handler is attached before RefreshAvailableUpdates so that an event raised early is
        /// still caught. The test fails if no event arrives within 20 seconds. The manager belongs
        /// to this test, so the handler is never detached.
        /// </summary>
        private PatchListChangeEventArgs Refresh()
        {
            PatchListChangeEventArgs result = null;
            ManualResetEvent done = new ManualResetEvent(false);
            mPatchMan.OnPatchListChanged += delegate(object sender, PatchListChangeEventArgs args) { result = args; done.Set(); };
            mPatchMan.RefreshAvailableUpdates();
            Assert.True(done.WaitOne(20000));
            return result;
        }

        [Fact]
        public void InstallHandsThePatchesAndRestartCommandOver()
        {
            Assert.True(mPatchMan.Connect());
            Refresh();

            TSLHost.PatchInstallResponse response;
            // The restart command is passed quoted, with a space in the path, to check that it
            // reaches the program as one argument. Each install call adds one line to
            // installed.txt: the first line holds both patches, the second only the flagged game
            // update.
            Assert.True(mPatchMan.InstallPatches(mPatchMan.PatchList, out response, "\"/opt/my game/L.exe\""));
            Assert.Equal(TSLHost.PatchInstallResponse.kIR_Started, response);
            Assert.True(mPatchMan.InstallGamePatches(out response, "\"/opt/my game/L.exe\""));

            string[] installed = File.ReadAllLines(Path.Combine(mDir, "installed.txt"));
            Assert.Equal("\"/opt/my game/L.exe\"\tGame Update 2\tPack Fix", installed[0]);
            Assert.Equal("\"/opt/my game/L.exe\"\tGame Update 2", installed[1]);
        }

        [Fact]
        public void ThePatchListReachesThePanel()
        {
            Assert.True(mPatchMan.Connect());
            PatchListChangeEventArgs args = Refresh();
            mLauncher.OnUI(() =>
            {
                using (Form form = new Form())
                {
                    UpdatesPanelView panel = new UpdatesPanelView();
                    // The panel's private mPatchMan is set to this test's manager before
                    // PatchListChanged runs against it.
                    typeof(UpdatesPanelView).GetField("mPatchMan", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, mPatchMan);
                    form.Controls.Add(panel);
                    form.CreateControl();

                    panel.PatchListChanged(mPatchMan, args);
                    // Rows are found by name anywhere in the control tree and keep the order of
                    // patches.txt, so rows[1] is the second patch.
                    BaseUpdateControl[] rows = panel.Controls.Find("mPatchLayoutPanel", true)[0].Controls.OfType<BaseUpdateControl>().ToArray();
                    Assert.Equal(2, rows.Length);
                    Assert.Equal("http://127.0.0.1:8090/fix.html", ((SoftwareUpdateData)rows[1].Tag).description);

                    TSLBaseButtonControl updateNow = (TSLBaseButtonControl)panel.Controls.Find("mBtnUpdateNow", true)[0];
                    // Update Now stays disabled until at least one row's check box is ticked.
                    Assert.False(updateNow.Enabled);
                    rows[0].Controls.OfType<CheckBox>().Single().Checked = true;
                    Assert.True(updateNow.Enabled);
                }
            });
        }

        /// <summary>
        /// Only a client update in kPrompt mode should show the prompt. A non-client update, or
        /// kDisabled mode, should show nothing.
        /// </summary>
        [Theory]
        [InlineData(true, SoftwareUpdateMode.kPrompt, 1)]
        [InlineData(false, SoftwareUpdateMode.kPrompt, 0)]
        [InlineData(true, SoftwareUpdateMode.kDisabled, 0)]
        public void OnlyAClientUpdateInPromptModeIsOffered(bool bClientUpdate, SoftwareUpdateMode mode, int prompts)
        {
            Assert.True(mPatchMan.Connect());
            Refresh();

            // Sims3LauncherForm reads the PatchManager.Instance singleton, so its private list is
            // swapped for this test's list. The original list is restored in finally so other
            // tests see it unchanged.
            FieldInfo listField = typeof(PatchManager).GetField("mPatchList", BindingFlags.Instance | BindingFlags.NonPublic);
            object list = listField.GetValue(PatchManager.Instance);
            SoftwareUpdateMode before = AppSettings.Instance.UpdateMode;
            int shown = 0;
            mLauncher.OnUI(() =>
            {
                // This timer runs on the UI thread and keeps ticking while a modal dialog's loop
                // runs. On each 50 ms tick it counts and cancels every open ModalDialog whose
                // first control shows the update prompt, so the callback can return.
                System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer();
                answer.Interval = 50;
                answer.Tick += delegate
                {
                    foreach (ModalDialog dialog in Application.OpenForms.OfType<ModalDialog>().Where(d => d.Controls[0].Text == Strings.kPrompt_PromptToUpdate).ToArray())
                    {
                        shown++;
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                };
                try
                {
                    listField.SetValue(PatchManager.Instance, mPatchMan.PatchList);
                    AppSettings.Instance.UpdateMode = mode;
                    answer.Start();
                    using (Sims3LauncherForm form = new Sims3LauncherForm())
                    {
                        // The callback is called directly with bClientUpdate, not through the
                        // manager's event.
                        form.PatchListChanges_AsyncCallback(new PatchListChangeEventArgs(bClientUpdate, 0));
                    }
                }
                finally
                {
                    answer.Dispose();
                    listField.SetValue(PatchManager.Instance, list);
                    AppSettings.Instance.UpdateMode = before;
                }
            });

            // shown is counted on the UI thread and is read only after OnUI has returned.
            Assert.Equal(prompts, shown);
        }

        [Fact]
        public void NoManagerMeansNoConnection()
        {
            // Without patches.txt, Connect fails even though the same executable is present. A
            // path with no file behind it fails too.
            File.Delete(Path.Combine(mDir, "patches.txt"));
            Assert.False(mPatchMan.Connect());
            Assert.False(new PatchManager(Path.Combine(mDir, "missing.exe")).Connect());
        }
    }
}
