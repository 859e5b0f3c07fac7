/*
 * Supplies the broker URL through a delegate given at construction. The delegate runs on every
 * read of BrokerUrl, so nothing is cached and each read sees its current value.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Broker
{
    public class BrokerConnectionSettings : IBrokerConnectionSettings
    {
        private readonly Func<string> m_brokerUrlGetter;

        public BrokerConnectionSettings(Func<string> brokerUrlGetter)
        {
            Check.That<PreCondition>()
                .WithId("150210163009").IsNotNull(brokerUrlGetter);

            m_brokerUrlGetter = brokerUrlGetter;
        }

        #region IBrokerConnectionSettings Members

        public string BrokerUrl
        {
            get
            {
                string url = m_brokerUrlGetter.Invoke();

                // A null, empty or relative value such as "/hub" fails these assertions. An
                // absolute URI with a scheme and host passes.
                Check.That<Assertion>()
                    .WithId("150210163040").IsNotNullOrEmpty(url)
                    .WithId("150210163049").IsTrue(Uri.IsWellFormedUriString(url, UriKind.Absolute));

                return url;
            }
        }
        #endregion
    }   
}
