using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Sims3Launcher.UI
{
    /// <summary>
    /// The Welcome panel: one browser filling the panel. Its pages reach the launcher through
    /// window.external, which is ScriptMethods.Instance.
    /// </summary>
    public class MainPanelView : UserControl
    {
        private NavigateErrorWebBrowser mMainBrowser;

        public MainPanelView()
        {
            InitializeComponent();
        }

        public WebBrowser MainBrowser
        {
            get { return mMainBrowser; }
        }

        private void InitializeComponent()
        {
            this.mMainBrowser = new NavigateErrorWebBrowser();
            this.SuspendLayout();
            // 
            // mMainBrowser
            // 
            this.mMainBrowser.AllowWebBrowserDrop = false;
            this.mMainBrowser.IsWebBrowserContextMenuEnabled = false;
            this.mMainBrowser.WebBrowserShortcutsEnabled = false;
            this.mMainBrowser.Dock = DockStyle.Fill;
            this.mMainBrowser.Name = "mMainBrowser";
            this.mMainBrowser.ObjectForScripting = ScriptMethods.Instance;
            this.mMainBrowser.NavigateError += new NavigateErrorEventHandler(this.mMainBrowser_NavigateError);
            // 
            // MainPanelView
            // 
            this.Controls.Add(this.mMainBrowser);
            this.Dock = DockStyle.Fill;
            this.Name = "MainPanelView";
            this.ResumeLayout(false);
        }

        private void mMainBrowser_NavigateError(object sender, NavigateErrorEventArgs e)
        {
            Log.LogMessage("MainPanelView: navigation to {0} failed with status {1}", e.Url, e.StatusCode);
        }

        /// <summary>
        /// A WebBrowser that also raises the engine's NavigateError event, which WebBrowser does
        /// not pass on. WebBrowser calls CreateSink once its engine exists; without an engine (Mono)
        /// it never does, and the event is never raised.
        /// </summary>
        private class NavigateErrorWebBrowser : WebBrowser
        {
            private AxHost.ConnectionPointCookie mCookie;

            public event NavigateErrorEventHandler NavigateError;

            protected override void CreateSink()
            {
                base.CreateSink();
                mCookie = new AxHost.ConnectionPointCookie(ActiveXInstance, new EventSink(this), typeof(DWebBrowserEvents2));
            }

            protected override void DetachSink()
            {
                if (mCookie != null)
                {
                    mCookie.Disconnect();
                    mCookie = null;
                }
                base.DetachSink();
            }

            private void OnNavigateError(NavigateErrorEventArgs e)
            {
                if (NavigateError != null)
                {
                    NavigateError(this, e);
                }
            }

            [ClassInterface(ClassInterfaceType.None)]
            private class EventSink : StandardOleMarshalObject, DWebBrowserEvents2
            {
                private NavigateErrorWebBrowser mBrowser;

                public EventSink(NavigateErrorWebBrowser browser)
                {
                    mBrowser = browser;
                }

                public void NavigateError(object pDisp, ref object URL, ref object frame, ref object statusCode, ref bool cancel)
                {
                    mBrowser.OnNavigateError(new NavigateErrorEventArgs((string)URL, (string)frame, (int)statusCode, cancel));
                }
            }
        }
    }
}
