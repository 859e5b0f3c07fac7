/*
 * Extends RemoteLitePlantDTO with the plant's owner, weather provider and zone list, each
 * serialized as a data member under its own property name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class RemotePlantDTO : RemoteLitePlantDTO
    {
        [DataMember]
        public string Owner { get; set; }

        [DataMember]
        public eWeatherProviderDTO WeatherProvider { get; set; }

        [DataMember]
        public List<ZoneDTO> Zones { get; set; }
    }
}
