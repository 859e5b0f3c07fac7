namespace BrineNex.Mobile.Geofencing
{
    /// <summary>
    /// The messages GeofencingActivity posts to itself through its pause handler.
    /// </summary>
    public enum eGeofencingActivityMessage
    {
        ObtainDevices = 1,
        DevicesObatined = 2,
    }
}
