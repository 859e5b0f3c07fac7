/*
 * Holds the process-wide analytics sink in a static property. The static constructor sets it to
 * the do-nothing singleton, so Current is never null before setup, and the setter rejects null
 * through a precondition check.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Analitics
{
    public static class AnalyticsService
    {
        static AnalyticsService()
        {
            Current = Singleton<NullAnalyticsServiceImpl>.Instance;
        }
        
        public static IAnalyticsServiceImpl Current
        {
            get { return ms_current; }
            set
            {
                Check.That<PreCondition>().WithId("190117163311").IsNotNull(value);
                ms_current = value;
            }
        }

        private static IAnalyticsServiceImpl ms_current;
    }
}
