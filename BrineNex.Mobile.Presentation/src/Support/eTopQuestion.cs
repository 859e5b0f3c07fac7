/*
 * Declares an int-backed set of question identifiers whose members carry explicit values 1 through
 * 23, with no gaps or repeats.
 */
namespace BrineNex.Mobile.Presentation.Support
{
    /// <summary>
    /// Explicit values from 1 to 6; reordering members must not change them.
    /// </summary>
    public enum eTopQuestion: int
    {
        /// <summary>
        /// No member is 0, so default(eTopQuestion) matches no named value.
        /// </summary>
        SetTemperature = 1,
        SetWater = 2,
        CheckConsumptions = 3,
        SetWeeklyProg = 4,
        CheckPlantHeating = 5,
        LaunchGuide = 6,
        /// <summary>
        /// From here, values 7 to 23 follow ordinal name order.
        /// </summary>
        AppInformativeDimension = 7,
        AppTuning = 8,
        ApplicationInconsistency = 9,
        ChangeHeatingSystem = 10,
        Configuration = 11,
        Confortable = 12,
        ConsumptionsCheck = 13,
        Economic = 14,
        ErrorsMalfunctions = 15,
        FirstUse = 16,
        HotWaterManagement = 17,
        Monitoring = 18,
        Network = 19,
        Programming = 20,
        SetComfortTemperature = 21,
        WaterTemperature = 22,
        WeeklyProgram = 23,
    }
}
