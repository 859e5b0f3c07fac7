using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    /// <summary>
    /// The comfort and economy set-points of a zone or of the hot water, sent together.
    /// </summary>
    [DataContract]
    public class TemperaturesDTO
    {
        [DataMember]
        public decimal Comfort { get; set; }

        [DataMember]
        public decimal Economy { get; set; }

        public TemperaturesDTO Clone()
        {
            return new TemperaturesDTO { Comfort = Comfort, Economy = Economy };
        }

        public TemperaturesDTO WithComfort(decimal comfort)
        {
            Comfort = comfort;
            return this;
        }

        public TemperaturesDTO WithEconomy(decimal economy)
        {
            Economy = economy;
            return this;
        }
    }
}
