/*
 * Holds the HasSlp flag that ConsKwhSequences writes into its query string.
 */
namespace BrineNex.Mobile.Communications.Proxies
{
    public class ReportProxyContext : IReportProxyContext
    {
        public bool HasSlp { get; set; }
    }
}
