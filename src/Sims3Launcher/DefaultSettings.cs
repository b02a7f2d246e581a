/*
 * Loads key/value defaults from an ini file embedded in the assembly. This happens once, when the
 * class is first used, and lookups are answered from that in-memory table. A failed or partial
 * load is silent, and lookups then fall back to the caller's default.
 */
using System;
using System.Collections.Generic;
using Sims3Launcher.Store;
using System.Reflection;
using System.IO;
using System.Text.RegularExpressions;

namespace Sims3Launcher
{
    class DefaultSettings
    {
        private static DefaultSettings sInstance = new DefaultSettings();
        private Dictionary<string, string> mSettings = new Dictionary<string, string>();

        private DefaultSettings()
        {
            StreamReader inputFile = null;
            try
            {
                Assembly thisAssembly = Assembly.GetExecutingAssembly();
                inputFile = new StreamReader(thisAssembly.GetManifestResourceStream("Sims3Launcher.Resources.DefaultSettings.ini"));
                // A line is taken only if it has at least one character on each side of an '=', so
                // blank lines, comments and lines such as "=x" are skipped.
                Regex kvPattern = new Regex(@".+=.+", RegexOptions.Compiled);
                while (-1 != inputFile.Peek())
                {
                    string line = inputFile.ReadLine();
                    if (kvPattern.IsMatch(line))
                    {
                        // Splitting at the first '=' keeps any later ones in the value: " a = b=c
                        // " gives key "a" and value "b=c". A repeated key keeps its last value.
                        string[] kvArr = line.Split(new char[] { '=' }, 2);
                        string key = kvArr[0].Trim();
                        string value = kvArr[1].Trim();
                        mSettings[key] = value;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (inputFile != null)
                    inputFile.Close();
            }
        }

        public static string GetSetting(string key, string defaultVal)
        {
            try
            {
                if (!string.IsNullOrEmpty(key) && sInstance.mSettings.ContainsKey(key))
                    return sInstance.mSettings[key];
            }
            catch (Exception)
            {
            }

            return defaultVal;
        }
    }
}
