/*
 * Explicit integer values fix each member's number whatever the declaration order, covering 1
 * through 21 with no gaps. No member is 0, so default(eFrequentQuestion) matches no named member,
 * and casting stored integers back depends on these numbers staying unchanged.
 */
namespace BrineNex.Mobile.Presentation.Support
{
    public enum eFrequentQuestion: int
    {
        Question1 = 1,
        Question2 = 2,
        Question3 = 3,
        Question4 = 4,
        Question5 = 5,
        AccensioneLucePilotaInstabile = 6,
        BRICK_ICON = 7,
        Boiler = 8,
        COMMANDS = 9,
        General = 10,
        HeatPump = 11,
        Heating = 12,
        Maintenance = 13,
        NO_PROGRAM = 14,
        NonFunzionaIlRiscaldamento = 15,
        OFFSET = 16,
        RiscaldamentoMoltoLento = 17,
        ScaldaAcquaUnPo = 18,
        ScaldaPocoAcquaSodo = 19,
        Settings = 20,
        T_E = 21,
    }
}
