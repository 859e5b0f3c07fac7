using System.Text.RegularExpressions;

namespace BrineNex.Mobile.Entities.Infrastructure
{

    public static class EmailValidator
    {
        public const string RegexPattern = @"^\S.*@.+\..+\S$";

        /// <summary>
        /// Built from the same pattern as RegexPattern; if one changes, the other must change with
        /// it.
        /// </summary>
        static readonly Regex ms_emailRegex
            = new Regex(@"^\S.*@.+\..+\S$");

        /// <summary>
        /// Check that the provided string is a valid Email
        /// </summary>
        public static bool IsValid(string email)
        {
            if (email==null)
            {
                return false;
            }
            return ms_emailRegex.IsMatch(email);
        }
    }
}
