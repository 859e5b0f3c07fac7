namespace BrineNex.Mobile.Core
{
	/// <summary>
	/// Explicit numbers keep ids stable if entries are reordered; do not reuse a number.
	/// </summary>
	public enum eOperationId
	{
		SetHoliday = 1,
		ResetHoliday = 2,
		SetWinter = 3,
		SetSummer = 4,
		SetCooling = 5,
		SetHeatingOnly = 6,
		TurnOff = 7,
		ToggleAutomaticThermoregulation = 8,
		SetDhwTemperature = 9,
		SetDeroga = 10,
		SetChTemperature = 11,
		SetZoneManual = 12,
		SetZoneAutomatic = 13,
		SetChTimeProg = 14,
		SynchronizePlantData = 15,
		SynchronizeZoneData = 16,
		SynchronizeTimeProg = 17,
		ReloadHomeData = 18,
		ReloadTimeProg = 19,
		DataSynchronizationTask = 20
	}
}
