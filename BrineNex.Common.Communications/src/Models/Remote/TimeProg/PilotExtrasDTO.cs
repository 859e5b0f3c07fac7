/*
 * Carries pilot settings for a time program; the program type travels as text under progType, and
 * ProgType converts that text to and from eProgType.
 */
using System.Runtime.Serialization;
using UtilsLite;

namespace BrineNex.Common.Communications.Models.Remote.TimeProg
{
    [DataContract]
    public class PilotExtrasDTO
    {
        [DataMember(Name = "comfT")]
        public decimal? ComfortTemp { get; set; }

        [DataMember(Name = "reducT")]
        public decimal? ReducedTemp { get; set; }

        [DataMember(Name = "progType")]
        public string ProgTypeAsText { get; set; }

        [DataMember(Name = "quality")]
        public int PilotQuality { get; set; }

        [DataMember(Name = "period")]
        public int PilotPeriodicity { get; set; }

        [DataMember(Name = "hidden")]
        public bool Hidden { get; set; }

        /// <summary>
        /// Not a data member, so only ProgTypeAsText is serialized. Each get parses the stored text
        /// again through EnumHelper. The setter writes null for values that IsInvalid flags and
        /// writes the member name otherwise, so Temporary is stored as "Temporary".
        /// </summary>
        public eProgType ProgType
        {
            get { return EnumHelper<eProgType>.ParseOrInvalid(ProgTypeAsText); }
            set
            {
                if (value.IsInvalid())
                {
                    ProgTypeAsText = null;
                }
                else
                {
                    ProgTypeAsText = value.ToString();
                }
            }
        }

        public enum eProgType
        {
            Manual = 0,
            PilotGenerated,
            Temporary,
        }
    }
}
