/*
 * Exposes an object that JavaScript running in the browser can call, plus an event-args type that
 * carries a failed navigation's URL, frame, status code and cancel flag. A single instance is
 * created when the type loads and is reached through Instance. The launcher subscribes to its
 * login, logout and homepage events, and script calls then raise them. The query methods hand
 * installation and game data back to the page, with the two list methods joining each installed
 * product's value with commas.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Sims3Launcher.UI
{
    /// <summary>
    /// Every value is fixed by the constructor and the properties are read-only, so Cancel only
    /// reports the flag passed in and a handler cannot change it through this type.
    /// </summary>
    public class NavigateErrorEventArgs : EventArgs
    {
        private string mUrl;
        private string mFrame;
        private int mStatusCode;
        private bool mCancel;

        public NavigateErrorEventArgs(string url, string frame, int status, bool cancel)
        {
            mUrl = url;
            mFrame = frame;
            mStatusCode = status;
            mCancel = cancel;
        }

        public string Url
        {
            get
            {
                return mUrl;
            }
        }

        public string Frame
        {
            get
            {
                return mFrame;
            }
        }

        public int StatusCode
        {
            get
            {
                return mStatusCode;
            }
        }

        public bool Cancel
        {
            get
            {
                return mCancel;
            }
        }
    }

#pragma warning disable 618
    [ComVisibleAttribute(true)]
    [System.Security.Permissions.PermissionSet(
        System.Security.Permissions.SecurityAction.Demand,
        Name="FullTrust")]
#pragma warning restore 618
    public class ScriptMethods
    {
        /// <summary>
        /// Each handler type takes no arguments and returns nothing, because the script calls pass
        /// no data.
        /// </summary>
        public delegate void LoginHandler();
        public delegate void LogoutHandler();
        public delegate void DisplayHomepageHandler();

        /// <summary>
        /// singleton since we do not have two launchers
        /// </summary>
        private static ScriptMethods sInstance = new ScriptMethods();
        /// <summary>
        /// The constructor is private, so this field holds the only instance any caller can reach.
        /// </summary>
        public static ScriptMethods Instance
        {
            get
            {
                return sInstance;
            }
        }

        /// <summary>
        /// The explicit accessors add to or remove from a private delegate field. Removing the last
        /// handler sets the field back to null, which is the state the null checks before each
        /// invocation test for.
        /// </summary>
        private LoginHandler mLoginCallback = null;
        public event LoginHandler OnLogin
        {
            add
            {
                mLoginCallback += value;
            }
            remove
            {
                mLoginCallback -= value;
            }
        }

        private LogoutHandler mLogoutCallback = null;
        public event LogoutHandler OnLogout
        {
            add
            {
                mLogoutCallback += value;
            }
            remove
            {
                mLogoutCallback -= value;
            }
        }

        private DisplayHomepageHandler mDisplayHomepageCall = null;
        public event DisplayHomepageHandler OnDisplayHomepage
        {
            add
            {
                mDisplayHomepageCall += value;
            }
            remove
            {
                mDisplayHomepageCall -= value;
            }
        }

        private ScriptMethods()
        {
        }

        /// <summary>
        /// Called from Javascript running in browser to notify us that
        /// somebody has logged in
        /// </summary>
        public void DoLogin()
        {
            // An exception from a login handler is logged and not passed back to the script
            // caller; handlers after the throwing one in the invocation list do not run.
            try
            {
                if (mLoginCallback != null)
                {
                    mLoginCallback();
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception occurring in login callback", ex);
            }
        }

        /// <summary>
        /// Called from Javascript running in browser to notify us that
        /// somebody has logged out
        /// </summary>
        public void DoLogout()
        {
            // There is no try/catch here, so an exception from a logout handler reaches the
            // caller.
            if (mLogoutCallback != null)
            {
                mLogoutCallback();
            }
        }


        /// <summary>
        /// Returns true with no check, so any call that succeeds shows the object is reachable.
        /// </summary>
        public bool IsLauncherRunning()
        {
            return true;
        }

        public string GetProductCodes()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // The flag puts a comma only between items: products with codes A and B give
                // "A,B", one product gives "A", and none gives an empty string.
                bool first = true;
                foreach (InstallationInfo.ProductInfo info in InstallationInfo.InstalledProducts)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    sb.Append(info.ProductCode);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception occurred retrieving product codes: ", ex);
                // Any exception while enumerating gives an empty string, the same result as having
                // no products installed.
                return String.Empty;
            }
        }

        /// <summary>
        /// Builds the list the same way as GetProductCodes, but from each product's SKU.
        /// </summary>
        public string GetSKUs()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                bool first = true;
                foreach (InstallationInfo.ProductInfo info in InstallationInfo.InstalledProducts)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        sb.Append(",");
                    }
                    sb.Append(info.SKU);
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception occurred retrieving SKU number: ", ex);
                return String.Empty;
            }
        }

        public string GetCountryCode()
        {
            return InstallationInfo.CountryCode;
        }

        public string GetLocale()
        {
            return Utility.GetLocaleJavaString();
        }

        public void DisplayHomePage()
        {
            try
            {
                // also need to check internet connectivity because we're going
                // to try to navigate to a web page
                if (Utility.IsConnectedToInternet())
                {
                    if (mDisplayHomepageCall != null)
                    {
                        mDisplayHomepageCall();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.LogMessage("Exception occurred displaying the homepage", ex);
            }
        }

        /// <summary>
        /// Reads the version from the GameController instance without a try/catch, so failures
        /// reach the caller.
        /// </summary>
        public string GetGameVersion()
        {
            return GameController.Instance.GameVersion;
        }

        /// <summary>
        /// Passes the unsigned value from GameConfig through unchanged.
        /// </summary>
        public uint GetInstalledProducts()
        {
            return GameConfig.GetInstalledProducts();
        }
    }
}
