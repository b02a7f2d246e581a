/*
 * Init takes a locale string and returns success as bool; errors arrive through ErrorEvent as
 * ErrorInfo.
 */
namespace Sims3Launcher
{
	public interface IConnectionManager
	{
		bool Init(string localeString);
		
		void Update();
		
		void Shutdown();

        void LogTelemetryData();

        TSLHost.TelemetryPermissionSetting TelemetryPermissions { get; }

        event ErrorEventHandler ErrorEvent;
	}
}
