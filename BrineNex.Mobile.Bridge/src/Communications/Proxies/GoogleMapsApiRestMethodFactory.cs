/*
 * Builds REST methods for the Google Maps API. Each call checks that the URL is relative, creates
 * a RestMethod on a new RestClient for the fixed Maps base address with the caller's optional
 * callbacks, and wraps it in a RestMethodDecorator. All methods from one factory get the same
 * connectivity checker.
 */
using System;
using System.Net;
using BrineNex.Mobile.Communications.Infrastructure;
using JetBrains.Annotations;
using RestSharp;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Bridge.Communications.Proxies
{
    public class GoogleMapsApiRestMethodFactory
        : IGoogleMapsApiRestMethodFactory
    {
        private readonly IConnectivityChecker m_connectivityChecker;

        public GoogleMapsApiRestMethodFactory([NotNull] IConnectivityChecker connectivityChecker)
        {
            Check.That<PreCondition>().WithId("190315142034").IsNotNull(connectivityChecker);

            m_connectivityChecker = connectivityChecker;
        }

        public IRestMethod<TResult> Create<TResult>
            ([NotNull] string relativeUrl,
                [CanBeNull] Func<string, TResult> onSuccess = null,
                [CanBeNull] Func<TResult> onFailure = null,
                [CanBeNull] Func<HttpStatusCode, bool> isSuccess = null)
        {
            Check.That<PreCondition>().WithId("190315142238").IsNotNullOrEmpty(relativeUrl);

            // Checking for a relative URI rejects absolute URLs, so callers can supply only a path
            // on the fixed Maps host.
            Check.That<PreCondition>().WithId("190315142241").IsTrue(Uri.IsWellFormedUriString(relativeUrl, UriKind.Relative));

            return new RestMethodDecorator<TResult>
            (
                new RestMethod<TResult>(

                    new RestClient("https://maps.googleapis.com"),

                    relativeUrl, onSuccess, onFailure, isSuccess),

                m_connectivityChecker
            );
        }
    }
}
