/*
 * Do-nothing analytics sink in which every method returns at once. AnalyticsService installs its
 * singleton instance as the default, so logging calls work before a real sink is set.
 */
namespace BrineNex.Mobile.Core.Analitics
{
    using System.Collections.Generic;
    using UtilsLite.Patterns;

    public class NullAnalyticsServiceImpl : Singleton<NullAnalyticsServiceImpl>, IAnalyticsServiceImpl
    {
        /// <summary>
        /// Private, so only code inside the class, such as the nested Factory, can create
        /// instances.
        /// </summary>
        private NullAnalyticsServiceImpl() { }

        public void LogEvent(string eventName, int? zone = null){}

        public void LogScreenClass(string screenName, Dictionary<string, string> bundle = null){}

        public void LogEvent(string eventName, Dictionary<string, string> bundle, bool attachHashedMail = true){}

        protected class Factory : IFactory
        {
            public NullAnalyticsServiceImpl Create()
            {
                return new NullAnalyticsServiceImpl();
            }
        }
    }
}
