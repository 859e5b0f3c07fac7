/*
 * Contract for an analytics sink. Events carry either an optional zone or a string bundle with a
 * hashed-mail flag that defaults to true.
 */
using System.Collections.Generic;

namespace BrineNex.Mobile.Core.Analitics
{
    public interface IAnalyticsServiceImpl
    {
        void LogEvent(string eventName, int? zone = null);

        void LogScreenClass(string screenName, Dictionary<string, string> bundle = null);

        void LogEvent(string eventName, Dictionary<string, string> bundle, bool attachHashedMail = true);
    }
}
