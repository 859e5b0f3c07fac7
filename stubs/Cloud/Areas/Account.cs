// Stand-in for the cloud API (not rebuilt here): the account calls (AccountProxy). Log in checks the
// e-mail and password against the accounts of the state and hands out a token (LoginResultDTO_V2); a
// wrong pair gets 401, which the app takes for failed authentication.
using System;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Account : IArea
    {
        public void Register(Routes routes)
        {
            routes.Open("POST", "v2/accounts/login", _Login);
            routes.Api("GET", "v2/accounts/my", call => Answer.Json(_Dto(call.Account)));
            routes.Api("POST", "v2/accounts/newMobileAppUserSession", call =>
            {
                call.Account["lastSession"] = call.Json;
                return Answer.Ok();
            });
            routes.Api("POST", "v2/accounts/acceptGdprTermsAndConds", call => _Accept(call, "AcceptTermsAndCondsOfGdpr"));
            routes.Api("POST", "v2/accounts/acceptCountrySpecificTermsAndConds", call => _Accept(call, "AcceptCountrySpecificTermsAndConds"));
        }

        private static Answer _Login(Call call)
        {
            var login = call.Json;
            var account = call.State.Account((string)login?["usr"]);
            if (account == null || (string)account["password"] != (string)login["pwd"]) return new Answer(401);

            var token = Guid.NewGuid().ToString("N");
            call.State.Tokens[token] = account["Email"];
            return Answer.Json(new JObject { ["token"] = token, ["act"] = _Dto(account) });
        }

        private static Answer _Accept(Call call, string field)
        {
            call.Account[field] = true;
            return Answer.Ok();
        }

        /// <summary>The account as AccountDTO: its own fields, without the password and plants kept beside them.</summary>
        private static JObject _Dto(JObject account)
        {
            var dto = (JObject)account.DeepClone();
            dto.Remove("password");
            dto.Remove("plants");
            dto.Remove("lastSession");
            return dto;
        }
    }
}
