namespace BrineNex.Mobile.WiFiConfiguration
{
    /// <summary>
    /// Marks the screens of the Wi-Fi set-up, so no second set-up is started over them.
    /// </summary>
    public interface IWiFiConfigActivity
    {
    }
}
