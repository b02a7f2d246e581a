/*
 * Logging contract of three LogMessage overloads, implemented by AppLogger.
 */
using System;

namespace Sims3Launcher
{
	public interface ILog
	{
		void LogMessage(string message);

		void LogMessage(string message, params object[] args);

		void LogMessage(string message, Exception ex);
	}
}
