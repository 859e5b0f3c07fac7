using System;
using System.Globalization;

namespace UtilsLite.Globalization
{
    /// <summary>
    /// Makes a culture the current one until disposed, then puts the previous one back.
    /// </summary>
    public class CultureScope : IDisposable
    {
        private readonly CultureInfo m_previousCulture;
        private readonly CultureInfo m_previousUICulture;

        public CultureScope(CultureInfo culture)
        {
            m_previousCulture = CultureInfo.CurrentCulture;
            m_previousUICulture = CultureInfo.CurrentUICulture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        public void Dispose()
        {
            CultureInfo.CurrentCulture = m_previousCulture;
            CultureInfo.CurrentUICulture = m_previousUICulture;
        }
    }
}
