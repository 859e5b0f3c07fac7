namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// The centre and radius a geofence is built from.
    /// </summary>
    public interface IGeofencingConfig
    {
    }
}
