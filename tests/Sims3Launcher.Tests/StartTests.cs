/*
 * Drives the running launcher window through LauncherFixture. Tests click navigation buttons and
 * menu items, read private controls by name through Launcher.Field, and wait on conditions with
 * WaitFor. Other tests check that a setting survives a new AppSettings instance, that log lines
 * carry their values, and that telemetry is written only once the permission read from the
 * environment allows it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Sims3Launcher.Tests
{
    [Collection("Launcher")]
    public class StartTests
    {
        private readonly LauncherFixture mLauncher;

        public StartTests(LauncherFixture launcher)
        {
            mLauncher = launcher;
        }

        /// <summary>
        /// Reads the Visible flag of a private control of the form, looked up by field name.
        /// </summary>
        private bool Visible(string name)
        {
            return Launcher.Field<Control>(mLauncher.Form, name).Visible;
        }

        private void ClickMenu(string name)
        {
            mLauncher.OnUI(() =>
            {
                object item = Launcher.Field<object>(mLauncher.Form, name);
                // OnClick is protected on menu items, so it is invoked through reflection with
                // non-public binding to raise Click as a user click would. The lambda returns true
                // only because OnUI takes a function that returns a value.
                item.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty });
                return true;
            });
        }

        [Fact]
        public void StartShowsTheWindowAndNavButtonsSwitchPanels()
        {
            Assert.True(Launcher.App.IsRunning);
            Assert.False(Launcher.App.IsCompatibilityMode);

            mLauncher.Click("mContentButton");
            // Each navigation button shows its own panel and pointer and hides the panel that was
            // shown before.
            mLauncher.WaitFor(() => Visible("mDownloadPanelView") && Visible("mContentPointer") && !Visible("mMainPanelView"));

            mLauncher.Click("mUploadButton");
            mLauncher.WaitFor(() => Visible("mUploadPanelView") && Visible("mUploadPointer") && !Visible("mDownloadPanelView"));

            mLauncher.Click("mWelcomeButton");
            mLauncher.WaitFor(() => Visible("mMainPanelView") && Visible("mWelcomePointer"));
        }

        [Fact]
        public void MinimizeHidesToTrayAndRestoreShows()
        {
            ClickMenu("minimizeToolStripMenuItem");
            // Minimizing hides the form and shows the tray icon. Both values are read on the UI
            // thread.
            Assert.False(mLauncher.OnUI(() => mLauncher.Form.Visible));
            Assert.True(mLauncher.OnUI(() => Launcher.Field<NotifyIcon>(mLauncher.Form, "mNotifyIcon").Visible));

            ClickMenu("restoreToolStripMenuItem");
            Assert.True(mLauncher.OnUI(() => mLauncher.Form.Visible && FormWindowState.Normal == mLauncher.Form.WindowState));
        }

        [Fact]
        public void SettingsKeepAValueAcrossAReload()
        {
            bool before = AppSettings.Instance.CustomContentDisabled;
            try
            {
                AppSettings.Instance.CustomContentDisabled = !before;
                // The true argument allows the non-public constructor, so this builds a second
                // AppSettings. It reading back the changed value shows the setter stored it.
                // finally restores the original value.
                AppSettings reloaded = (AppSettings)Activator.CreateInstance(typeof(AppSettings), true);
                Assert.Equal(!before, reloaded.CustomContentDisabled);
            }
            finally
            {
                AppSettings.Instance.CustomContentDisabled = before;
            }
        }

        [Fact]
        public void LogLinesShowTheirValues()
        {
            string missing = Path.Combine(Launcher.UserDataPath, "missing.Sims3Pack");
            // A move whose source does not exist returns false and logs a line naming the path.
            // LogMessage writes "source: message".
            Assert.False(Utility.MoveFile(missing, missing + ".moved", false));
            Log.LogMessage("MediaManager", "Error");

            string log = File.ReadAllText(Path.Combine(Launcher.App.GetUserDataPath(), "Launcher.log"));
            Assert.Contains("Cannot Move file " + missing + ", it doesn't exist", log);
            Assert.Contains("MediaManager: Error", log);
        }

        [Fact]
        public void TelemetryIsSentOnDisplayOnlyWithPermission()
        {
            string sent = Path.Combine(Launcher.App.GetUserDataPath(), "telemetry.log");
            IConnectionManager connection = Launcher.Field<IConnectionManager>(Launcher.App, "mConnectionMgr");
            // CheckTelemetryPermissions is invoked after each change to the variable so the
            // connection manager reads the new value before Display runs.
            MethodInfo readPermission = connection.GetType().GetMethod("CheckTelemetryPermissions", BindingFlags.Instance | BindingFlags.NonPublic);
            try
            {
                mLauncher.OnUI(() => mLauncher.Form.Display());
                Assert.False(File.Exists(sent));

                // The player's permission, where the native options keep it.
                Environment.SetEnvironmentVariable("TSLHOST_TELEMETRY", "1");
                readPermission.Invoke(connection, null);
                mLauncher.OnUI(() => mLauncher.Form.Display());
                Assert.True(File.Exists(sent));
            }
            finally
            {
                // Clearing the variable, re-reading the permission and deleting telemetry.log
                // leaves later Display calls in other tests without permission and without the
                // file.
                Environment.SetEnvironmentVariable("TSLHOST_TELEMETRY", null);
                readPermission.Invoke(connection, null);
                File.Delete(sent);
            }
        }
    }
}
