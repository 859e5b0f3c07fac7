/*
 * Sequence kinds with a gap: DIRECTZONE is 10 and STD_BY jumps to 18, so 11 to 17 name no member.
 * INVALID is 0.
 */
namespace BrineNex.Common.Communications.Models
{
    public enum eSequenceKindDTO
    {
        INVALID = 0,
        HOLIDAY = 1,
        CH = 2,
        CR = 3,
        DHW = 4,
        ECO = 5,
        FROST = 6,
        CH2 = 7,
        CR2 = 8,
        DHW2 = 9,
        DIRECTZONE = 10,
        STD_BY = 18,
        USER_SWITCH = 19,
        ControlledBy = 20,
        ZoneEnabled = 21,
        FrostProtWarning = 22,
        Flame = 23,
        HPGas = 24,
        DataAcquisition = 25,
    }
}
