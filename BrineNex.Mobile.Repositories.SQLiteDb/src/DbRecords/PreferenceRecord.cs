/*
 * Maps the Preferences table of app-wide settings. It is keyed by a string Id rather than a
 * gateway and holds show/hide flags, a tips counter, geofenced plants as one text column and an
 * app version string.
 */
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("Preferences")]
	public class PreferenceRecord : DbRecordBase
	{
		[PrimaryKey]
		public string	Id		{get;set;}

		public bool NeverShowMeteringDisclaimer			{ get; set; }
		public bool NeverShowCurrencyDisclaimer			{ get; set; }
		public bool NeverShowVirtZonesDisclaimer		{ get; set; }
		/// <summary>
		/// The plants with geofencing are packed into one string column, because sqlite-net maps
		/// only scalar properties.
		/// </summary>
		public string PlantsWithGeofencingAsCsv			{ get; set; }
		public bool ShowConsumptionsAsCurrency			{ get; set; }
		public bool ShowDonutConsumptionsAsCurrency		{ get; set; }

		public int	TipsCounter							{ get; set; }

		public bool NeverShowTimeProgTutorial			{ get; set; }
		public bool NeverShowRemoteControlRequests		{ get; set; }
		public bool NeverShowEditDayTutorial			{ get; set; }
		public bool NeverShowConsumptionDetailsTutorial { get; set; }
		public bool NeverShowGuidedTour					{ get; set; }

		public bool NeverShowFlameFanInfo				{ get; set; }
		public bool NeverShowZigbeeActiveDisclaimer		{ get; set; }	

		public string AppVersion						{ get; set; }
	} // class
} // namespace
