using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Services
{
	public class AuthService : IAuthService
	{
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

			var result = new MutableResultInfo<AuthToken> ( ) { Result = AuthToken.None };

			// authenticate
			var authRes = await m_accountProxy.Login ( AppOptions.StripOptionsFromUser ( usr.Trim ( ) ),
				pwd.Trim ( ), m_appSettings.SecureLogin, cancellationToken );
			if ( !authRes.Success ) {
				result.FailureReason = HttpStatusCodeHelper.ToFailureReason ( authRes.StatusCode );
				return result;
			}

			// set token on app state
			var authToken = new AuthToken ( authRes.Result.AuthToken, AppOptions.StripOptionsFromUser ( usr.Trim ( ) ),
				pwd.Trim ( ), m_appSettings.SecureLogin );

			// cache login info
			var login = new Entities.Login ( ) { UserName = usr, Password = rememberMe ? pwd : string.Empty, FirstName = authRes.Result.FirstName, LastName = authRes.Result.LastName };
			m_database.Logins.AddOrUpdate ( login );

			result.Success = true;
			result.Result = authToken;
			m_appState.AuthToken = authToken; 

			return result;
		}

		private readonly IAccountProxy m_accountProxy;
		private readonly IAppSettings m_appSettings;
		private readonly AppState m_appState;
		private readonly IDatabase m_database;
	}
}
