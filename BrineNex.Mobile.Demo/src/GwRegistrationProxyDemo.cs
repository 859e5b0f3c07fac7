/*
 * Wraps a real gateway registration proxy and decides on each call whether to forward to it or
 * fake the result. Outside demo mode, Register passes all its arguments straight through. In demo
 * mode it waits for the delay from ProxyDemoBase and reports an HTTP 200 success without calling
 * the wrapped proxy.
 */
namespace BrineNex.Mobile.Demo
{
    using BrineNex.Common.Communications.Models;
    using BrineNex.Mobile.Communications;
    using BrineNex.Mobile.Communications.Proxies;
    using BrineNex.Mobile.Demo.Infrastructure;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using UtilsLite;
    using UtilsLite.Diagnostics;

    public class GwRegistrationProxyDemo : ProxyDemoBase,
        IGwRegistrationProxy
    {
        #region Private Fields

        private readonly IGwRegistrationProxy m_gwRegistrationProxy;

        #endregion Private Fields

        #region Public Constructors

        public GwRegistrationProxyDemo(IGwRegistrationProxy gwRegistrationProxy)
        {
            // Precondition check, tagged with an id, that the wrapped proxy is not null before it
            // is stored.
            Check.That<PreCondition>().WithId("150709131009").IsNotNull(gwRegistrationProxy);
            m_gwRegistrationProxy = gwRegistrationProxy;
        }

        #endregion Public Constructors

        #region Internal Properties

        internal IDemoObjMapper ObjMapper
        {
            get
            {
                return DemoObjMapper._;
            }
        }

        #endregion Internal Properties

        #region Public Methods

        public async Task<ProxyResult<Null>> Register(AuthToken authToken, GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken)
        {
            // Demo mode is read on every call, so switching it takes effect on the next
            // registration.
            if (!AppState._.DemoMode)
            {
                return await m_gwRegistrationProxy.Register(authToken, request, appId, cancellationToken);
            }
            else
            {
                // The token lets a cancellation end the simulated wait. On this path the auth
                // token, request and app id are not used.
                await TaskEx.Delay(Delay, cancellationToken);
                return new ProxyResult<Null>(true, (int)HttpStatusCode.OK, Null.Instance);
            }
        }

        #endregion Public Methods
    }
}
