/*
 * Gas types 0 to 4. Invalid is -1, while Undefined is 4.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eGasTypeDTO
    {
        Invalid = -1,
        Liquid = 0,
        Oil = 1,
        Propane = 2,
        Natural = 3,
        Undefined = 4,
    }
}
