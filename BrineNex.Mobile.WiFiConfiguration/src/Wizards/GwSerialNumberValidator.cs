/*
 * Accepts a gateway serial only if it is exactly twelve letters A–Z or a–z or digits, and rejects
 * null. For example, twelve alphanumerics pass, while eleven or thirteen fail.
 */
using System.Text.RegularExpressions;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
    public static class GwSerialNumberValidator
    {
        
       public const string RegexPattern = @"^[A-Za-z\d]{12}$";

        public static bool IsValid(string sn)
        {
            if (sn == null)
            {
                return false;
            }

            return ms_emailRegex.IsMatch( sn );
        }
        
        /// <summary>
        /// Built once from the const pattern and shared by all calls to IsValid.
        /// </summary>
        private static readonly Regex ms_emailRegex = new Regex(RegexPattern);
    }
}
