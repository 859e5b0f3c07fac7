/*
 * Wraps the account endpoints of the REST service. Each method checks its preconditions, builds a
 * relative path, gets a typed REST method from the factory injected through ProxyBase, and runs it
 * as a GET or POST. Login and LoginSync send AuthToken.None and return the login result. The other
 * calls need an AuthToken already marked Authenticated, so the caller must obtain one before using
 * them.
 */
using BrineNex.Common.Communications.Models;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
  public class AccountProxy : ProxyBase, IAccountProxy
  {
    public Task<ProxyResult<LoginResultDTO_V2>> Login(LoginRequestDTO request, bool secure, CancellationToken cancellationToken)
    {
        // The null check on request comes first in the chain, so it runs before request.UserName
        // and request.Password are read. Each check carries its own id so failures can be told
        // apart.
        Check.That<PreCondition>().WithId("200211091503").IsNotNull(request)
                                  .WithId("161027174020").IsNotNullOrEmpty(request.UserName)
                                  .WithId("161027174024").IsNotNullOrEmpty(request.Password);

        var url = "v2/accounts/login";
        var method = Factory.Value.Create<LoginResultDTO_V2>(url, secure);

        return method.ExecutePostAsync(AuthToken.None, request, cancellationToken);
    }

    /// <summary>
    /// Blocking variant of Login that builds the request from the two strings. Unlike Login, it
    /// always sets NotTrack to true; Login sends whatever the caller put in the request.
    /// </summary>
    public ProxyResult<LoginResultDTO_V2> LoginSync(string usr, string pwd, bool secure)
    {
        Check.That<PreCondition>().WithId("180426154417").IsNotNullOrEmpty(usr)
                                  .WithId("180426154421").IsNotNullOrEmpty(pwd);

        var request = new LoginRequestDTO { UserName = usr, Password = pwd, NotTrack = true };

        var url = "v2/accounts/login";
        var method = Factory.Value.Create<LoginResultDTO_V2>(url, secure);

        return method.ExecutePost(AuthToken.None, request);
    }

    public Task<ProxyResult<UtilsLite.Null>> AcceptGdprTermsAndConds(AuthToken authToken, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("180530113144").IsNotNull(authToken)
                                .WithId("180530113147").IsTrue(authToken.Authenticated);

      var url = "v2/accounts/acceptGdprTermsAndConds";
      var method = Factory.Value.Create<UtilsLite.Null>(url);

      // An empty string is posted as the body, so the call carries no data beyond the token.
      return method.ExecutePostAsync(authToken, string.Empty, cancellationToken);
    }

    public Task<ProxyResult<AccountDTO>> GetMyAccount(AuthToken authToken, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("150724123521").IsNotNull(authToken)
                                .WithId("150724123548").IsTrue(authToken.Authenticated);

      var url = "v2/accounts/my";
      // Unlike the other authenticated calls, this one passes true as the secure flag to Create.
      var method = Factory.Value.Create<AccountDTO>(url, true);

      return method.ExecuteGetAsync(authToken, cancellationToken);
    }

    public Task<ProxyResult<UtilsLite.Null>> NewMobileAppUserSession(AuthToken authToken, NewMobileAppUserSessionDTO session, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("200121140536").IsNotNull(authToken)
                                .WithId("200121140542").IsTrue(authToken.Authenticated);

      var url = "v2/accounts/newMobileAppUserSession";
      var method = Factory.Value.Create<UtilsLite.Null>(url);

      // session itself is not checked and is posted exactly as given.
      return method.ExecutePostAsync(authToken, session, cancellationToken);
    }

    public Task<ProxyResult<UtilsLite.Null>> AcceptCountrySpecificTermsAndConds(AuthToken authToken, CancellationToken cancellationToken)
    {
      Check.That<PreCondition>().WithId("200121140536").IsNotNull(authToken)
                                .WithId("200121140542").IsTrue(authToken.Authenticated);

      var url = "v2/accounts/acceptCountrySpecificTermsAndConds";
      var method = Factory.Value.Create<UtilsLite.Null>(url);

      // UtilsLite.Null.Instance is posted as the body, so nothing beyond the token is sent.
      return method.ExecutePostAsync(authToken, UtilsLite.Null.Instance, cancellationToken);
    }
  }
}
