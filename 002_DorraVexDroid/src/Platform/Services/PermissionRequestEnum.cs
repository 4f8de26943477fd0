namespace DorraVex.Droid.Platform.Services
{
    /// <summary>
    /// Request codes under which the platform's answers come back to the top activity.
    /// </summary>
    public enum PermissionRequestEnum
    {
        /// <summary>
        /// The system dialog that turns location on (GPSSettingsService).
        /// </summary>
        GpsOn = 1
    }
}
