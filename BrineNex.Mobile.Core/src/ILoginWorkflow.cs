/*
 * Declares a two-step login. Login takes the credentials, app version and user agent;
 * CompleteLogin takes a gateway id. Both calls return LoginWorkflowResult and can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Core
{
	public interface ILoginWorkflow
	{
		Task<LoginWorkflowResult> Login(string userName, string password,
			System.Version appVersion, string userAgent, CancellationToken cancellationToken);

		Task<LoginWorkflowResult> CompleteLogin(string gatewayId, CancellationToken cancellationToken);
	}
}
