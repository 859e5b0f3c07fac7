/*
 * Callback that is invoked with the network name when an SSID is clicked.
 */
namespace BrineNex.Mobile.WiFiConfiguration
{
  public interface ISsidClickHandler
  {
    void OnSsidClick(string ssid);
  }
}
