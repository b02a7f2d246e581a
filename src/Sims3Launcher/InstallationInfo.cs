/*
 * Reads installation details from the local machine registry and game ini files and caches them in
 * static fields for the life of the process. Two lazy loaders back the public properties.
 * GetStaticInfo fills country, locale, telemetry, SKU and the EADM installer path from one
 * registry root, and GetInstalledProductsInfo builds the product list from GetCurrentProductInfo,
 * GetBaseGameInfo and GetWBInfo. IsAnyEPorSPInstalled selects which registry root and which
 * version source are used. Each loader sets its loaded flag when it finishes, even if a read
 * inside it failed and was logged, so a failed read is not retried.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows.Forms;
using FirstTimeWizard;
using System.IO;

namespace Sims3Launcher
{
    internal static class InstallationInfo
    {
        private const string kDefBGProductCode_Key = @"SOFTWARE\PririTia\The Sims Medieval\The Sims Medieval\ergc";
        private const string kDefBGKeyRoot = @"SOFTWARE\BelmeVik\The Sims Medieval";
        /// <summary>
        /// Value names read under a product's root registry key.
        /// </summary>
        private const string kKeyCountryCode = @"Country";
        private const string kKeySku = @"SKU";
        private const string kKeyLocale = @"Locale";
        private const string kKeyTelemetry = @"Telemetry";
        private const string kKeyInstallDir = @"Install Dir";

        private const string kDefWBKeyRoot = @"SOFTWARE\Sims\The Sims 3 Create a World";

        /// <summary>
        /// Joined to the install directory to form EADMExePath; the file itself is never checked
        /// for existence.
        /// </summary>
        private const string kEADMRelativePath = @"Support\EADM\eadm-installer.exe";
        /// <summary>
        /// kDefaultBGContentId is the fallback used when DefaultSettings has no SKU-specific base
        /// game patch target entry.
        /// </summary>
        private const string kDefaultBGContentId = @"sims_medieval_dd";
        private const string kDefaultWBContentId = @"sims3_worldbuilder";

        private const string kVersionGroup = @"Version";
        private const string kWBVersionKey = @"WBVersion";
        private const string kGameVersionKey = @"GameVersion";
        /// <summary>
        /// Reported as the base game version when no other source supplies one.
        /// </summary>
        private const string kDefVersion = @"0.0.0.0";

        private const string kWBIniFile = @"WorldBuilder.ini";
        private const string kDefIniFile = @"Default.ini";

        /// <summary>
        /// Each value is a distinct bit, so product types can be OR-combined into a mask.
        /// </summary>
        [Flags]
        public enum ProductType : uint
        {
            kBaseGame = 1,
            kEP_SP = 2,
            kWB = 4,
        }

        /// <summary>
        /// Plain value type; any field left unset stays null, for example ProductCode when its
        /// registry key is missing.
        /// </summary>
        public struct ProductInfo
        {
            public string ProductCode;
            public string SKU;
            public string InstallDir;
            public ProductType ProductType;
            public string ContentId;
            public string Version;
        }

        private static string mCountryCode = string.Empty;
        private static string mLocaleString = string.Empty;
        private static bool mbTelemetryOptIn = false;
        private static string mEADMExePath = string.Empty;
        private static string mSKU = string.Empty;
        /// <summary>
        /// Filled once by GetInstalledProductsInfo; InstalledProducts returns this same list
        /// instance every time, so a change made by one caller is seen by all later callers.
        /// </summary>
        private static List<ProductInfo> mInstalledProducts = new List<ProductInfo>();
        private static bool mbInstalledProductsLoaded = false;
        private static bool mbStaticInfoLoaded = false;

        public static List<ProductInfo> InstalledProducts
        {
            get
            {
                GetInstalledProductsInfo();
                return mInstalledProducts;
            }
        }

        public static string CountryCode
        {
            get
            {
                GetStaticInfo();
                return mCountryCode;
            }
        }

        public static string LocaleString
        {
            get
            {
                GetStaticInfo();

                // Falls back to en-US when the stored value is an empty string; a missing value
                // already defaults to en-US in GetStaticInfo.
                if (string.IsNullOrEmpty(mLocaleString))
                {
                    mLocaleString = @"en-US";
                }

                return mLocaleString;
            }
        }

        public static bool TelemetryOptIn
        {
            get
            {
                GetStaticInfo();
                return mbTelemetryOptIn;
            }
        }

        /// <summary>
        /// Empty when the root key is missing or when its install directory does not exist.
        /// </summary>
        public static string EADMExePath
        {
            get
            {
                GetStaticInfo();
                return mEADMExePath;
            }
        }

        public static string SKU
        {
            get
            {
                GetStaticInfo();
                return mSKU;
            }
        }

        private static ProductInfo GetBaseGameInfo()
        {
            ProductInfo pinfo = new ProductInfo();
            
            RegistryKey pcKey = null;
            RegistryKey rootKey = null;
            try
            {
                pinfo.SKU = @"1"; 
                pinfo.ProductType = ProductType.kBaseGame;
                pinfo.Version = kDefVersion;

                string pcKeyPath = DefaultSettings.GetSetting("BGProductCodeKey", kDefBGProductCode_Key);

                pcKey = Registry.LocalMachine.OpenSubKey(pcKeyPath);
                if (pcKey != null)
                {
                    // The key's default (unnamed) value is taken as the product code.
                    pinfo.ProductCode = Convert.ToString(pcKey.GetValue(string.Empty, string.Empty));
                }

                string rootKeyPath = DefaultSettings.GetSetting("BGKeyRoot", kDefBGKeyRoot);

                rootKey = Registry.LocalMachine.OpenSubKey(rootKeyPath);
                if (rootKey != null)
                {
                    pinfo.SKU = Convert.ToString(rootKey.GetValue(kKeySku, string.Empty));
                    pinfo.InstallDir = Convert.ToString(rootKey.GetValue(kKeyInstallDir, string.Empty));
                    // The suffix is appended even when Install Dir is empty, which gives
                    // "\Game\Bin"; the Directory.Exists check below then rejects that path.
                    pinfo.InstallDir += @"\Game\Bin";
                }

                // With SKU "1" the setting looked up is BGPatchTargetId_SKU1, falling back to
                // kDefaultBGContentId.
                pinfo.ContentId = DefaultSettings.GetSetting(string.Format(@"BGPatchTargetId_SKU{0}", pinfo.SKU), kDefaultBGContentId);

                if (!IsAnyEPorSPInstalled())
                {
                    pinfo.Version = GameController.Instance.GameVersion;
                }
                else if (Directory.Exists(pinfo.InstallDir))
                {
                    string iniFile = Path.Combine(pinfo.InstallDir, kDefIniFile);
                    pinfo.Version = Config.GetEntry(iniFile, kVersionGroup, kGameVersionKey, kDefVersion);
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("InstallationInfo: error getting base game info", e);
            }
            finally
            {
                // Keys are closed here so they are released even when a read throws.
                if (null != pcKey)
                {
                    pcKey.Close();
                }

                if (rootKey != null)
                {
                    rootKey.Close();
                }
            }

            return pinfo;
        }

        private static bool GetWBInfo(ref ProductInfo wbInfo)
        {
            return false;
        }

        /// <summary>
        /// Follows the same pattern as GetBaseGameInfo for the current expansion product. The
        /// differences: registry paths and content id have no built-in fallback, Install Dir gets
        /// no suffix, and Version is the running game's.
        /// </summary>
        private static ProductInfo GetCurrentProductInfo()
        {
            ProductInfo pinfo = new ProductInfo();

            RegistryKey pcKey = null;
            RegistryKey rootKey = null;
            try
            {
                pinfo.SKU = @"1";
                pinfo.ProductType = ProductType.kEP_SP;
                pinfo.Version = GameController.Instance.GameVersion;

                string pcKeyPath = DefaultSettings.GetSetting("ProductCodeKey", string.Empty);

                pcKey = Registry.LocalMachine.OpenSubKey(pcKeyPath);
                if (pcKey != null)
                {
                    pinfo.ProductCode = Convert.ToString(pcKey.GetValue(string.Empty, string.Empty));
                }

                string rootKeyPath = DefaultSettings.GetSetting("KeyRoot", string.Empty);
                
                rootKey = Registry.LocalMachine.OpenSubKey(rootKeyPath);
                if (rootKey != null)
                {
                    pinfo.SKU = Convert.ToString(rootKey.GetValue(kKeySku, string.Empty));
                    pinfo.InstallDir = Convert.ToString(rootKey.GetValue(kKeyInstallDir, string.Empty));
                }

                pinfo.ContentId = DefaultSettings.GetSetting(string.Format(@"PatchTargetId_SKU{0}", pinfo.SKU), string.Empty);
            }
            catch (Exception e)
            {
                Log.LogMessage("InstallationInfo: error getting base game info", e);
            }
            finally
            {
                if (null != pcKey)
                {
                    pcKey.Close();
                }

                if (rootKey != null)
                {
                    rootKey.Close();
                }
            }

            return pinfo;
        }

        private static bool IsAnyEPorSPInstalled()
        {
            return false;
        }

        /// <summary>
        /// When the current product is present it is added before the base game, so it comes first
        /// in the list.
        /// </summary>
        private static void GetInstalledProductsInfo()
        {
            if (mbInstalledProductsLoaded)
            {
                return;
            }

            if (IsAnyEPorSPInstalled())
            {
                mInstalledProducts.Add(GetCurrentProductInfo());
            }

            mInstalledProducts.Add(GetBaseGameInfo());

            ProductInfo wbInfo = new ProductInfo();
            if (GetWBInfo(ref wbInfo))
            {
                mInstalledProducts.Add(wbInfo);
            }

            mbInstalledProductsLoaded = true;
        }


        private static void GetStaticInfo()
        {
            if (mbStaticInfoLoaded)
            {
                return;
            }

            string regKeyRoot = string.Empty;

            // The settings root matches the product whose static info is read.
            if (IsAnyEPorSPInstalled())
            {
                regKeyRoot = DefaultSettings.GetSetting("KeyRoot", string.Empty);
            }
            else
            {
                regKeyRoot = DefaultSettings.GetSetting("BGKeyRoot", kDefBGKeyRoot);
            }

            RegistryKey rootKey = null;

            try
            {
                rootKey = Registry.LocalMachine.OpenSubKey(regKeyRoot); 
                if (null != rootKey)
                {
                    mCountryCode = Convert.ToString(rootKey.GetValue(kKeyCountryCode, string.Empty));
                    mLocaleString = Convert.ToString(rootKey.GetValue(kKeyLocale, @"en-US"));
                    // A missing value counts as 1, so opt-in defaults to true and only 0 turns it
                    // off. A non-numeric value throws and is caught below, which leaves SKU and
                    // EADMExePath unset.
                    mbTelemetryOptIn = (0 == Convert.ToInt32(rootKey.GetValue(kKeyTelemetry, 1)) ? false : true);
                    mSKU = Convert.ToString(rootKey.GetValue(kKeySku, string.Empty));

                    string installDir = Convert.ToString(rootKey.GetValue(kKeyInstallDir, string.Empty));

                    // Directory.Exists returns false for an empty path, so a missing Install Dir
                    // value also ends up here.
                    if (!Directory.Exists(installDir))
                    {
                        Log.LogMessage("InstallationInfo: could not find install directory");
                        mEADMExePath = string.Empty;
                    }
                    else
                    {
                        mEADMExePath = Path.Combine(installDir, kEADMRelativePath);
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("InstallationInfo: error getting static info", e);
            }
            finally
            {
                if (null != rootKey)
                {
                   rootKey.Close(); 
                }
            }

            // Set after a failure as well, so the properties keep whatever was read before the
            // failure.
            mbStaticInfoLoaded = true;
        }
    }
}
