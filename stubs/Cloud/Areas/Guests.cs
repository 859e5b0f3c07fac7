// Stand-in for the cloud API (not rebuilt here): a plant's guests (GuestProxy), the accounts that its
// owner lets control it (GuestDTO, the plant's "guests"). An invitation adds the address sent, named as
// its account is if the cloud has one (else nameless, until its owner signs up); an address already a
// guest, or the owner's own, is refused (400); removing one that is not a guest gets 404.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Guests : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "guest/{gw}", call => Answer.Json(_Guests(call.Plant)));
            routes.Api("POST", "guest/{gw}/add", call =>
            {
                var email = ((string)call.Json)?.Trim();
                if (string.IsNullOrEmpty(email) || _Find(call.Plant, email) != null || _Same((string)call.Account["Email"], email)) return new Answer(400);
                var account = call.State.Account(email);
                _Guests(call.Plant).Add(new JObject
                {
                    ["Email"] = email,
                    ["FirstName"] = (string)account?["FirstName"] ?? string.Empty,
                    ["LastName"] = (string)account?["LastName"] ?? string.Empty,
                });
                return Answer.Ok();
            });
            routes.Api("POST", "guest/{gw}/remove", call =>
            {
                var guest = _Find(call.Plant, (string)call.Json);
                if (guest == null) return new Answer(404);
                guest.Remove();
                return Answer.Ok();
            });
        }

        private static JArray _Guests(JObject plant) => (JArray)(plant["guests"] ?? (plant["guests"] = new JArray()));

        private static JObject _Find(JObject plant, string email) => _Guests(plant).OfType<JObject>().FirstOrDefault(g => _Same((string)g["Email"], email?.Trim()));

        private static bool _Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
