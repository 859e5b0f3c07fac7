/*
 * Formats a temperature with a dot decimal separator and a degree sign.
 */
namespace BrineNex.Mobile.Infrastructure
{
    public static class UIHelper
    {
        public static string FormatTemperature(decimal temp)
        {
            return temp.ToString().Replace(",", ".") + "°";
        }
    }
}
