/*
 * Declares a data contract without members, so serializing it yields no fields.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class ReverseGeocodingResultDTO
    {
    }
}
