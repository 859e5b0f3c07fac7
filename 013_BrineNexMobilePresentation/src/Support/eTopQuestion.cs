namespace BrineNex.Mobile.Presentation.Support
{
    /// <summary>
    /// Explicit values from 1 to 6; reordering members must not change them.
    /// </summary>
    public enum eTopQuestion: int
    {
        SetTemperature = 1,
        SetWater = 2,
        CheckConsumptions = 3,
        SetWeeklyProg = 4,
        CheckPlantHeating = 5,
        LaunchGuide = 6
    }
}
