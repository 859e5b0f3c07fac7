using System.Threading.Tasks;

namespace BrineNex.Mobile.Core.Broker
{
	public interface IBrokerChannelDialer
	{
		Task ConnectAsync();

		Task DisconnectAsync();

		/// <summary>
		/// While true, no reconnection is attempted.
		/// </summary>
		bool Pause { get; set; }
	}
}
