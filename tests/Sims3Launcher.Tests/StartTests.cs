using System;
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

        private bool Visible(string name)
        {
            return Launcher.Field<Control>(mLauncher.Form, name).Visible;
        }

        private void ClickMenu(string name)
        {
            mLauncher.OnUI(() =>
            {
                object item = Launcher.Field<object>(mLauncher.Form, name);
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
                AppSettings reloaded = (AppSettings)Activator.CreateInstance(typeof(AppSettings), true);
                Assert.Equal(!before, reloaded.CustomContentDisabled);
            }
            finally
            {
                AppSettings.Instance.CustomContentDisabled = before;
            }
        }
    }
}
