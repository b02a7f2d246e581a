using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sims3Launcher.UI;

namespace Sims3Launcher.Tests
{
    /// <summary>
    /// The launcher started once for the whole test run, as Main starts it, with its user data
    /// in a temporary folder and automatic updates off, so that no update prompt waits for a
    /// click. Tests reach the form's parts by their field names.
    /// </summary>
    internal static class Launcher
    {
        public static readonly string UserDataPath = Path.Combine(Path.GetTempPath(), "launcher-tests-" + Guid.NewGuid().ToString("N"));
        private static AppManager sApp;

        public static AppManager App
        {
            get
            {
                lock (UserDataPath)
                {
                    if (null == sApp)
                    {
                        Environment.SetEnvironmentVariable("TSLHOST_USER_DATA", UserDataPath);
                        AppSettings.Instance.UpdateMode = SoftwareUpdateMode.kDisabled;
                        sApp = new AppManager();
                        sApp.Init(new string[0]);
                        Form.Show();
                    }
                    return sApp;
                }
            }
        }

        public static Sims3LauncherForm Form
        {
            get { return Field<Sims3LauncherForm>(App, "mMainForm"); }
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Click(object owner, string name)
        {
            object item = Field<object>(owner, name);
            item.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
            Application.DoEvents();
        }
    }
}
