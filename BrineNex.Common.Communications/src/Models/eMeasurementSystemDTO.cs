/*
 * METRIC is 0, so an unset value reads METRIC, not INVALID.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eMeasurementSystemDTO
    {
        INVALID = -1,
        METRIC = 0,
        IMPERIAL = 1,
    }
}
