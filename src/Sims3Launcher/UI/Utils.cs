/*
 * Shared helpers for the launcher's user interface: error dialogs that also log, a login loop that
 * prompts until authentication succeeds or is cancelled, temp files listing package ids with
 * enabled flags, and mapping of game launch results to messages with an optional disc retry loop.
 * They also set checkbox hover images and clip regions, drag windows and filter the command line.
 * The nested Forms class reads, writes and calls control members by name through reflection. When
 * the caller is on another thread, it first marshals onto the control's UI thread with Invoke. The
 * login and Forms helpers catch every exception and report it by dialog or log instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Web.Services.Protocols;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using Sims3Launcher.Localization;
using Sims3Launcher.Store;
using ThreadingTimer = System.Threading.Timer;
using Sims3Launcher.UI.Controls;

namespace Sims3Launcher.UI
{
    sealed class Utils
    {
        /// <summary>
        /// Sent together after ReleaseCapture, these make the window act as if its caption bar was
        /// pressed, so Windows starts its own move-by-drag loop.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 2;

        [DllImport("user32.dll")]
        static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// The path is wrapped in double quotes so that a path with spaces stays a single
        /// command-line token.
        /// </summary>
        public static string RestartCmdLine
        {
            get { return string.Format("\"{0}\"",System.Windows.Forms.Application.ExecutablePath); }
        }

        /// <summary>
        /// Clips the control to the shape AppManager holds for regionId. Nothing changes when the
        /// control, the AppManager instance or that shape is null.
        /// </summary>
        internal static bool SetRegion(Control sourceControl, AppManager.RegionId regionId)
        {
            if (sourceControl != null)
            {
                AppManager app = AppManager.Instance;
                if (app != null)
                {
                    System.Drawing.Drawing2D.GraphicsPath path = app.GetRegion(regionId);
                    if (path != null)
                    {
                        sourceControl.Region = new System.Drawing.Region(path);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the on or off clip shape to match the box's current state. The small variant below
        /// does the same with the small shapes.
        /// </summary>
        public static void SetMaskForCheckBox(CheckBox cbox)
        {
            if (cbox.Checked)
                SetRegion(cbox, AppManager.RegionId.kRegion_CheckBoxOn);
            else
                SetRegion(cbox, AppManager.RegionId.kRegion_CheckBoxOff);
        }

        public static void SetMaskForSmallCheckBox(CheckBox cbox)
        {
            if (cbox.Checked)
                SetRegion(cbox, AppManager.RegionId.kRegion_SmallCheckBoxOn);
            else
                SetRegion(cbox, AppManager.RegionId.kRegion_SmallCheckBoxOff);
        }
        
        #region Error Message Functions
        
        /// <summary>
        /// Uses the title overload with the standard error caption, not the parent-window overload.
        /// </summary>
        public static void DisplayError(string errMsg)
        {
            DisplayError(errMsg, Strings.kError_Caption);
        }

        /// <summary>
        /// The message is logged before the dialog opens, so it is recorded even when showing
        /// fails. The dialog has one OK button, is owned by parent and aligns its text top-left.
        /// </summary>
        public static void DisplayError(string errMsg, IWin32Window parent)
        {
            try
            {
                Log.LogMessage(errMsg);
                ModalDialog.ShowDialog(errMsg, Strings.kError_Caption, ModalDialog.ModalDialogButtons.kOk, parent, ContentAlignment.TopLeft);
            }
            // Eat the InvalidOperationException that's thrown out of Initialize Component if we display a descriptive error message
            // before the main dialog has been fully initialized. This keeps us from attempting to display a dialog prior to launching the app.
            catch (System.InvalidOperationException) { } 
        }

        public static void DisplayError(string errMsg, string title)
        {
            try
            {
                Log.LogMessage(errMsg);
                ModalDialog.ShowDialog(errMsg, title, false);
            }
            // Eat the InvalidOperationException that's thrown out of Initialize Component if we display a descriptive error message
            // before the main dialog has been fully initialized. This keeps us from attempting to display a dialog prior to launching the app.
            catch (System.InvalidOperationException) { } 
        }

        #endregion

        #region Credential Functions
        /// <summary>
        /// Opens a fresh LoginDialog on each pass and asks DownloadManager for a token: a store
        /// login when bEncryptedAuth is set, an exchange login otherwise. Any failure shows a
        /// message and loops back to the dialog. The loop ends only on success or when the dialog
        /// returns anything but OK. On cancel the result is false, and errorMsg holds the last
        /// failure text, or stays empty if no attempt was made.
        /// </summary>
        public static bool PromptForCredentials(bool bEncryptedAuth, out string authToken, out string errorMsg)
        {
            bool bSucceeded = false;
            authToken = string.Empty;
            errorMsg = string.Empty;

            while (!bSucceeded)
            {
                LoginDialog loginDlg = new LoginDialog();

                if (DialogResult.OK != loginDlg.ShowModalDialog())
                    break;

                try
                {
                    if (bEncryptedAuth)
                    {
                        bSucceeded = DownloadManager.Instance.GetNewAuthToken(loginDlg.Username, loginDlg.Password, LoginType.kStore, out authToken, out errorMsg);
                    }
                    else
                    {
                        bSucceeded = DownloadManager.Instance.GetNewAuthToken(loginDlg.Username, loginDlg.Password, LoginType.kExchange, out authToken, out errorMsg);
                    }

                    if (!bSucceeded)
                    {
                        // When the call fails without a reason, the generic not-logged-in text is
                        // both shown and returned through errorMsg.
                        if (string.IsNullOrEmpty(errorMsg))
                        {
                            errorMsg = Strings.kError_NotLoggedIn;
                        }
                        DisplayError(errorMsg, Strings.kError_Caption);
                    }                 
                }
                catch (SoapException e)
                {
                    // The SOAP fault text is passed to ExchangeError with code 0 to get a
                    // user-facing message. If that message comes back empty, the generic
                    // unknown-error text is shown.
                    string friendlyMsg = Strings.kError_Unknown;
                    ExchangeError serverError = new ExchangeError(0, e.Message);
                    if (!string.IsNullOrEmpty(serverError.FriendlyMessage))
                        friendlyMsg = serverError.FriendlyMessage;
                    DisplayError(friendlyMsg, Strings.kError_Caption);
                }
                catch (System.Exception)
                {
                    DisplayError(Strings.kError_Unknown, Strings.kError_Caption);
                }
            }

            return bSucceeded;
        }

        /// <summary>
        /// A convenience form for callers that only need success or failure; the token and error
        /// text are discarded.
        /// </summary>
        public static bool PromptForCredentials(bool bEncryptedAuth)
        {
            string errorMsg = string.Empty;
            string authToken = string.Empty;
            return PromptForCredentials(bEncryptedAuth, out authToken, out errorMsg);
        }
        #endregion

        #region Temp File Functions

        /// <summary>
        /// Writes one line per item: the package id, a space, and 1 or 0 for its Enabled flag. It
        /// then returns the temp file path. For example, an enabled item with id 42 becomes "42 1".
        /// A null list returns null.
        /// </summary>
        public static string CreateTempFile(List<EnableUpdateArgs> selectedItems)
        {
            if (selectedItems == null)
            {
                return null;
            }

            List<string> tempFileItems = new List<string>();

            foreach (EnableUpdateArgs item in selectedItems)
            {
                string enabledFlag = "0";
                if (item.Enabled)
                {
                    enabledFlag = "1";
                }
                string str = string.Format("{0} {1}", item.PackageId, enabledFlag);

                if (str != null)
                {
                    tempFileItems.Add(str);
                }
            }

            return CreateTempFile(tempFileItems);
        }

        /// <summary>
        /// Creates a new empty temp file with a unique name, writes each non-null string on its own
        /// line and returns the path; nothing here deletes the file. A null list gives null, and an
        /// empty list gives an empty file.
        /// </summary>
        public static string CreateTempFile(List<string> items)
        {
            if (items == null)
            {
                return null;
            }

            string tmpFile = Path.GetTempFileName();
            if (tmpFile == null)
            {
                return null;
            }

            // The stream is opened outside the try, so only write errors are turned into an error
            // dialog and a null result.
            FileStream fs = new FileStream(tmpFile, FileMode.Append, FileAccess.Write);
            if (fs == null)
            {
                return null;
            }

            StreamWriter sw = new StreamWriter(fs);
            if (sw == null)
            {
                return null;
            }

            try
            {
                sw.BaseStream.Seek(0, SeekOrigin.End);

                foreach (string item in items)
                {
                    if (item != null)
                    {
                        sw.WriteLine(item);
                    }
                }
            }
            catch (IOException e)
            {
                DisplayError(e.ToString());
                return null;
            }
            finally
            {
                // Closing the writer also flushes the lines and closes the FileStream beneath it,
                // on success and failure alike.
                sw.Close();
            }

            return tmpFile;
        }
        #endregion

        #region GameLauncher

        /// <summary>
        /// Returns true only when the game ends up launched; every failure shows one message first.
        /// The disc message is the EP01 variant when that product is current.
        /// </summary>
        public static bool HandleGameLaunchResult(GameController.GameLaunchResult res, GameController.GameMode mode, bool bDiscAuthRetry, IWin32Window parent)
        {
            string discAuthenticationMessage = Strings.kError_DiscAuthenticationFailureNoDisc;

            GameConfig.ProductFlag currentProduct = GameConfig.GetCurrentProduct();
            if (currentProduct == GameConfig.ProductFlag.kProductFlag_EP01)
            {
                discAuthenticationMessage = Strings.kError_EP01DiscAuthenticationFailureNoDisc;
            }

            switch (res)
            {
                case GameController.GameLaunchResult.kSuccess:
                    {
                        return true;
                    }
                case GameController.GameLaunchResult.kDiscAuthFailed:
                    {
                        // Disc authentication failures offer no retry in enable mode or when
                        // bDiscAuthRetry is false.
                        if ((GameController.GameMode.kEnable == mode) || (false == bDiscAuthRetry))
                        {
                            DisplayError(discAuthenticationMessage, Strings.kError_DiscAuthenticationFailureTitle);
                            return false;
                        }
                        else
                        {
                            // Each Retry relaunches through GameController, and the loop continues
                            // while the disc is still not authenticated. Any other outcome, or any
                            // button other than Retry, ends the loop. Example: Retry followed by a
                            // launch that returns kGameIsAlreadyRunning shows the game-running
                            // error and returns false. Pressing Cancel leaves kDiscAuthFailed,
                            // which falls to the last branch and shows the cannot-start message.
                            while (res == GameController.GameLaunchResult.kDiscAuthFailed)
                            {
                                DialogResult result = ModalDialog.ShowDialog(discAuthenticationMessage, Strings.kError_DiscAuthenticationFailureTitle, ModalDialog.ModalDialogButtons.kRetryCancel, parent, ContentAlignment.MiddleCenter);
                                if (result != DialogResult.Retry)
                                    break;

                                res = GameController.Instance.LaunchGame();
                            }
                        }
                        
                        if (GameController.GameLaunchResult.kSuccess == res)
                        {
                            return true;
                        }
                        else if (GameController.GameLaunchResult.kGameIsAlreadyRunning == res)
                        {
                            DisplayError(Strings.kError_GameIsRunning);
                        }
                        else if (GameController.GameLaunchResult.kPatchingInProgress == res)
                        {
                            DisplayError(Strings.kError_GameLaunch_PatchingInProgress);
                        }
                        else 
                        {
                            DisplayError(Strings.kError_ProcessCanNotStart);
                        }
                        // Game launch failed
                        return false;
                    }
                case GameController.GameLaunchResult.kGameIsAlreadyRunning:
                    {
                        DisplayError(Strings.kError_GameIsRunning);
                        return false;
                    }
                case GameController.GameLaunchResult.kPatchingInProgress:
                    {
                        DisplayError(Strings.kError_GameLaunch_PatchingInProgress);
                        return false;
                    }
                default:
                    {
                        DisplayError(Strings.kError_ProcessCanNotStart);
                        return false;
                    }
            }
            
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Shows the hover image and hover clip shape, but only on an enabled box, so a disabled
        /// box keeps its look.
        /// </summary>
        public static void HandleCheckBoxMouseEnter(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null && cb.Enabled)
            {
                cb.BackgroundImage = Properties.Resources.launcher_check_over;
                Utils.SetRegion(cb, AppManager.RegionId.kRegion_CheckBoxOver);
            }
        }

        /// <summary>
        /// Restores the image and clip shape for the current checked state, even on a disabled box,
        /// undoing what the enter handler set.
        /// </summary>
        public static void HandleCheckBoxMouseLeave(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                cb.BackgroundImage = cb.Checked? Properties.Resources.launcher_check_on : Properties.Resources.launcher_check_off;
                Utils.SetMaskForCheckBox(cb);
            }
        }

        /// <summary>
        /// After a toggle the hover image stays, while the clip shape follows the new checked
        /// state.
        /// </summary>
        public static void HandleCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null && cb.Enabled)
            {
                cb.BackgroundImage = Properties.Resources.launcher_check_over;
                Utils.SetMaskForCheckBox(cb);
            }
        }

        /// <summary>
        /// The same hover handling as the full-size box, using the small images and shapes.
        /// </summary>
        public static void HandleSmallCheckBoxMouseEnter(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null && cb.Enabled)
            {
                cb.BackgroundImage = Properties.Resources.launcher_smallcheck_over;
                Utils.SetRegion(cb, AppManager.RegionId.kRegion_SmallCheckBoxOver);
            }
        }

        public static void HandleSmallCheckBoxMouseLeave(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                cb.BackgroundImage = cb.Checked ? Properties.Resources.launcher_smallcheck_on : Properties.Resources.launcher_smallcheck_off;
                Utils.SetMaskForSmallCheckBox(cb);
            }
        }

        public static void HandleSmallCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null && cb.Enabled)
            {
                cb.BackgroundImage = Properties.Resources.launcher_smallcheck_over;
                Utils.SetMaskForSmallCheckBox(cb);
            }
        }

        /// <summary>
        /// These three overloads set Image instead of BackgroundImage and act whether or not the
        /// box is enabled.
        /// </summary>
        public static void HandleCheckBoxCheckChanged(object sender, EventArgs e, bool bStateEnabled)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                cb.Image = cb.Checked ? Properties.Resources.launcher_check_on : Properties.Resources.launcher_check_off;
                Utils.SetMaskForCheckBox(cb);
            }
        }

        public static void HandleCheckBoxMouseEnter(object sender, EventArgs e, bool bStateEnabled)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                cb.Image = Properties.Resources.launcher_check_over;
                Utils.SetRegion(cb, AppManager.RegionId.kRegion_CheckBoxOver);
            }
        }

        public static void HandleCheckBoxMouseLeave(object sender, EventArgs e, bool bStateEnabled)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                cb.Image = cb.Checked ? Properties.Resources.launcher_check_on : Properties.Resources.launcher_check_off;
                Utils.SetMaskForCheckBox(cb);
            }
        }

        #endregion

        // Given a list of command line arguments, pulls out data build arguments.
        public static void GetDataBuildArgs(string[] cmdArgs, ref string dataBuildArgs)
        {
            // An argument qualifies when, lowercased, it contains "data", optional digits, ':' or
            // '=', then word characters or hyphens up to its end. Matches keep their original
            // case, and each is followed by a space. Example: {"-Data2=Foo", "-w"} yields
            // "-Data2=Foo ", and no match yields an empty string.
            Regex DataBuildRegex = new Regex(@"data([0-9]+)?(:|=)([\w-]+)$");
            StringBuilder dataBuildBuilder = new StringBuilder();
            foreach (string commandArg in cmdArgs)
            {
                string arg = commandArg.ToLowerInvariant();
                if (DataBuildRegex.IsMatch(arg))
                {
                    dataBuildBuilder.AppendFormat("{0} ", commandArg);
                }
            }

            dataBuildArgs = dataBuildBuilder.ToString();
        }


        /// <summary>
        /// Copies the layout control's scroll range, step sizes, position and visibility onto the
        /// custom bar. This happens inside SuspendLayout and ResumeLayout so the bar lays out once.
        /// A null argument does nothing.
        /// </summary>
        public static void UpdateCustomScrollBar(CustomScrollbar scrollBar, VirtualFlowLayoutControl layoutControl)
        {
            if (scrollBar != null && layoutControl != null)
            {
                scrollBar.SuspendLayout();
                scrollBar.Minimum = layoutControl.ScrollMinimum;
                scrollBar.Maximum = layoutControl.ScrollMaximum;
                scrollBar.LargeChange = layoutControl.ScrollLargeChange;
                scrollBar.SmallChange = layoutControl.ScrollSmallChange;
                // The bar takes a non-negative position, so a negative scroll value is flipped:
                // -120 becomes 120.
                scrollBar.Value = Math.Abs(layoutControl.ScrollValue);
                scrollBar.Visible = layoutControl.ScrollVisible;
                // Built-in scrolling is turned on only while the custom bar is shown.
                layoutControl.AutoScroll = layoutControl.ScrollVisible;
                scrollBar.ResumeLayout();
            }
        }

        /// <summary>
        /// Walks up the parent chain comparing screen rectangles. At each level the control's
        /// client area must overlap its parent's, and the walk returns true at a control with no
        /// parent. Each level is tested only against its direct parent. So a child that overlaps a
        /// panel inside the form passes even if that overlap lies outside the form.
        /// </summary>
        public static bool IsInView(Control control)
        {
            Control parent = control.Parent;

            // if no parent, then we're visible by default
            if (parent == null)
                return true;

            Rectangle parentBounds = parent.RectangleToScreen(parent.ClientRectangle);
            Rectangle controlBounds = control.RectangleToScreen(control.ClientRectangle);

            bool isVisible = parentBounds.IntersectsWith(controlBounds);

            if (!isVisible)
                return false;

            return IsInView(parent);
        }

        /// <summary>
        /// Lets a mouse press anywhere drag the main window. Capture is released so Windows can
        /// start its move loop on the window handle from AppManager.
        /// </summary>
        public static void OnMainWindowMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IntPtr hWnd = AppManager.Instance.GetMainWindowHandle();
            Win32.ReleaseCapture();
            Win32.SendMessage(hWnd, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        /// <summary>
        /// The same drag, for a caller that already has the window handle.
        /// </summary>
        public static void OnMainWindowMouseDown(IntPtr mainWindowHandle)
        {
            Win32.ReleaseCapture();
            Win32.SendMessage(mainWindowHandle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        /// <summary>
        /// Drags whichever window is in the foreground at press time, instead of the main window.
        /// </summary>
        public static void OnForegroundWindowMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IntPtr hWnd = GetForegroundWindow();
            Win32.ReleaseCapture();
            Win32.SendMessage(hWnd, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }

        /// <summary>
        /// Reflection helpers that get, set and call members by name on controls from any thread.
        /// When the control reports InvokeRequired, the work runs through Control.Invoke on the
        /// control's UI thread, which blocks until the work is done. Otherwise it runs directly.
        /// Errors in either path are logged, and the public methods return null or default(T).
        /// </summary>
        public static class Forms
        {
            private delegate T GetPropertyInternalD<T>(object target, string property, object[] indexes);
            private delegate object InvokeMethodInternalD(object target, string methodName, object[] arguments);
            private delegate void SetPropertyInternalD(object target, string property, object value, object[] indexes);
            /// <summary>
            /// Delegates for the non-generic workers are built once. The generic getter's delegate
            /// is made on each call because it depends on T.
            /// </summary>
            private static InvokeMethodInternalD gInvokeMethodInternal = new InvokeMethodInternalD(InvokeMethodInternal);
            private static SetPropertyInternalD gSetPropertyInternal = new SetPropertyInternalD(SetPropertyInternal);

            #region Invocation and Setting
            /// <summary>
            /// Finds a public or non-public instance method whose parameters fit the runtime types
            /// of the arguments, with a null argument looked up as object, then calls it. Static
            /// methods are not searched. An unmatched name or signature throws ArgumentException.
            /// </summary>
            private static object InvokeMethodInternal(object target, string methodName, object[] arguments)
            {
                if (target == null || methodName == null)
                    throw new System.ArgumentException("Invalid Target/Method Name for InvokeMethodInternal");

                Type[] types = new Type[arguments.Length];
                for (int i = 0; i < types.Length; i++)
                {
                    if (arguments[i] == null)
                        types[i] = typeof(object);
                    else
                        types[i] = arguments[i].GetType();
                }

                System.Reflection.MethodInfo info = target.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic
                    | System.Reflection.BindingFlags.Instance, null, types, null);

                if (info == null)
                    throw new System.ArgumentException(target.GetType().Name + "." + methodName + " does not exist or is inaccessible.", "methodName");

                return info.Invoke(target, arguments);
            }

            /// <summary>
            /// The indexer values pick the overload by their runtime types; an empty array selects
            /// a plain, non-indexed property. Only public properties are found.
            /// </summary>
            private static void SetPropertyInternal(object target, string propertyName, object value, object[] indexer)
            {
                if (target == null || propertyName == null)
                    throw new System.ArgumentException("Invalid Target/Property Name for SetPropertyInternal");

                Type[] types = new Type[indexer.Length];

                for (int i = 0; i < types.Length; i++)
                {
                    if (indexer[i] == null)
                        types[i] = typeof(object);
                    else
                        types[i] = indexer[i].GetType();
                }

                System.Reflection.PropertyInfo info = target.GetType().GetProperty(propertyName, types);

                if (info == null)
                    throw new System.ArgumentException(target.GetType().Name + "." + propertyName + " does not exist or is inaccessible.", "property");

                info.SetValue(target, value, indexer);
            }

            /// <summary>
            /// Uses the same lookup as the setter. The value is cast to T, so a mismatched T throws
            /// InvalidCastException, which the public wrapper logs.
            /// </summary>
            private static T GetPropertyInternal<T>(object target, string propertyName, object[] indexer)
            {
                if (target == null || propertyName == null)
                    throw new System.ArgumentException("Invalid Target/Property Name for GetPropertyInternal");

                Type[] types = new Type[indexer.Length];

                for (int i = 0; i < types.Length; i++)
                {
                    if (indexer[i] == null)
                        types[i] = typeof(object);
                    else
                        types[i] = indexer[i].GetType();
                }

                System.Reflection.PropertyInfo info = target.GetType().GetProperty(propertyName, types);

                if (info == null)
                    throw new System.ArgumentException(target.GetType().Name + "." + propertyName + " does not exist or is inaccessible.", "property");

                return (T)info.GetValue(target, indexer);
            }

            /// <summary>
            /// A null control is ignored. Failures are logged with the property name and value and
            /// are not rethrown.
            /// </summary>
            public static void SetProperty(Control target, string property, object value, params object[] indexer)
            {
                if(target == null)
                    return;

                try
                {
                    if (target.InvokeRequired)
                        target.Invoke(gSetPropertyInternal, new object[] { target, property, value, indexer });
                    else
                        SetPropertyInternal(target, property, value, indexer);
                }
                catch (System.Exception e)
                {
                    Log.LogMessage(System.String.Format("Error setting property: {0} to value {1}", property, value), e.ToString());
                }
            }

            /// <summary>
            /// The control both selects the thread and is the object whose method is called. The
            /// overload below separates the two, so any object can be called on a control's thread.
            /// </summary>
            public static object InvokeMethod(Control target, string method, params object[] arguments)
            {
                if (target == null)
                    return null;

                try
                {
                    if (target.InvokeRequired)
                        return target.Invoke(gInvokeMethodInternal, new object[] { target, method, arguments });
                    else
                        return InvokeMethodInternal(target, method, arguments);
                }
                catch (System.Exception e)
                {
                    Log.LogMessage(System.String.Format("Error invoking method: {0} on target {1}", method, target), e.ToString());
                }
                return null;
            }

            public static object InvokeMethod(Control control, object target, string method, params object[] arguments)
            {
                if (control == null)
                    return null;

                try
                {
                    if (control.InvokeRequired)
                        return control.Invoke(gInvokeMethodInternal, new object[] { target, method, arguments });
                    else
                        return InvokeMethodInternal(target, method, arguments);
                }
                catch (System.Exception e)
                {
                    Log.LogMessage(System.String.Format("Error invoking method: {0} on target {1}", method, target), e.ToString());
                }
                return null;
            }

            /// <summary>
            /// Returns default(T) for a null control or any failure, so callers cannot tell a
            /// failure from a real default value.
            /// </summary>
            public static T GetProperty<T>(Control target, string property, params object[] indexer)
            {
                if (target == null)
                    return default(T);

                try
                {
                    if (target.InvokeRequired)
                        return (T)target.Invoke(new GetPropertyInternalD<T>(GetPropertyInternal<T>), new object[] { target, property, indexer });
                    else
                        return GetPropertyInternal<T>(target, property, indexer);
                }
                catch (System.Exception e)
                {
                    Log.LogMessage(System.String.Format("Error getting property: {0}", property), e.ToString());
                }
                return default(T);
            }
            #endregion
        }
    }
}
