/*
 * Builds endpoint callers: each call creates a RestMethod on a new SpecializedRestClient rooted at
 * the injected settings' base URL, wrapped in a RestMethodDecorator with the injected connectivity
 * checker.
 */
using System;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using RestSharp;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite;

namespace BrineNex.Mobile.Bridge.Communications.Proxies
{
   public class RestMethodFactory : IRestMethodFactory
   {
      public readonly Injectable<IProxySettings> ProxySettings = new Injectable<IProxySettings>();
      public readonly Injectable<IConnectivityChecker> ConnectivityChecker = new Injectable<IConnectivityChecker>();

      public IRestMethod<TResult> Create<TResult>(string relativeUrl, bool secure = false, Func<string, TResult> onSuccess = null, Func<TResult> onFailure = null, Func<HttpStatusCode, bool> isSuccess = null, bool httpClient = false)
      {
         // Repeats the RestMethod checks so that a bad relative URL fails before the settings are
         // read.
         if (!httpClient)
         {
            Check.That<PreCondition>()
               .WithId("710201001250").IsNotNullOrEmpty(relativeUrl)
               .WithId("710201001251").IsTrue(Uri.IsWellFormedUriString(relativeUrl, UriKind.Relative));
         }

         // The secure flag only chooses which base URL the settings return; a new client is built
         // on every call.
         return new RestMethodDecorator<TResult>(new RestMethod<TResult>(new SpecializedRestClient(ProxySettings.@_.BaseUrl(secure)), 
            relativeUrl, onSuccess, onFailure, isSuccess, httpClient), ConnectivityChecker.@_);
      }
   }
}
