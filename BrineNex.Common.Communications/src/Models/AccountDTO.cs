/*
 * Holds a user's account profile, password-change fields, consent flags and country map bounds as
 * one data contract. Every DataMember sets Name to the property's own name, so the wire keys stay
 * fixed even if a property is renamed.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class AccountDTO
    {
        [DataMember(Name = "FirstName")]
        public string FirstName { get; set; }

        [DataMember(Name = "LastName")]
        public string LastName { get; set; }

        [DataMember(Name = "OldPassword")]
        public string OldPassword { get; set; }

        [DataMember(Name = "NewPassword")]
        public string NewPassword { get; set; }

        [DataMember(Name = "ConfirmPassword")]
        public string ConfirmPassword { get; set; }

        [DataMember(Name = "Email")]
        public string Email { get; set; }

        [DataMember(Name = "SecondaryEmail")]
        public string SecondaryEmail { get; set; }

        [DataMember(Name = "Role")]
        public string Role { get; set; }

        [DataMember(Name = "Phone")]
        public string Phone { get; set; }

        [DataMember(Name = "MobilePhone")]
        public string MobilePhone { get; set; }

        [DataMember(Name = "CountryCode")]
        public string CountryCode { get; set; }

        /// <summary>
        /// Both consent flags are plain bools, so a payload that omits them deserializes as false
        /// rather than as unknown.
        /// </summary>
        [DataMember(Name = "AcceptTermsAndCondsOfGdpr")]
        public bool AcceptTermsAndCondsOfGdpr { get; set; }

        [DataMember(Name = "AcceptCountrySpecificTermsAndConds")]
        public bool AcceptCountrySpecificTermsAndConds { get; set; }

        /// <summary>
        /// A nested object with its own short wire keys; it stays null when the payload omits it.
        /// </summary>
        [DataMember(Name = "CountryBounds")]
        public GmapsCountryBoundsDTO CountryBounds { get; set; }
    }
}
