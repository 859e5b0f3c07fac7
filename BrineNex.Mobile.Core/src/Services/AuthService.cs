/*
 * Signs users in and out against the account proxy, keeping AppState's token and the local login
 * store in step. Authenticate does the core work: it clears the token, logs in, stores the
 * returned login details and then publishes the new token. Both SignIn and renewal go through it.
 * Renewal replays a remembered password from the store, and logging out wipes that password and
 * the stored token. The proxy is either passed in or resolved lazily, and a field remembers the
 * last user reported as starting a session.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
	public class AuthService : IAuthService, IAuthTokenRenewalService
	{
		/// <summary>
		/// The container's form: the account proxy is resolved on first use, since the proxy that
		/// renews tokens resolves this service.
		/// </summary>
		public AuthService ( )
		{
			// The proxy field stays null on this path, so the AccountProxy property resolves the
			// proxy through this lazy holder on first use.
			m_lazyAccountProxy = new LazyInjectable<IAccountProxy> ( );
			m_appSettings = new Injectable<IAppSettings> ( ).Value;
			m_appState = new Injectable<AppState> ( ).Value;
			m_database = new Injectable<IDatabase> ( ).Value;
			m_appEnvironment = new Injectable<IAppEnvironment> ( ).Value;
		}

		public AuthService ( IAccountProxy accountProxy, IAppSettings appSettings,
			AppState appState, IDatabase database ) {
			Check.That<PreCondition> ( ).WithId ( "710201000733" ).IsNotNull ( accountProxy );
			Check.That<PreCondition> ( ).WithId ( "710201000734" ).IsNotNull ( appSettings );
			Check.That<PreCondition> ( ).WithId ( "710201000735" ).IsNotNull ( appState );
			Check.That<PreCondition> ( ).WithId ( "710201000736" ).IsNotNull ( database );
			m_accountProxy = accountProxy;
			m_appSettings = appSettings;
			m_appState = appState;
			m_database = database;
		}

		public async Task<IResultInfo<AuthToken>> Authenticate ( String usr, String pwd, Boolean rememberMe,
			CancellationToken cancellationToken ) {
			Check.That<PreCondition> ( ).WithId ( "710201000737" ).IsNotNullOrEmpty ( usr );
			Check.That<PreCondition> ( ).WithId ( "710201000738" ).IsNotNullOrEmpty ( pwd );

			// set to empty AuthToken
			m_appState.AuthToken = AuthToken.None;

			// Because the token was cleared above, a failed or throwing login leaves the app
			// signed out, and a failed result still carries None rather than null.
			var result = new MutableResultInfo<AuthToken> ( ) { Result = AuthToken.None };

			// authenticate
			var request = new LoginRequestDTO { UserName = AppOptions.StripOptionsFromUser ( usr.Trim ( ) ), Password = pwd.Trim ( ) };
			// The name sent is trimmed and stripped of options and the password is trimmed, while
			// the stored login below keeps the name as typed.
			var authRes = await AccountProxy.Login ( request, m_appSettings.SecureLogin, cancellationToken );
			if ( !authRes.Success ) {
				// On failure only the mapped reason is set and nothing is stored, so AppState
				// keeps the None token.
				result.FailureReason = HttpStatusCodeHelper.ToFailureReason ( authRes.StatusCode );
				return result;
			}
			// The flag is compared with true, so a missing value counts as compatible; the
			// exception leaves AppState signed out.
			if ( authRes.Result.IncompatibleAppVersion == true ) {
				throw new IncompatibleAppVersionException ( );
			}

			// set token on app state
			var authToken = new AuthToken ( authRes.Result.AuthToken, AppOptions.StripOptionsFromUser ( usr.Trim ( ) ) );

			// cache login info
			var login = new Entities.Login ( ) { UserName = usr, Password = rememberMe ? pwd : string.Empty, FirstName = authRes.Result.Account?.FirstName, LastName = authRes.Result.Account?.LastName, AuthToken = authRes.Result.AuthToken,
				Role = authRes.Result.Account?.Role, CountryCode = authRes.Result.Account?.CountryCode, AcceptTermsAndCondsOfGdpr = authRes.Result.Account?.AcceptTermsAndCondsOfGdpr ?? false,
				AcceptCountrySpecificTermsAndConds = authRes.Result.Account?.AcceptCountrySpecificTermsAndConds };
			// The password is saved only when rememberMe is set; otherwise it is empty and
			// TryRenewAsync cannot sign this user in again. The account fields pass through as
			// null when no account is returned, except the GDPR flag, which defaults to false.
			m_database.Logins.AddOrUpdate ( login );

			result.Success = true;
			result.Result = authToken;
			// The token is published last, so Changed listeners see it only after the login is
			// stored.
			m_appState.AuthToken = authToken; 

			return result;
		}

		/// <summary>
		/// The third argument is the caller's loadPlantsWithFeatures (the plants are loaded apart
		/// here); a sign-in keeps the password, as the re-logins from a remembered login expect.
		/// </summary>
		public Task<IResultInfo<AuthToken>> SignIn ( String usr, String pwd, Boolean loadPlantsWithFeatures, CancellationToken cancellationToken ) {
			return Authenticate ( usr, pwd, true, cancellationToken );
		}

		/// <summary>
		/// Logging out also forgets the stored password and token of the user.
		/// </summary>
		public Task<IResult> SignOut ( Boolean logout = true, CancellationToken cancellationToken = default ( CancellationToken ) ) {
			// A stored login is looked up only for an authenticated token; with logout false the
			// password and token stay stored, but Reset below signs the app out either way.
			var login = m_appState.AuthToken.Authenticated ? m_database.Logins.TryGet ( m_appState.AuthToken.UserName ) : null;
			if ( logout && login != null ) {
				login.Password = string.Empty;
				login.AuthToken = null;
				m_database.Logins.AddOrUpdate ( login );
			}
			m_appState.Reset ( );
			return Task.FromResult<IResult> ( ResultInfo.Success ( ) );
		}

		/// <summary>
		/// A stored login gives a token only while it keeps one.
		/// </summary>
		public Option<AuthToken> CreateAuthToken ( Entities.Login login ) {
			// A null login or a blank stored token yields no token rather than an unauthenticated
			// one.
			if ( login == null || login.AuthToken.IsNullOrBlank ( ) )
				return Option.None<AuthToken> ( );
			return new AuthToken ( login.AuthToken, AppOptions.StripOptionsFromUser ( login.UserName ) );
		}

		/// <summary>
		/// Tells the portal once per signed-in user that a new app session started.
		/// </summary>
		public async Task NotifyNewMobileAppUserSessionIfNeeded ( CancellationToken cancellationToken ) {
			var authToken = m_appState.AuthToken;
			// The last notified user is kept only in memory on this instance. After A is reported,
			// signing in as B reports B, and returning to A reports A again.
			if ( !authToken.Authenticated || authToken.UserName == m_notifiedUser )
				return;
			// The offset is the local zone's current offset in seconds; UTC+2, for example, gives
			// 7200.
			var session = new NewMobileAppUserSessionDTO {
				UserId = authToken.UserName,
				MobileOperatingSystem = m_appEnvironment.OperatingSystem,
				TimeZoneOffsetAsSeconds = (int) TimeZoneInfo.Local.GetUtcOffset ( DateTime.UtcNow ).TotalSeconds
			};
			var result = await AccountProxy.NewMobileAppUserSession ( authToken, session, cancellationToken );
			// A failed call leaves the field unchanged, so the next call tries again.
			if ( result.Success )
				m_notifiedUser = authToken.UserName;
		}

		/// <summary>
		/// Signs in again with the stored password of the user; null when there is none or the
		/// server refuses it.
		/// </summary>
		public async Task<string> TryRenewAsync ( String userName, CancellationToken cancellationToken ) {
			var login = m_database.Logins.TryGet ( userName );
			if ( login == null || login.Password.IsNullOrBlank ( ) )
				return null;
			// The stored name still holds any options, and Authenticate strips them again. While
			// renewing, AppState's token is None, and it stays None if the login fails.
			var result = await Authenticate ( login.UserName, login.Password, true, cancellationToken );
			return result.Success ? result.Result.Value : null;
		}

		/// <summary>
		/// Waits for the renewal on a pool thread: a proxy's renewal may come on the UI thread, where
		/// the log in's own awaits would wait for the thread that this call blocks.
		/// </summary>
		public String TryRenew ( String userName ) {
			// Result blocks the caller until renewal ends, and any exception from the login
			// surfaces wrapped in an AggregateException.
			return Task.Run ( ( ) => TryRenewAsync ( userName, CancellationToken.None ) ).Result;
		}

		private IAccountProxy AccountProxy {
			// A proxy given to the constructor wins; the lazy resolution is only reached when the
			// container's constructor was used.
			get { return m_accountProxy ?? m_lazyAccountProxy.Value; }
		}

		private readonly LazyInjectable<IAccountProxy> m_lazyAccountProxy;
		private readonly IAppEnvironment m_appEnvironment;
		private string m_notifiedUser;
		private readonly IAccountProxy m_accountProxy;
		private readonly IAppSettings m_appSettings;
		private readonly AppState m_appState;
		private readonly IDatabase m_database;
	}
}
