/*
 * Holds one value that GetValue returns only until a fixed time span after the last SetValue,
 * measured with the injected clock.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Services {
	
    public class Expirable<T> {

        private readonly TimeSpan m_expiresAfter;
        
        private readonly IClock m_clock;
        
        private T m_value;

        /// <summary>
        /// Holds the expiry instant, not the update time: SetValue stores now plus the span.
        /// </summary>
        private DateTime m_updatedOn = DateTimeConverter.DefaultReference;

        public Expirable(TimeSpan expiresAfter, IClock clock) {
            Check.That<PreCondition>()
                .WithId("201207084746").IsTrue(expiresAfter > TimeSpan.Zero)
                .WithId("201207084811").IsNotNull(clock);
            m_expiresAfter = expiresAfter;
            m_clock = clock;
        }

        private bool _IsExpired {
            // The test is strictly after, so with a ten-minute span set at time t, the value is
            // still returned at exactly t plus ten minutes.
            get { return m_clock.UtcNow > m_updatedOn; }
        }

        public Option<T> GetValue() {
            if(_IsExpired)
                return Option<T>.None;
            return m_value;
        }
        
        public void SetValue(T value) {
            m_updatedOn = m_clock.UtcNow.Add(m_expiresAfter);
            m_value = value;
        }

    }

}
