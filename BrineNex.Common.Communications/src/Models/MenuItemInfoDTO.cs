/*
 * Metadata and current value of one menu item: id enum, node id, text, access flags, numeric
 * range, step, decimals, unit, error flag and option texts. Property names double as wire keys,
 * and the shape parallels DataItemDTO under different names such as MinValue and MaxValue.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class MenuItemInfoDTO : IMenuItemMeta
    {
        [DataMember]
        public eMenuItemDTO Id { get; set; }

        [DataMember]
        public string NodeId { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public bool ReadOnly { get; set; }

        [DataMember]
        public bool ContinuousRead { get; set; }

        [DataMember]
        public bool IsEnum { get; set; }

        [DataMember]
        public decimal Value { get; set; }

        [DataMember]
        public decimal MinValue { get; set; }

        [DataMember]
        public decimal MaxValue { get; set; }

        [DataMember]
        public decimal Step { get; set; }

        [DataMember]
        public int Decimals { get; set; }

        [DataMember]
        public string UnitLabel { get; set; }

        [DataMember]
        public bool Error { get; set; }

        /// <summary>
        /// A dictionary holds each int key once with one text, unlike the two independent lists in
        /// DataItemDTO.
        /// </summary>
        [DataMember]
        public Dictionary<int, string> Options { get; set; }
    }
}
