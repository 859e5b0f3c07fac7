using System.Collections.Generic;

namespace UtilsLite.Wizards
{
    /// <summary>
    /// String-keyed bag of values shared by the steps of a wizard. A key never set reads as null;
    /// once frozen the bag can no longer be written.
    /// </summary>
    public class WizardContext : FreezableObj
    {
        private readonly Dictionary<string, object> m_values = new Dictionary<string, object>();

        public object this[string key]
        {
            get
            {
                lock (m_values)
                {
                    object value;
                    return m_values.TryGetValue(key, out value) ? value : null;
                }
            }
            set
            {
                _CheckNotFrozen();
                lock (m_values)
                {
                    m_values[key] = value;
                }
            }
        }
    }
}
