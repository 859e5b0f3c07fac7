/*
 * Wraps a real cat proxy and, while the app is in demo mode, answers its calls locally instead of
 * forwarding them. Profiles come from the in-memory demo database and are mapped into DTOs, while
 * telemanagement changes only wait a delay and report success. Demo mode is checked on every call,
 * so switching it takes effect on the next request.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Demo.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Demo
{
    public class CatProxyDemo : ProxyDemoBase, ICatProxy
    {
        private readonly ICatProxy m_catProxy;

        public CatProxyDemo(ICatProxy catProxy)
        {
            {
                // The wrapped proxy is required because every non-demo call is forwarded to it.
                Check.That<PreCondition>()
                    .WithId("710201000925")
                    .IsNotNull(catProxy);
            }

            m_catProxy = catProxy;
        }

        internal IDemoObjMapper Mapper
        {
            get { return DemoObjMapper._; }
        }

        public async Task<ProxyResult<CatProfileDTO>> GetProfile(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            if (AppState._.DemoMode)
            {
                CatProfile profile = Database._.CatProfiles.TryGet(gatewayId);
                // A missing demo profile still counts as a successful 200 result, with null data
                // rather than an error.
                if (profile == null)
                {
                    return new ProxyResult<CatProfileDTO>(true, 200, null);
                }

                CatProfileDTO dto = Mapper.Map(profile, new CatProfileDTO());
                return new ProxyResult<CatProfileDTO>(true, 200, dto);
            }

            return await m_catProxy.GetProfile(authToken, gatewayId, cancellationToken);
        }

        public async Task<ProxyResult<Null>> SetTelemanagement(AuthToken authToken, string gatewayId, bool readOnly, CancellationToken cancellationToken)
        {
            if (AppState._.DemoMode)
            {
                // The token is passed in, so cancellation is honoured during the simulated wait.
                await TaskEx.Delay(Delay, cancellationToken);
                return new ProxyResult<Null>(true, 200, Null.Instance);
            }

            return await m_catProxy.SetTelemanagement(authToken, gatewayId, readOnly, cancellationToken);
        }
    }
}
