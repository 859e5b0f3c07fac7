/*
 * Shared interface for reading a variable's nullable decimal value, plus an enum of system kinds
 * numbered from 1.
 */
using BrineNex.Common.Communications.Api3pModels.Infrastructure;

namespace BrineNex.Common.Communications.Api3pModels
{
    public interface IValueProvider
    {
        decimal? Value();
    }

    public enum eSystemTypeDTO
    {
        boiler = 1
        ,
        heat_pump = 2
        ,
        water_heater = 3
        ,
        solar = 4
    }
}
