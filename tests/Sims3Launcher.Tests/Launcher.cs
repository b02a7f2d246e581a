using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Sims3Launcher.UI;
using Xunit;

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
    }

    /// <summary>
    /// The launcher of the test run (Launcher.App), started on its own thread and running its
    /// message loop there, as Main runs it, until the test run ends. Tests reach it through
    /// Invoke. It must start here, before anything else touches it.
    /// </summary>
    public sealed class LauncherFixture
    {
        public Sims3LauncherForm Form;

        public LauncherFixture()
        {
            ManualResetEvent started = new ManualResetEvent(false);
            Thread thread = new Thread(delegate ()
            {
                Form = Launcher.Form;
                started.Set();
                Application.Run(Form);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(started.WaitOne(60000));
        }

        public T OnUI<T>(Func<T> func)
        {
            return (T)Form.Invoke(func);
        }

        /// <summary>
        /// Runs a test's own controls on the launcher's thread, where Mono's WinForms keeps them
        /// from holding up the launcher's background work.
        /// </summary>
        public void OnUI(Action action)
        {
            Form.Invoke(action);
        }

        /// <summary>
        /// Waits until the condition, read on the UI thread, holds.
        /// </summary>
        public void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !OnUI(condition); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(OnUI(condition));
        }

        /// <summary>
        /// Waits for the launcher's message box, answers it and returns its message.
        /// </summary>
        public string Answer(DialogResult answer)
        {
            Func<ModalDialog> find = () => Application.OpenForms.OfType<ModalDialog>().FirstOrDefault(dialog => DialogResult.None == dialog.DialogResult);
            WaitFor(() => find() != null);
            return OnUI(() => { ModalDialog dialog = find(); dialog.DialogResult = answer; return dialog.Controls[0].Text; });
        }

        /// <summary>
        /// Clicks a control as the mouse does, after the current message, so that the dialogs it
        /// opens do not hold up the test.
        /// </summary>
        public void Click(string name)
        {
            Form.BeginInvoke(new MethodInvoker(delegate ()
            {
                Control control = Form.Controls.Find(name, true)[0];
                foreach (string handler in new string[] { "OnClick", "OnMouseClick" })
                {
                    typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                }
            }));
        }

        public List<T> Rows<T>() where T : Control
        {
            return OnUI(() => Form.Controls.Find("mPanelsViewPanel", true)[0].Controls.OfType<Control>()
                .Where(panel => panel.Visible).SelectMany(panel => Descendants(panel).OfType<T>()).ToList());
        }

        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.OfType<Control>().SelectMany(child => new Control[] { child }.Concat(Descendants(child)));
        }
    }

    [CollectionDefinition("Launcher")]
    public class LauncherCollection : ICollectionFixture<LauncherFixture>
    {
    }
}
