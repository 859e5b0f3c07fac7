namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Marks the screens of the Wi-Fi set-up, so that a gateway's access point seen meanwhile does
    /// not start the set-up again.
    /// </summary>
    public interface IWiFiConfigActivity
    {
    }
}
