/*
 * Holds environment facts for the app: the operating system fixed at construction, the system
 * culture, and a dark-mode flag. The dark-mode flag is only updated by EvaluateDarkMode, so
 * IsDarkMode is false until that method has run and then keeps its last result. EvaluateDarkMode
 * reads the injected AppSettings brand first and the Android UI mode only after that.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using Android.App;
using Android.Content.Res;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using UtilsLite.Droid;

namespace BrineNex.Mobile.Infrastructure
{
    public class AppEnvironment : IAppEnvironment
    {

        readonly eMobileOperatingSystemDTO m_operatingSystem;
        bool m_isDarkMode;

        /// <summary>
        /// The operating system value must pass IsValid, or the precondition check fails.
        /// </summary>
        public AppEnvironment(
                eMobileOperatingSystemDTO operatingSystem
        )
        {
            Check
                .That<PreCondition>()
                .WithId("181207085506")
                .IsTrue(operatingSystem.IsValid());
            m_operatingSystem = operatingSystem;
        }

        #region IAppEnvironment

        public CultureInfo SystemCulture => Infrastructure.SystemCulture.Current;

        public eMobileOperatingSystemDTO OperatingSystem => m_operatingSystem;

        public bool IsDarkMode => m_isDarkMode;

        public string SystemCultureName
        {
            get
            {
                // on Android emulator happens that it has no value
                string systemCultureName = Infrastructure.SystemCulture.Current.Name;
                // Empty or whitespace-only names are replaced with "EN", so callers always get a
                // non-blank culture name.
                if (string.IsNullOrWhiteSpace(systemCultureName))
                {
                    systemCultureName = "EN";
                }
                return systemCultureName;
            }
        }

        public void EvaluateDarkMode()
        {
            // The two Ecodesign brands always use dark mode, whatever the system theme or OS
            // version.
            if (AppSettings._.Brand == eBrand.EcodesignDhw ||
                AppSettings._.Brand == eBrand.EcodesignHp)
            {
                m_isDarkMode = true;
                return;
            }

            if (DroidVersion.IsAndroidPieOrAbove())
            {
                // we are trying to decide whether the system is in DarkMode
                // https://developer.android.com/guide/topics/ui/look-and-feel/darktheme#java

                UiMode currentNightMode = Application.Context.Resources.Configuration.UiMode & UiMode.NightMask;

                // Masking with NightMask leaves only the night bits. NightUndefined, or any other
                // value, falls to the default branch and counts as light.
                switch (currentNightMode)
                {
                    case UiMode.NightNo:
                        // Night mode is not active, we're using the light theme
                        m_isDarkMode = false;
                        break;
                    case UiMode.NightYes:
                        // Night mode is active, we're using dark theme
                        m_isDarkMode = true;
                        break;
                    default:
                        m_isDarkMode = false;
                        break;
                }
                return;
            }

            // we can't decide so light mode selected
            m_isDarkMode = false;
        }

        #endregion IAppEnvironment

        #region Auxiliary

        /// <summary>
        /// Only EvaluateDarkMode reads it, to get the current brand.
        /// </summary>
        public readonly UtilsLite.Patterns.Injectable<IAppSettings> AppSettings = new UtilsLite.Patterns.Injectable<IAppSettings>();

        #endregion Auxiliary

    }

}
