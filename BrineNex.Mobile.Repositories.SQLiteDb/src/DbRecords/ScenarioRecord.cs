using System;
using UtilsLite;
using SQLite;
using SQLite.Repos;
using UtilsLite.Diagnostics;
using System.Diagnostics.Contracts;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	/// <summary>
	/// A db record for the Scenario entity. The Repository will store and fetch this data
	/// into/from a SQLite db.
	/// </summary>
	[Table("Scenarios")]
	public class ScenarioRecord : DbRecordBase
	{
		/// <summary>
		/// Scenarios are keyed by name, so two scenarios cannot share one.
		/// </summary>
		[PrimaryKey]
		public String Name { get; set; }

		/// <summary>
		/// The weekly plan held as JSON text, the form produced by WeeklyPlanJsonConverter.
		/// </summary>
		public String WeeklyPlan { get; set; }

		public bool UserDefined { get; set; }

		/// <summary>
		/// A hash of the scenario, used to compare it without parsing the plan.
		/// </summary>
		public Int32 Hash { get; set; }

	}
} // namespace
