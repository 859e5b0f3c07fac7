// Stand-in for the cloud API (not rebuilt here): its routing core. Each area of the API is a class
// of its own (Areas/) that adds its routes, method + path pattern -> handler; a pattern names its
// parts in braces ("v2/remote/zones/{gw}/{zone}/mode"). A new area is a new IArea class: the core
// finds them all. Calls under the API need the token handed out at log in (header ar.authToken): an
// unknown one gets 405, which the app's proxies take for an expired token; a gateway ({gw} of the path
// or gatewayId of the query) that is not the account's gets 403; a command to a gateway that is offline
// gets 504, the gateway not reached (the proxies take any status but 2xx and 405 for a failure); reads
// answer from what the cloud keeps. One call at a time changes the state; each is saved after it.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn
{
    /// <summary>An area of the API: adds its routes.</summary>
    public interface IArea
    {
        void Register(Routes routes);
    }

    /// <summary>A request matched to a route, with what the handler reads from it.</summary>
    public sealed class Call
    {
        internal Call(Request request, CloudState state, Dictionary<string, string> values, JObject account)
        {
            Request = request;
            State = state;
            Values = values;
            Account = account;
        }

        public Request Request { get; }
        public CloudState State { get; }
        public Dictionary<string, string> Values { get; }

        /// <summary>The account signed in with the call's token; null on the open routes.</summary>
        public JObject Account { get; }

        /// <summary>A part of the path, as the pattern names it.</summary>
        public string this[string name] => Values[name];

        /// <summary>The plant of the call's gateway: {gw} of the path, or gatewayId of the query.</summary>
        public JObject Plant => State.Plant(GatewayId);

        public string GatewayId => Values.TryGetValue("gw", out var gatewayId) ? gatewayId : Query("gatewayId");

        /// <summary>The body, parsed as JSON.</summary>
        public JToken Json => JToken.Parse(string.IsNullOrWhiteSpace(Request.Body) ? "null" : Request.Body);

        /// <summary>A value of the query string, or null.</summary>
        public string Query(string name)
        {
            foreach (var pair in Request.Url.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                if (string.Equals(Uri.UnescapeDataString(parts[0]), name, StringComparison.OrdinalIgnoreCase))
                    return parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : string.Empty;
            }
            return null;
        }
    }

    public sealed class Routes
    {
        private readonly CloudState m_state;
        private readonly List<(string Method, string Host, string[] Pattern, bool SignedIn, Func<Call, Answer> Handler)> m_routes =
            new List<(string, string, string[], bool, Func<Call, Answer>)>();

        public Routes(CloudState state)
        {
            m_state = state;
            foreach (var type in typeof(Routes).Assembly.GetTypes().Where(t => typeof(IArea).IsAssignableFrom(t) && !t.IsInterface))
                ((IArea)Activator.CreateInstance(type)).Register(this);
        }

        /// <summary>A call of the cloud's API (under /api/) that needs a signed-in account.</summary>
        public void Api(string method, string pattern, Func<Call, Answer> handler) => Add(method, m_state.Host, "api/" + pattern, handler, true);

        /// <summary>A call of the cloud's API that needs no account (log in).</summary>
        public void Open(string method, string pattern, Func<Call, Answer> handler) => Add(method, m_state.Host, "api/" + pattern, handler, false);

        /// <summary>A page of the cloud's site (outside /api/), open to all.</summary>
        public void Site(string method, string pattern, Func<Call, Answer> handler) => Add(method, m_state.Host, pattern, handler, false);

        /// <summary>A call of any host, path without its leading slash.</summary>
        public void Add(string method, string host, string pattern, Func<Call, Answer> handler, bool signedIn = false) =>
            m_routes.Add((method, host, pattern.Split('/'), signedIn, handler));

        internal Answer Answer(Request request)
        {
            var path = request.Url.AbsolutePath.TrimStart('/').Split('/');
            foreach (var route in m_routes)
            {
                if (route.Method != request.Method || !string.Equals(route.Host, request.Url.Host, StringComparison.OrdinalIgnoreCase)) continue;
                var values = _Match(route.Pattern, path);
                if (values == null) continue;
                lock (m_state)
                {
                    JObject account = null;
                    if (route.SignedIn)
                    {
                        var token = request.Header("ar.authToken");
                        account = token == null ? null : m_state.Account((string)m_state.Tokens[token]);
                        if (account == null) return new Answer(405);
                    }
                    var call = new Call(request, m_state, values, account);
                    if (account != null && call.GatewayId != null && !m_state.Owns(account, call.GatewayId)) return new Answer(403);
                    if (account != null && call.GatewayId != null && _ToOfflineGateway(request, path, call.Plant)) return new Answer(504);
                    var answer = route.Handler(call);
                    if (request.Method != "GET") m_state.Save();
                    return answer;
                }
            }
            // Another host is not reached from here.
            return new Answer(string.Equals(request.Url.Host, m_state.Host, StringComparison.OrdinalIgnoreCase) ? 404 : 502);
        }

        /// <summary>
        /// A command of the remote API (api/v2/remote/..., not a read: a GET, or a read sent by POST, named get...)
        /// to a plant whose gateway is offline (its gatewayInfo): the cloud cannot hand it on.
        /// </summary>
        private static bool _ToOfflineGateway(Request request, string[] path, JObject plant) =>
            request.Method != "GET" && path.Length > 3 && path[0] == "api" && path[1] == "v2" && path[2] == "remote" &&
            !path[^1].StartsWith("get", StringComparison.OrdinalIgnoreCase) && (bool?)plant?["gatewayInfo"]?["isOnline"] == false;

        private static Dictionary<string, string> _Match(string[] pattern, string[] path)
        {
            if (pattern.Length != path.Length) return null;
            var values = new Dictionary<string, string>();
            for (var i = 0; i < pattern.Length; i++)
            {
                var part = Uri.UnescapeDataString(path[i]);
                if (pattern[i].StartsWith("{", StringComparison.Ordinal)) values[pattern[i].Trim('{', '}')] = part;
                else if (!string.Equals(pattern[i], part, StringComparison.OrdinalIgnoreCase)) return null;
            }
            return values;
        }
    }
}
