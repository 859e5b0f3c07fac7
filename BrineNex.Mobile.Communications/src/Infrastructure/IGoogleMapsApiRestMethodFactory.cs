/*
 * Builds an IRestMethod from a relative URL; optional callbacks map a response string or a failure
 * to TResult and judge status codes.
 */
using System;
using System.Net;

namespace BrineNex.Mobile.Communications.Infrastructure
{
    public interface IGoogleMapsApiRestMethodFactory
    {
        IRestMethod<TResult> Create<TResult>(string relativeUrl, Func<string, TResult> onSuccess = null, Func<TResult> onFailure = null, Func<HttpStatusCode, bool> isSuccess = null);
    }
}
