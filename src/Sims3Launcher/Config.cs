using System;
using System.Collections.Generic;
using System.IO;

namespace Sims3Launcher
{
    /// <summary>
    /// Reads INI-style config files: "[Group]" lines, then "key = value" lines; lines starting with
    /// ';' are comments. Group and key names ignore case, as in Windows profile files. The
    /// launcher's own file, Default.ini in the application's folder, is read once; a file the caller
    /// names is read on every call. A missing file, group or key gives the caller's default.
    /// </summary>
    internal static class Config
    {
        private const string kConfigFileName = "Default.ini";

        private static Dictionary<string, Dictionary<string, string>> sLauncherEntries;

        public static string GetEntry(string group, string key, string def)
        {
            if (null == sLauncherEntries)
            {
                sLauncherEntries = ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, kConfigFileName));
            }
            return Lookup(sLauncherEntries, group, key, def);
        }

        public static string GetEntry(string iniFile, string group, string key, string def)
        {
            return Lookup(ReadFile(iniFile), group, key, def);
        }

        /// <summary>
        /// Takes "true"/"false" or a number, where any number but 0 is true.
        /// </summary>
        public static bool GetEntryAsBool(string group, string key, bool def)
        {
            string value = GetEntry(group, key, null);
            bool result;
            int number;
            if (bool.TryParse(value, out result))
            {
                return result;
            }
            if (int.TryParse(value, out number))
            {
                return (0 != number);
            }
            return def;
        }

        /// <summary>
        /// A value that is not a number, or not above 0 when bPositiveOnly is set, gives def.
        /// </summary>
        public static int GetEntryAsInt(string group, string key, int def, bool bPositiveOnly)
        {
            int result;
            if (int.TryParse(GetEntry(group, key, null), out result) && (!bPositiveOnly || result > 0))
            {
                return result;
            }
            return def;
        }

        private static string Lookup(Dictionary<string, Dictionary<string, string>> entries, string group, string key, string def)
        {
            Dictionary<string, string> groupEntries;
            string value;
            if (entries.TryGetValue(group, out groupEntries) && groupEntries.TryGetValue(key, out value))
            {
                return value;
            }
            return def;
        }

        /// <summary>
        /// An unreadable file gives no entries. Lines before the first group and lines without '='
        /// are skipped; a repeated key keeps its last value.
        /// </summary>
        private static Dictionary<string, Dictionary<string, string>> ReadFile(string iniFile)
        {
            Dictionary<string, Dictionary<string, string>> entries =
                new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            try
            {
                Dictionary<string, string> groupEntries = null;
                foreach (string rawLine in File.ReadAllLines(iniFile))
                {
                    string line = rawLine.Trim();
                    int equals = line.IndexOf('=');
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        string group = line.Substring(1, line.Length - 2).Trim();
                        if (!entries.TryGetValue(group, out groupEntries))
                        {
                            groupEntries = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                            entries[group] = groupEntries;
                        }
                    }
                    else if (null != groupEntries && !line.StartsWith(";") && equals > 0)
                    {
                        groupEntries[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogMessage("Config: cannot read " + iniFile, e);
            }
            return entries;
        }
    }
}
