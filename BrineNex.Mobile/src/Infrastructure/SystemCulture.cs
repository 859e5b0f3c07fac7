/*
 * Keeps a .NET CultureInfo matching the Java default locale, computed once when the class is first
 * used and again whenever Update is called.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using System;
using System.Linq;
using System.Globalization;

namespace BrineNex.Mobile.Infrastructure
{
    public static class SystemCulture
    {
        #region [  Constants  ]

        private static readonly ExceptionManagerProxy ms_exceptionManager = new ExceptionManagerProxy(typeof(SystemCulture));
        #endregion
        # region [  Construction  ]

        static SystemCulture()
        {
            Update();
        }

        #endregion
        #region [  Methods  ]

        private static string _EvaluateCurrentLanguage(string name)
        {
            // Only these exact full names are mapped to es; a trimmed retry such as gl passes
            // through unchanged.
            if (name == "gl-ES" || name == "ca-ES") return "es";
            return name;
        }

        public static void Update()
        {
            // Java writes locales as en_US, .NET expects en-US. On each failure the exception goes
            // to the exception manager, the last hyphen-separated part is dropped and the lookup
            // is retried, so xx-YY-z tries xx-YY, then xx. If a single-part name also fails, the
            // loop ends and Current keeps its previous value, which is null if no lookup has ever
            // succeeded.
            var code = Java.Util.Locale.Default.ToString().Replace("_", "-");
            while (true)
            {
                try
                {
                    ms_culture = CultureInfo.GetCultureInfo(_EvaluateCurrentLanguage(code));
                }
                catch (Exception ex)
                {
                    ms_exceptionManager.Manage(ex);

                    // try with the base of this culture
                    var parts = code.Split('-');
                    if (parts.Length == 1) break;
                    code = parts.Take(parts.Length - 1).ToCommaSeparatedString("-");
                    continue;
                }

                break;
            }
        }

        #endregion
        #region [  Mutable state  ]

        private static CultureInfo ms_culture;

        #endregion

        #region [  Properties  ]

        public static CultureInfo Current => ms_culture;

        #endregion
    }
}
