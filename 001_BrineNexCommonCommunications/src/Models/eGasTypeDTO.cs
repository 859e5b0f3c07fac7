namespace BrineNex.Common.Communications.Models
{
    public enum eGasTypeDTO
    {
        Invalid = 0,
        Liquid = 1,
        Oil = 2,
        Propane = 3,
        Natural = 4,
        Undefined = 5,
    }
}
