/*
 * Consent states; Undetermined is -1, so Never is 0 and the default.
 */
namespace TSLHost
{
	#region Telemetry permissions

	public enum TelemetryPermissionSetting
	{
		kTelemetryPermission_Undetermined = -1,
		kTelemetryPermission_Never,
		kTelemetryPermission_Always,
		kTelemetryPermission_OptOut
	}

	#endregion
}
