/*
 * Data contract for an access token response: the token, its lifetime from expires_in, and its
 * type.
 */
using System.Runtime.Serialization;

namespace BrineNex.Mobile.Entities.Dtos {
	[DataContract]
	public class TokenDto {
		[DataMember(Name = "access_token")]
		public string AccessToken { get; set; }

		[DataMember(Name = "expires_in")]
		public int ExpiresIn { get; set; }

		[DataMember(Name = "token_type")]
		public string TokenType { get; set; }
	}
}
