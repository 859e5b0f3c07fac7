/*
 * Describes one readable or writable data point of a plant zone, with its kind, range, current
 * value, option lists, flags and expiry. Short lowercase DataMember names set the wire keys, so
 * renaming a property leaves the payload unchanged, but changing a Name breaks existing payloads.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class DataItemDTO
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "zone")]
        public int Zone { get; set; }

        [DataMember(Name = "kind")]
        public eDataItemKindDTO Kind { get; set; }

        /// <summary>
        /// Options and OptionTexts are two separate lists, so nothing here keeps their lengths or
        /// order in step.
        /// </summary>
        [DataMember(Name = "options")]
        public List<int> Options { get; set; }

        [DataMember(Name = "optTexts")]
        public List<string> OptionTexts { get; set; }

        [DataMember(Name = "min")]
        public decimal Min { get; set; }

        [DataMember(Name = "max")]
        public decimal Max { get; set; }

        [DataMember(Name = "step")]
        public decimal Step { get; set; }

        [DataMember(Name = "value")]
        public decimal Value { get; set; }

        [DataMember(Name = "decimals")]
        public int Decimals { get; set; }

        [DataMember(Name = "readOnly")]
        public bool IsReadOnly { get; set; }

        [DataMember(Name = "error")]
        public bool IsError { get; set; }

        [DataMember(Name = "invalid")]
        public bool IsInvalid { get; set; }

        [DataMember(Name = "expiresOn")]
        public DateTime? ExpiresOn { get; set; }

        [DataMember(Name = "unit")]
        public string UnitLabel { get; set; }
    }
}
