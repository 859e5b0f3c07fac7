/*
 * Exposes the broker URL that a connection is configured to use.
 */
namespace BrineNex.Mobile.Communications.Broker
{
    public interface IBrokerConnectionSettings
    {
        string BrokerUrl { get; }
    }    
}
