/*
 * Wraps a real account proxy and forwards every call to it unchanged while the app's demo-mode
 * flag is off. When the flag is on, each method returns a canned successful result with status 200
 * and never calls the wrapped proxy. The flag is read on every call, so switching it affects the
 * next request at once. Only the async login waits for the inherited Delay and varies the sample
 * name by the configured brand.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Demo
{
	public class AccountProxyDemo : ProxyDemoBase, IAccountProxy
	{
		private IAccountProxy m_accountProxy;

		public AccountProxyDemo(IAccountProxy accountProxy)
		{
			// Rejects a null proxy here, so the live-mode branches can call it without checks.
			Check.That<PreCondition>().WithId("710201000923").IsNotNull(accountProxy);
			m_accountProxy = accountProxy;
		}

		public async Task<ProxyResult<LoginResultDTO_V2>> Login(LoginRequestDTO request, bool secure = true,
			CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!AppState._.DemoMode)
			{
				return await m_accountProxy.Login(request, secure, cancellationToken);
			}
			else
			{
				// The simulated latency observes the token, so a cancelled login stops here and
				// returns no demo result.
				await TaskEx.Delay(Delay, cancellationToken);
				// Account = { ... } sets properties on the Account instance that LoginResultDTO_V2
				// already holds rather than creating a new one, so it throws if that instance is
				// null.
				var res = new LoginResultDTO_V2 { AuthToken = "authTokenDemo", Account = { FirstName = "Mario", LastName = "Rossi" } };
				// Any brand without a case keeps the default sample name set above.
				switch (AppSettings._.Brand)
				{
					case eBrand.DIRECT:
						res.Account.FirstName = "Max";
						res.Account.LastName = "Mustermann";
						break;
					case eBrand.FENSAVIA:
						res.Account.FirstName = "Sample";
						res.Account.LastName = "customer";
						break;
				}
				return new ProxyResult<LoginResultDTO_V2>(true, 200, res);
			}
		}

		public ProxyResult<LoginResultDTO_V2> LoginSync(string usr, string pwd, bool secure)
		{
			if (!AppState._.DemoMode)
			{
				return m_accountProxy.LoginSync(usr, pwd, secure);
			}
			else
			{
				// Unlike the async login, this returns at once and ignores the brand, so it always
				// gives the default name.
				var res = new LoginResultDTO_V2 { AuthToken = "authTokenDemo", Account = { FirstName = "Mario", LastName = "Rossi" } };
				return new ProxyResult<LoginResultDTO_V2>(true, 200, res);
			}
		}

		public async Task<ProxyResult<Null>> AcceptGdprTermsAndConds(AuthToken authToken, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!AppState._.DemoMode)
			{
				return await m_accountProxy.AcceptGdprTermsAndConds(authToken, cancellationToken);
			}
			else
			{
				return new ProxyResult<Null>(true, 200, Null.Instance);
			}
		}

		public async Task<ProxyResult<AccountDTO>> GetMyAccount(AuthToken authToken, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!AppState._.DemoMode)
			{
				return await m_accountProxy.GetMyAccount(authToken, cancellationToken);
			}
			else
			{
				// The demo account is a default-constructed AccountDTO with no fields set.
				var res = new AccountDTO();
				return new ProxyResult<AccountDTO>(true, 200, res);
			}
		}


		public async Task<ProxyResult<Null>> NewMobileAppUserSession(AuthToken authToken, NewMobileAppUserSessionDTO session, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!AppState._.DemoMode)
			{
				return await m_accountProxy.NewMobileAppUserSession(authToken, session, cancellationToken);
			}
			else
			{
				return new ProxyResult<Null>(true, 200, Null.Instance);
			}
		}

		public async Task<ProxyResult<Null>> AcceptCountrySpecificTermsAndConds(AuthToken authToken, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!AppState._.DemoMode)
			{
				return await m_accountProxy.AcceptCountrySpecificTermsAndConds(authToken, cancellationToken);
			}
			else
			{
				return new ProxyResult<Null>(true, 200, Null.Instance);
			}
		}
	}
}
