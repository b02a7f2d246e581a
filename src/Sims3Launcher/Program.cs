using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Sims3Launcher.UI;

namespace Sims3Launcher
{
    /// <summary>
    /// Starts the launcher, or hands the command line to one that is already running.
    /// </summary>
    static class Program
    {
        private const string kSingleInstanceMutexName = "Sims3Launcher.SingleInstance";
        private const int WM_COPYDATA = 0x004A;
        private const int WM_REACTIVATE = 0x0403;

        [STAThread]
        static void Main(string[] args)
        {
            Application.SetCompatibleTextRenderingDefault(AppManager.UseCompatibleTextRendering);

            bool bFirstStart;
            // bFirstStart is false when another process already created the mutex. The using block
            // holds it for as long as Run runs, so later starts see it.
            using (Mutex startMutex = new Mutex(true, kSingleInstanceMutexName, out bFirstStart))
            {
                // A second start that cannot reach the running launcher starts on its own.
                if (!bFirstStart && HandToRunningLauncher(new CommandMessageData(args)))
                {
                    return;
                }

                AppManager app = new AppManager();
                app.Init(args);
                app.Run();
            }
        }

        /// <summary>
        /// Finds the running launcher's window by the form's title, sends it the command (the
        /// form's WM_COPYDATA handler reads it) and brings it back from the tray.
        /// </summary>
        private static bool HandToRunningLauncher(CommandMessageData cmd)
        {
            try
            {
                // The title is the form's own resource text, so the match follows the localized
                // caption. An empty title never counts as found.
                string title = new ComponentResourceManager(typeof(Sims3LauncherForm)).GetString("$this.Text");
                IntPtr hWnd = IntPtr.Zero;
                Sims3LauncherForm.EnumWindows(delegate(int hwnd, int lParam)
                {
                    StringBuilder buf = new StringBuilder(1024);
                    Sims3LauncherForm.GetWindowText(hwnd, buf, buf.Capacity);
                    if (buf.ToString() != title)
                    {
                        return true;
                    }
                    hWnd = new IntPtr(hwnd);
                    // Returning false stops EnumWindows at the first window with that title.
                    return false;
                }, 0);
                if (string.IsNullOrEmpty(title) || IntPtr.Zero == hWnd)
                {
                    return false;
                }

                MemoryStream memStream = new MemoryStream();
                // The receiving window must deserialize this with the same CommandMessageData
                // type.
                new BinaryFormatter().Serialize(memStream, cmd);
                byte[] arrData = memStream.ToArray();

                Win32.COPYDATASTRUCT cds = new Win32.COPYDATASTRUCT();
                cds.cbData = arrData.Length;
                // SendMessage returns only after the window has handled the message, so the buffer
                // can be freed right after it.
                cds.lpData = Marshal.AllocHGlobal(arrData.Length);
                try
                {
                    Marshal.Copy(arrData, 0, cds.lpData, arrData.Length);
                    Win32.SendMessage(hWnd, WM_COPYDATA, 0, ref cds);
                }
                finally
                {
                    Marshal.FreeHGlobal(cds.lpData);
                }
                // This is posted after the data has been delivered, so the window reactivates with
                // the command already read.
                Sims3LauncherForm.PostMessage(hWnd, WM_REACTIVATE, 0, 0);
                return true;
            }
            catch (Exception)
            {
                // Any failure lets this process start its own launcher.
                return false;
            }
        }
    }
}
