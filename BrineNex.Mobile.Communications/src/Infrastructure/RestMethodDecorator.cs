/*
 * Wraps another IRestMethod and, before every execute call, asks the connectivity checker whether
 * the internet is reachable. If it is not, it throws InternetUnreachableException; otherwise it
 * forwards the call unchanged and returns the wrapped method's result. Because these methods are
 * not async, the exception reaches the caller at the moment of the call, not later through the
 * returned Task.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite;
using UtilsLite.Diagnostics;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Infrastructure
{
    public class RestMethodDecorator<T> : IRestMethod<T>
    {
        private readonly IRestMethod<T> m_restMethod;
        private readonly IConnectivityChecker m_connectivityChecker;

        public RestMethodDecorator(IRestMethod<T> restMethod, IConnectivityChecker connectivityChecker)
        {
            // Both dependencies go through the precondition check chain before being stored.
            Check.That<PreCondition>()
                .WithId("150327173208").IsNotNull(restMethod)
                .WithId("150327173319").IsNotNull(connectivityChecker);

            m_restMethod = restMethod;
            m_connectivityChecker = connectivityChecker;
        }

        public IDictionary<string, string> Parameters
        {
            // Passes the wrapped method's dictionary through without copying it here.
            get { return m_restMethod.Parameters; }
        }

        public Task<ProxyResult<T>> ExecuteGetAsync(AuthToken authToken, CancellationToken cancellationToken)
        {
            // The check is made at call time on every call, so a request prepared while online
            // still fails if the connection has dropped since.
            if (!m_connectivityChecker.IsInternetReachable())
            {
                throw new InternetUnreachableException();
            }

            return m_restMethod.ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<T>> ExecutePostAsync<TBody>(AuthToken authToken, TBody body, CancellationToken cancellationToken)
        {
            if (!m_connectivityChecker.IsInternetReachable())
            {
                throw new InternetUnreachableException();
            }

            return m_restMethod.ExecutePostAsync<TBody>(authToken, body, cancellationToken);
        }

        public ProxyResult<T> ExecutePost<TBody>(AuthToken authToken, TBody body)
        {
            if (!m_connectivityChecker.IsInternetReachable())
            {
                throw new InternetUnreachableException();
            }

            return m_restMethod.ExecutePost<TBody>(authToken, body);
        }

        public ProxyResult<T> ExecuteGet(AuthToken authToken)
        {
            if (!m_connectivityChecker.IsInternetReachable())
            {
                throw new InternetUnreachableException();
            }

            return m_restMethod.ExecuteGet(authToken);
        }

        /// <summary>
        /// Arguments, including the defaulted ones (null headers, timeout 5000), are forwarded
        /// explicitly, so the wrapped method's own default values never apply through the
        /// decorator.
        /// </summary>
        public Task<ProxyResult<T>> ExecuteHttpGetAsync(string url, Dictionary<string, string> headers = null, int timeout = 5000)
        {
            if(!m_connectivityChecker.IsInternetReachable())
            {
                throw new InternetUnreachableException();
            }

            return m_restMethod.ExecuteHttpGetAsync(url, headers, timeout);
        }

        public Task<ProxyResult<T>> ExecuteHttpPostAsync<TBody>(string url, Dictionary<string, string> headers = null, TBody body = null) where TBody : class
        {
            if (!m_connectivityChecker.IsInternetReachable())
            {
                throw new InternetUnreachableException();
            }

            return m_restMethod.ExecuteHttpPostAsync<TBody>(url, headers, body);
        }
    }
}
