/*
 * Room identity used inside plant info: an int Id marked as key and a display name, tagged "RI".
 */
using BrineNex.Common.Communications.Api3pModels.Infrastructure;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [Disambiguate("RI")] 
    [DataContract]
    public class RoomInfoDTO : IFieldsHolder
    {
        [KeyField]
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }
    }
}
