/*
 * Providers 1 to 3, with NONE as the default 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eWeatherProviderDTO
    {
        NONE = 0,
        SYVONO = 1,
        ACCUWEATHER = 2,
        JOFRIEL = 3,
    }
}
