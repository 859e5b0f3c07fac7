using System;
using System.Threading.Tasks;
using Android.Webkit;
using UtilsLite.Patterns;

namespace UtilsLite.Droid
{
    /// <summary>
    /// A call into the page shown by a web view: the verb's function of the page is called with the
    /// request's name and the argument as JSON, and its JSON answer is read back.
    /// </summary>
    public static class JavascriptRequest
    {
        public enum eVerb
        {
            Execute,
            Set,
            Post
        }

        public interface ISerializer
        {
            string SerializeObject(object obj);

            object DeserializeObject(string value, Type type);
        }

        /// <summary>
        /// The answer of a call that gives no data back but whether it succeeded.
        /// </summary>
        public class Response<T>
        {
            public bool Success { get; set; }

            public T Data { get; set; }
        }

        public static readonly LazyInjectable<ISerializer> Serializer = new LazyInjectable<ISerializer>();
    }

    public class JavascriptRequest<TResult>
    {
        private readonly JavascriptRequest.eVerb m_verb;
        private readonly string m_name;

        public JavascriptRequest(JavascriptRequest.eVerb verb, string name)
        {
            m_verb = verb;
            m_name = name;
        }

        /// <summary>
        /// Completes on the page's answer; a page that answers nothing (null) gives default.
        /// </summary>
        public Task<TResult> Execute(WebView webView, object argument)
        {
            var serializer = JavascriptRequest.Serializer._;
            var script = $"{m_verb.ToString().ToLowerInvariant()}('{m_name}', {serializer.SerializeObject(argument) ?? "null"})";
            var completion = new TaskCompletionSource<TResult>();
            webView.EvaluateJavascript(script, new ValueCallback(value =>
            {
                var json = value?.ToString();
                completion.TrySetResult(json == null || json == "null"
                    ? default(TResult)
                    : (TResult)serializer.DeserializeObject(json, typeof(TResult)));
            }));
            return completion.Task;
        }

        private class ValueCallback : Java.Lang.Object, IValueCallback
        {
            private readonly Action<Java.Lang.Object> m_onValue;

            public ValueCallback(Action<Java.Lang.Object> onValue)
            {
                m_onValue = onValue;
            }

            public void OnReceiveValue(Java.Lang.Object value) => m_onValue(value);
        }
    }
}
