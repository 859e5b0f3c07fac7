/*
 * Stores the signed-in user's credentials, profile, consent flags and tokens as a repository
 * entity keyed by the encrypted user name. It adds helpers for the role check, remember-me and a
 * display name, plus a property-by-property copy.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using SQLite.Repos;
using BrineNex.Mobile.Entities.Cryptography;

namespace BrineNex.Mobile.Entities
{
    public class Login : IValidatable, IEntity, ICloneable
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Role { get; set; }
        public string CountryCode { get; set; }
        public GmapsCountryBounds CountryBounds { get; set; }
        public bool AcceptTermsAndCondsOfGdpr { get; set; }
        public bool? AcceptCountrySpecificTermsAndConds { get; set; }
        public string AuthToken { get; set; }
        public DateTime LastUpdate { get; set; }
        public DateTime? RegisteredForPushNotificationsOn { get; set; }
        public DateTime? AuthTokenObtainedOn { get; set; }
        public string PushNotificationsToken { get; set; }
        /// <summary>
        /// Shared by all Login instances. PrimaryKey goes through it, so the stored key is whatever
        /// this provider produces for UserName.
        /// </summary>
        public static readonly LazyInjectable<ICryptoProvider> CryptoProvider = new LazyInjectable<ICryptoProvider>();
        public bool IsCat
        {
            // True for the roles Cat or Tech in any letter case. A null or blank Role returns
            // false before Equals is reached, so a missing role never throws here.
            get { return !Role.IsNullOrBlank() && (Role.Equals("Cat", StringComparison.CurrentCultureIgnoreCase) || Role.Equals("Tech", StringComparison.CurrentCultureIgnoreCase)); }
        }

        public void Validate()
        {
            
        }

        object IEntity.PrimaryKey
        {
            // The key is the encrypted UserName, not the plain one. A lookup must therefore
            // encrypt with the same provider to find a stored login.
            get { return CryptoProvider._.EncryptText(UserName); }
        }

        public bool RememberMe()
        {
            // Credentials are kept only when both the password and the user name are non-blank.
            return !Password.IsNullOrBlank(true) && !UserName.IsNullOrBlank(true);
        }

        public string UserDisplayName()
        {
            // Null names concatenate as empty strings, so a missing first name gives a leading
            // space rather than an exception.
            return FirstName + " " + LastName;
        }

        #region ICloneable

        public object Clone()
        {
            // Copies each settable property into a new instance. CountryBounds is assigned as is,
            // not cloned.
            return new Login
            {
                AuthToken = AuthToken,
                AuthTokenObtainedOn = AuthTokenObtainedOn,
                AcceptTermsAndCondsOfGdpr = AcceptTermsAndCondsOfGdpr,
                CountryBounds = CountryBounds,
                CountryCode = CountryCode,
                FirstName = FirstName,
                LastName = LastName,
                Role = Role,
                LastUpdate = LastUpdate,
                Password = Password,
                PushNotificationsToken = PushNotificationsToken,
                RegisteredForPushNotificationsOn = RegisteredForPushNotificationsOn,
                UserName = UserName,
                AcceptCountrySpecificTermsAndConds = AcceptCountrySpecificTermsAndConds
            };
        }
        
        #endregion
    }
}
