// Stand-in for Android.App.Application of Mono.Android (not served here).
using System;
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public class Application : ContextWrapper
    {
        /// <summary>
        /// Each new instance sets the static Context to itself; in Mono.Android that property is
        /// supplied by the runtime instead.
        /// </summary>
        public Application() { Context = this; }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Context = this; }

        /// <summary>The running application (set when it is created).</summary>
        public static Context Context { get; private set; }

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory(TrimMemory level) { }
        public override Context ApplicationContext => this;
    }

    public enum TrimMemory { RunningModerate = 5, RunningLow = 10, RunningCritical = 15, UiHidden = 20, Background = 40, Moderate = 60, Complete = 80 }

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
}
