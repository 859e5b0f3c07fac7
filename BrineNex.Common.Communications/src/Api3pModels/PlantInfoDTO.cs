/*
 * Descriptive plant metadata keyed by Id and tagged "PI". It covers serial, system types as plain
 * strings, UTC offset, connection type and signal strength, registration time, name, measurement
 * system and a list of room names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BrineNex.Common.Communications.Api3pModels.Infrastructure;

namespace BrineNex.Common.Communications.Api3pModels
{
    [Disambiguate("PI")]
    [DataContract]
    public class PlantInfoDTO : IFieldsHolder
    {
        [KeyField]
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "serial")]
        public string Serial { get; set; }

        /// <summary>
        /// Holds strings, not eSystemTypeDTO values, so this type applies no enum range check.
        /// </summary>
        [DataMember(Name = "system_type")]
        public List<string> SystemType { get; set; }

        /// <summary>
        /// IsRequired = false is also DataMember's default, so a payload without this member leaves
        /// the offset null.
        /// </summary>
        [DataMember(Name = "utc_offset", IsRequired = false)]
        public int? UtcOffset { get; set; }

        [DataMember(Name = "connection_type")]
        public string ConnectionType { get; set; }

        [DataMember(Name = "signal_strength", IsRequired = false)]
        public decimal? SignalStrength { get; set; }

        /// <summary>
        /// Stored as a raw long; this type does not define its unit.
        /// </summary>
        [DataMember(Name = "registration_date")]
        public long? RegistrationDate { get; set; }

        /// <summary>
        /// The property name differs from its wire name, which is "name".
        /// </summary>
        [DataMember(Name = "name")]
        public string PlantName { get; set; }

        [DataMember(Name = "measurement_system")]
        public string MeasurementSystem { get; set; }

        [DataMember(Name = "rooms")]
        public List<RoomInfoDTO> Rooms { get; set; }
    }
}
