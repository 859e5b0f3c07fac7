/*
 * Declares authentication operations that return results rather than a bare token: the sign-in
 * calls wrap an AuthToken in IResultInfo, and CreateAuthToken yields an Option.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IAuthService
	{
		Task<IResultInfo<AuthToken>> Authenticate(string usr, string pwd, bool rememberMe, CancellationToken cancellationToken);

		Task<IResultInfo<AuthToken>> SignIn(string usr, string pwd, bool loadPlantsWithFeatures, CancellationToken cancellationToken);

		/// <summary>
		/// Both parameters have defaults, so a bare SignOut() call passes logout as true.
		/// </summary>
		Task<IResult> SignOut(bool logout = true, CancellationToken cancellationToken = default(CancellationToken));

		Option<AuthToken> CreateAuthToken(Entities.Login login);

		Task NotifyNewMobileAppUserSessionIfNeeded(CancellationToken cancellationToken);
	}
}
