/*
 * Carries the data used to build a time program automatically as DataContract members: comfort and
 * reduced temperatures, program type, a quality score with periodicity, and a hidden flag. The
 * program type is serialized as text and exposed as an enum. The numeric quality is sorted into
 * Low, Medium or Good through a static map of bands.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using UtilsLite;

namespace BrineNex.Common.TimeProg
{
    /// <summary>
    /// Helper class that doesnot represent real attributes of a time program.
    /// This class just carries the information needed for building time program automatically.
    /// </summary>
    [DataContract]
    public class PilotExtras : ICloneable
    {
        private static Dictionary<eQualityLevel, Range<int>> ms_qualityMap;

        static PilotExtras()
        {
            // The bands are 0–32 Low, 33–65 Medium and 66–100 Good, so a quality of 50 reads as
            // Medium.
            ms_qualityMap = new Dictionary<eQualityLevel, Range<int>>(3);
            ms_qualityMap.Add(eQualityLevel.Low, new Range<int>(0, 32));
            ms_qualityMap.Add(eQualityLevel.Medium, new Range<int>(33, 65));
            ms_qualityMap.Add(eQualityLevel.Good, new Range<int>(66, 100));
        }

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


        public eProgType ProgType
        {
            // Text that does not parse, including null, reads as the invalid enum value; setting
            // an invalid value clears the text to null.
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

        public eQualityLevel QualityLevel
        {
            get
            {
                foreach (var kvp in ms_qualityMap)
                {
                    if (kvp.Value.Contains(PilotQuality))
                        return kvp.Key;
                }

                // A quality that no band contains, such as 120 or a negative number, falls back to
                // Low.
                return eQualityLevel.Low;
            }
        }


        public enum eProgType
        {
            Manual = 0,
            PilotGenerated,
            Temporary,
        }

        public enum eQualityLevel
        {
            Low = 0,
            Medium,
            Good,
        }

        /// <summary>
        /// ProgType is copied through the enum property, so the clone's text is the enum name
        /// formatted again rather than the raw stored string.
        /// </summary>
        public PilotExtras Clone()
        {
            return new PilotExtras() {
            Hidden =Hidden,
            ProgType = ProgType,
            ComfortTemp = ComfortTemp,
            PilotPeriodicity = PilotPeriodicity,
            PilotQuality = PilotQuality,
            ReducedTemp = ReducedTemp,
            };
        }

        /// <summary>
        /// The explicit ICloneable implementation returns the same typed copy as the public Clone.
        /// </summary>
        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
