/*
 * Wraps a real service-status proxy. In demo mode it answers both calls at once with canned
 * successes instead of contacting the proxy, and unlike the notification demo it adds no simulated
 * delay. StatusAsync reports the Ok maintenance code and TokenAsync returns an empty TokenDto.
 * Outside demo mode each call is forwarded and its result returned unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities.Dtos;


namespace BrineNex.Mobile.Demo
{
    public class SyvonoServiceStatusDemo : ProxyDemoBase, ISyvonoServiceStatus
    {
        private readonly ISyvonoServiceStatus _oAuth2Proxy;

        public SyvonoServiceStatusDemo(ISyvonoServiceStatus oAuth2Proxy)
        {
            _oAuth2Proxy = oAuth2Proxy;
        }

        public async Task<ProxyResult<PlannedMaintenanceDto>> StatusAsync(string token, CancellationToken cancellationToken)
        {
            if(AppState._.DemoMode)
            {
                // Code holds the enum value cast to int, fixed at Ok for every demo request.
                var result = new ProxyResult<PlannedMaintenanceDto>(true, 200, new PlannedMaintenanceDto() { Code = (int)ePlannedMaintenance.Ok});
                return result;
            }
            var status = await _oAuth2Proxy.StatusAsync(token, cancellationToken);
            return status;
        }

        public async Task<ProxyResult<TokenDto>> TokenAsync(CancellationToken cancellationToken)
        {
            if (AppState._.DemoMode)
            {
                // A default-constructed TokenDto whose fields keep their default values.
                var result = new ProxyResult<TokenDto>(true, 200, new TokenDto());
                return result;
            }
            var status = await _oAuth2Proxy.TokenAsync(cancellationToken);
            return status;
        }
    }
}
