using System;

namespace Sims3Launcher
{
    /// <summary>
    /// The launcher's one log, shared by every class. Messages are dropped until AppManager sets
    /// LogFilePath (see AppLogger). The tag overloads write "tag: message", unless the tag is a format.
    /// </summary>
    internal static class Log
    {
        private static readonly AppLogger sLogger = new AppLogger();

        internal static string LogFilePath
        {
            set { sLogger.LogFilePath = value; }
        }

        public static void LogMessage(string message)
        {
            sLogger.LogMessage(message);
        }

        public static void LogMessage(string message, Exception ex)
        {
            sLogger.LogMessage(message, ex);
        }

        public static void LogMessage(string message, params object[] args)
        {
            sLogger.LogMessage(message, args);
        }

        public static void LogMessage(string tag, string message)
        {
            // A format with one string argument lands here too: it is formatted, not tagged.
            sLogger.LogMessage(tag.Contains("{0}") ? string.Format(tag, message) : tag + ": " + message);
        }

        public static void LogMessage(string tag, string message, Exception ex)
        {
            sLogger.LogMessage(tag + ": " + message, ex);
        }
    }
}
