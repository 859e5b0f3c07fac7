using System.Threading.Tasks;

namespace BrineNex.Mobile.Core.Broker
{
	public interface IBrokerChannelDialer
	{
		Task ConnectAsync();

		Task DisconnectAsync();
	}
}
