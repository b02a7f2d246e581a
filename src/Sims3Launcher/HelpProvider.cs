/*
 * Opens a localised HTML help page for one of the launcher's panels. ShowHelp maps a Context to a
 * configuration key and reads the page file name from Config. OpenLocalHTMLPage then builds a path
 * under the executable's HelpPages folder and a language subfolder, and OpenHTMLPage hands that
 * path to explorer.exe. Each step returns false when it has nothing to open, so callers get a
 * single success flag.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;

namespace Sims3Launcher
{
    internal sealed class HelpProvider
    {
        internal enum Context
        {
            kDownloadManager,
            kUploadManager,
            kSoftwareUpdates,
            kMediaManager,
            kContentManager
        }

        /// <summary>
        /// These are keys looked up in the Constants.kGroupName configuration group, not the page
        /// file names themselves.
        /// </summary>
        const string kDownloadPanelHelp = "DownloadPanelHelp";
        const string kUploadPanelHelp = "UploadPanelHelp";
        const string kUpdatesPanelHelp = "UpdatesPanelHelp";
        const string kMediaPanelHelp = "MediaPanelHelp";
        const string kContentPanelHelp = "ContentPanelHelp";

        /// <summary>
        /// Explorer opens the page in the shell's associated program (Mono's own shell open starts
        /// no program for a document, so the page goes to explorer.exe by name). Returns false
        /// for a null or empty path.
        /// </summary>
        private static bool OpenHTMLPage(string pagePath)
        {
            if ((pagePath != null) && (pagePath.Length > 0))
            {
                bool openSucceeded = true;
                try
                {
                    // The path is wrapped in quotes so that a folder name containing spaces
                    // reaches explorer as one argument.
                    Process.Start("explorer.exe", "\"" + pagePath + "\"");
                }
                catch (System.ComponentModel.Win32Exception e)
                {
                    // Only a Win32Exception with this error code is shown and counted as a
                    // failure; any other Win32Exception is swallowed, and the method still returns
                    // true.
                    if (e.ErrorCode == -2147467259)
                    {
                        MessageBox.Show(e.Message);
                        openSucceeded = false;
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                    openSucceeded = false;
                }
                return openSucceeded;
            }
            return false;
        }

        private static bool OpenLocalHTMLPage( string pageName)
        {
            if ((pageName != null) && (pageName.Length > 0))
            {
                try
                {
                    string exePath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

                    // With a page name of Downloads.html the result is <exe
                    // folder>\HelpPages\<code>\Downloads.html, where the code is ToHALCode applied
                    // to the current UI culture's IETF tag.
                    string pagePath = exePath + System.IO.Path.DirectorySeparatorChar + "HelpPages" + System.IO.Path.DirectorySeparatorChar +
                        SharedDotNet.LanguageCodes.ToHALCode(System.Globalization.CultureInfo.CurrentUICulture.IetfLanguageTag)
                        + System.IO.Path.DirectorySeparatorChar + pageName;
                    return OpenHTMLPage(pagePath);
                }
                catch (System.ArgumentException)
                {

                }
            }
            return false;
        }
        internal static bool ShowHelp(Context context)
        {
            string pageName = string.Empty;

            switch (context)
            {
                case Context.kUploadManager:
                    pageName = kUploadPanelHelp;
                    break;
                case Context.kDownloadManager:
                    pageName = kDownloadPanelHelp;
                    break;
                case Context.kMediaManager:
                    pageName = kMediaPanelHelp;
                    break;
                case Context.kSoftwareUpdates:
                    pageName = kUpdatesPanelHelp;
                    break;
                case Context.kContentManager:
                    pageName = kContentPanelHelp;
                    break;
            }

            // A context with no case above keeps the empty name and opens nothing.
            if (pageName == string.Empty)
            {
                return false;
            }
            // A missing or empty configuration entry also yields false, without touching the file
            // system.
            string helpPageName = Config.GetEntry(Constants.kGroupName, pageName, string.Empty);
            return ((helpPageName != null) && (helpPageName != string.Empty)) ? OpenLocalHTMLPage(helpPageName) : false;

        }





    }
}
