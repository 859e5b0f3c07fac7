/*
 * Builds an IRestMethod for a URI; the rest are optional: a secure flag, result and success
 * callbacks, and an httpClient switch.
 */
using System;
using System.Net;

namespace BrineNex.Mobile.Communications.Infrastructure
{
    public interface IRestMethodFactory
    {
        IRestMethod<TResult> Create<TResult>(
            string uri,
            bool secure = false,
            Func<string,TResult> onSuccess = null,
            Func<TResult> onFailure = null,
            Func<HttpStatusCode, bool> isSuccess = null,
            bool httpClient = false);
    }
}
