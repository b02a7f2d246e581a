/*
 * AppSettings keeps the launcher's user preferences in memory and mirrors them to a per-user
 * registry key. The instance is created on first access, and its constructor calls Load. Load
 * reads each value with a fallback default, or, if the key is missing, creates it and writes the
 * defaults through Save. The setters for UpdateMode, DateTimeOffline, PageIndex, IsFirstRun and
 * CustomContentDisabled each write the whole set back at once. Registry failures are logged rather
 * than thrown.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Sims3Launcher
{
    #region Enums

    /// <summary>
    /// Stored in the registry as its integer value: kDisabled is 0, kPrompt is 1 and kAlways is 2,
    /// by declaration order.
    /// </summary>
    public enum SoftwareUpdateMode : int
    {
        kDisabled,
        kPrompt,
        kAlways
    }
    #endregion

    #region Data Classes
    class AppSettings
    {
        private static AppSettings sInstance;
        public static AppSettings Instance
        {
            get
            {
                if (sInstance == null)
                {
                    sInstance = new AppSettings();
                }
                return sInstance;
            }
        }

        /// <summary>
        /// The path is opened under Registry.CurrentUser, so each Windows user has separate
        /// settings.
        /// </summary>
        const string kKeyRoot = @"Software\PririTia\The Sims Medieval\Launcher\Settings";

        const string kKeySoftwareUpdateMode = "UpdateMode";
        const string kKeyDateTimeOffline = "DateTimeOffline";
        const string kKeyPageIndex = "PageIndex";
        const string kKeyFirstRun = "FirstRun";
        const string kKeyCCDisabled = "CCDisabled";
        const string kKeyDiscAuthDrive = "DiscAuthDrive";

        SoftwareUpdateMode mSoftwareUpdateMode = SoftwareUpdateMode.kPrompt;
        DateTime mDateTimeOffline = DateTime.Now;
        int mPageIndex;
        /// <summary>
        /// Non-zero means first run, so a fresh install starts as a first run until IsFirstRun is
        /// set to false.
        /// </summary>
        int mFirstRun = 1;
        int mCCDisabled;
        string mDiscAuthDrive = String.Empty;

        private AppSettings()
        {
            Load();
        }

        public void Load()
        {
            RegistryKey rootKey = null;
            try
            {
                rootKey = Registry.CurrentUser.OpenSubKey(kKeyRoot);
                if (rootKey != null)
                {
                    // GetValue returns the supplied default when a value name is absent, so a
                    // partly filled key still loads and the missing entries get their defaults.
                    mSoftwareUpdateMode = (SoftwareUpdateMode)Convert.ToInt32(rootKey.GetValue(kKeySoftwareUpdateMode, Convert.ToInt32(SoftwareUpdateMode.kPrompt)));
                    // SetValue stores a DateTime as its string form, so it is parsed back here
                    // with Convert.ToDateTime.
                    mDateTimeOffline = Convert.ToDateTime(rootKey.GetValue(kKeyDateTimeOffline, DateTime.Now));
                    mPageIndex = Convert.ToInt32(rootKey.GetValue(kKeyPageIndex, 0));
                    mFirstRun = Convert.ToInt32(rootKey.GetValue(kKeyFirstRun, 1));
                    mCCDisabled = Convert.ToInt32(rootKey.GetValue(kKeyCCDisabled, 0));
                    mDiscAuthDrive = Convert.ToString(rootKey.GetValue(kKeyDiscAuthDrive, string.Empty));
                }
                else
                {
                    // The new key is closed at once because Save opens its own writable handle to
                    // write the defaults.
                    rootKey = Registry.CurrentUser.CreateSubKey(kKeyRoot, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    rootKey.Close();
                    // Create keys and set defaults
                    Save();
                }
            }
            catch (Exception ex)
            {
                // Values are converted in sequence, so a failure partway leaves the earlier fields
                // loaded and the later ones at their defaults.
                Log.LogMessage("Unable to read app settings from registry", ex);
            }
            finally
            {
                if (null != rootKey)
                {
                    rootKey.Close();
                }
            }
        }

        public void Save()
        {
            try
            {
                // If the key is absent this returns null, the first SetValue throws into the
                // catch, and nothing is written.
                RegistryKey rootKey = Registry.CurrentUser.OpenSubKey(kKeyRoot, true);
                rootKey.SetValue(kKeySoftwareUpdateMode, (int)mSoftwareUpdateMode);
                rootKey.SetValue(kKeyDateTimeOffline, mDateTimeOffline);
                rootKey.SetValue(kKeyPageIndex, mPageIndex);
                rootKey.SetValue(kKeyFirstRun, mFirstRun);
                rootKey.SetValue(kKeyCCDisabled, mCCDisabled);
                // An empty drive is not written, so a value already stored under that name stays
                // in the registry.
                if (!String.IsNullOrEmpty(mDiscAuthDrive))
                {
                    rootKey.SetValue(kKeyDiscAuthDrive, mDiscAuthDrive);
                }
                rootKey.Close();
            }
            catch (Exception ex)
            {
                Log.LogMessage("Unable to save app settings in registry", ex);
            }
        }

        public SoftwareUpdateMode UpdateMode
        {
            get { return mSoftwareUpdateMode; }
            set
            {
                mSoftwareUpdateMode = value;
                Save();
            }
        }

        public DateTime DateTimeOffline
        {
            get { return mDateTimeOffline; }
            set
            {
                mDateTimeOffline = value;
                Save();
            }
        }

        public int PageIndex
        {
            get { return mPageIndex; }
            set
            {
                mPageIndex = value;
                Save();
            }
        }

        public bool IsFirstRun
        {
            // Any non-zero stored value reads as true.
            get { return (mFirstRun != 0); }
            set
            {
                if (value)
                {
                    mFirstRun = 1;
                }
                else
                {
                    mFirstRun = 0;
                }
                Save();
            }
        }

        public bool CustomContentDisabled
        {
            get { return (mCCDisabled != 0); }
            set
            {
                if (value)
                {
                    mCCDisabled = 1;
                }
                else
                {
                    mCCDisabled = 0;
                }
                Save();
            }
        }

        public string DiscAuthDrive
        {
            get { return mDiscAuthDrive; }
            set
            {
                // Unlike the other setters this does not call Save, so the drive is persisted only
                // when a later setter or an explicit Save runs.
                mDiscAuthDrive = value;
            }
        }
    }
    #endregion// Data Classes
}// Sims3Launcher
