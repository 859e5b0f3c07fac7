/*
 * No-op synchronization engine: Start and Stop do nothing, Pause returns null rather than a
 * disposable, and Enabled exposes a SettableOnce flag this class never sets.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core {

    public class NullDataSynchronizationEngine : IDataSynchronizationEngine {

        private readonly SettableOnce<bool> m_enabled = new SettableOnce<bool>();

        #region IDataSynchronizationEngine Members

        public void Start() {
            
        }

        public void Stop() {
            
        }

        public IDisposable Pause() {
            return null;
        }

        public SettableOnce<bool> Enabled {
            get { return m_enabled; }
        }

        #endregion
	
    }
}
