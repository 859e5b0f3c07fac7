using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IAuthService
	{
		Task<IResultInfo<AuthToken>> Authenticate(string usr, string pwd, bool rememberMe, CancellationToken cancellationToken);
	}
}
