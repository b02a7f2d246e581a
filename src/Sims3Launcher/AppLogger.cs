/*
 * Appends timestamped lines to a log file chosen through the write-only LogFilePath. Setting a
 * path deletes any old file there, and an empty or null path turns logging off. Each write opens,
 * appends to and closes the file, discarding any exception raised while writing.
 */
using System;
using System.IO;

namespace Sims3Launcher
{
    public class AppLogger : ILog
    {
        public void LogMessage(string message)
        {
            try
            {
                if (!String.IsNullOrEmpty(mLogFilePath))
                {
                    using (StreamWriter sw = File.AppendText(mLogFilePath))
                    {
                        sw.WriteLine(String.Format("[{0}] {1}", DateTime.Now.ToString(), message));
                        sw.Close();
                    }
                }
            }
            catch (Exception)
            {}
        }

        /// <summary>
        /// String.Format runs before the guarded write, so a bad format string or a missing
        /// argument throws to the caller.
        /// </summary>
        public void LogMessage(string message, params object[] args)
        {
            LogMessage(String.Format(message, args));
        }

        public void LogMessage(string message, Exception ex)
        {
            LogMessage(String.Format("{0}\n{1}\n{2}\n", message, ex.ToString(), ex.StackTrace));
        }

        public string LogFilePath
        {
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    mLogFilePath = value;

                    // A failed delete is ignored, so later lines are appended after the old
                    // content.
                    if (File.Exists(mLogFilePath))
                    {
                        try
                        {
                            File.Delete(mLogFilePath);
                        }
                        catch (Exception)
                        {
                        } 
                    }
                }
                else
                {
                    mLogFilePath = String.Empty;
                }
            }
        }


        string mLogFilePath = String.Empty;
    }
}
