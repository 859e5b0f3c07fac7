using System.Collections.Generic;
using Android.Content;
using BrineNex.Mobile.Core;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    /// <summary>
    /// Process-wide map from request code to handler; the lock guards each access.
    /// </summary>
    public static class ActivityResultHandlerRegistry
    {
        static readonly Dictionary<int, IActivityResultHandler> ms_handlerMap = new Dictionary<int, IActivityResultHandler>();

        /// <summary>
        /// Returns the handler's request code, to start the activity with.
        /// </summary>
        public static int Register(IActivityResultHandler handler)
        {
            Check.That<PreCondition>().WithId("710201000320").IsNotNull(handler);
            
            lock (ms_handlerMap)
            {
                // Registering the same request code again replaces the earlier handler.
                ms_handlerMap[handler.RequestCode] = handler;
            }
            return handler.RequestCode;
        }

        public static void Unregister(IActivityResultHandler handler)
        {
            Check.That<PreCondition>().WithId("710201000321").IsNotNull(handler);

            lock (ms_handlerMap)
            {
                // Removes by request code, so it also removes a different handler registered later
                // under the same code.
                ms_handlerMap.Remove(handler.RequestCode);
            }
        }

        public static IActivityResultHandler GetHandler(int requestCode)
        {
            lock (ms_handlerMap)
            {
                // An unregistered code yields null.
                IActivityResultHandler item;
                ms_handlerMap.TryGetValue(requestCode, out item);
                return item;
            }
        }

        /// <summary>
        /// Hands the result to the handler of its request code, once: the handler then leaves the
        /// registry. False when no handler waits for that code.
        /// </summary>
        public static bool TryHandle(int requestCode, Android.App.Result resultCode, Intent data, Android.App.Activity activity)
        {
            IActivityResultHandler handler;
            lock (ms_handlerMap)
            {
                if (!ms_handlerMap.TryGetValue(requestCode, out handler)) return false;
                ms_handlerMap.Remove(requestCode);
            }
            handler.Handle(resultCode, data, activity);
            return true;
        }
    }
}
