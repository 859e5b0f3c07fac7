/*
 * Tracks whether the most recent stored login must accept country-specific terms.
 * UserMustAcceptConditions decides this from the local login record alone.
 * SendUserAcceptedConditions reports acceptance to the account service with the current auth
 * token. Only when that call succeeds does it mark the stored login as accepted, so later checks
 * return false.
 */
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Services
{
    public class PrivacyUserService : ServiceBase, IPrivacyUserService
    {
        static readonly string[] CountryCodes = new[] { "CN", "HK", "MO" };

        public async Task<bool> SendUserAcceptedConditions()
        {
            var result = await AccountProxy.@_.AcceptCountrySpecificTermsAndConds(AppState.@_.AuthToken, CancellationToken.None);
            if(result.Success)
            {
                var login = Database.@_.Logins.TryGetMostRecent();
                login.AcceptCountrySpecificTermsAndConds = true;
                Database.@_.Logins.AddOrUpdate(login);
                return true;
            }

            return false;
        }

        public bool UserMustAcceptConditions()
        {
            var login = Database.@_.Logins.TryGetMostRecent();

            // Only logins whose country code is listed and which are not flagged IsCat are
            // checked. A null acceptance flag counts as not accepted: a CN login with a null flag
            // returns true.
            if(login != null && CountryCodes.Contains(login.CountryCode) && !login.IsCat)
            {
                return !(login.AcceptCountrySpecificTermsAndConds ?? false);
            }

            return false;
        }

        private readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        private readonly Injectable<IAccountProxy> AccountProxy = new Injectable<IAccountProxy>();
    }
}
