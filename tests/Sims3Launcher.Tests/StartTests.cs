using System;
using System.Windows.Forms;
using Sims3Launcher.UI;
using Xunit;

namespace Sims3Launcher.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsWelcomeAndNavButtonsSwitchPanels()
        {
            Assert.True(Launcher.App.IsRunning);
            Assert.False(Launcher.App.IsCompatibilityMode);
            Sims3LauncherForm form = Launcher.Form;

            Launcher.Click(form, "mContentButton");
            Assert.True(Launcher.Field<Control>(form, "mDownloadPanelView").Visible);
            Assert.True(Launcher.Field<Control>(form, "mContentPointer").Visible);
            Assert.False(Launcher.Field<Control>(form, "mMainPanelView").Visible);

            Launcher.Click(form, "mUploadButton");
            Assert.True(Launcher.Field<Control>(form, "mUploadPanelView").Visible);
            Assert.False(Launcher.Field<Control>(form, "mDownloadPanelView").Visible);

            Launcher.Click(form, "mWelcomeButton");
            Assert.True(Launcher.Field<Control>(form, "mMainPanelView").Visible);
        }

        [Fact]
        public void MinimizeHidesToTrayAndRestoreShows()
        {
            Sims3LauncherForm form = Launcher.Form;
            Launcher.Click(form, "minimizeToolStripMenuItem");
            Assert.False(form.Visible);
            Assert.True(Launcher.Field<NotifyIcon>(form, "mNotifyIcon").Visible);

            Launcher.Click(form, "restoreToolStripMenuItem");
            Assert.True(form.Visible);
            Assert.Equal(FormWindowState.Normal, form.WindowState);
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
