/*
 * Login reply: a token, the account and an optional IncompatibleAppVersion flag.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class LoginResultDTO_V2
    {
        public LoginResultDTO_V2()
        {
            // Only objects built with new get this empty account; DataContractSerializer runs no
            // constructor, so with it the account stays null if "act" is absent.
            Account = new AccountDTO();
        }

        [DataMember(Name = "token")]
        public string AuthToken { get; set; }

        [DataMember(Name = "act")]
        public AccountDTO Account { get; set; }

        [DataMember(Name = "incompatibleAppVersion")]
        public bool? IncompatibleAppVersion { get; set; }
    }
}
