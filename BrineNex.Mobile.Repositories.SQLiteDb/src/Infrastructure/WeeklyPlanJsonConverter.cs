using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using System.Diagnostics.Contracts;
using UtilsLite.Serialization;
using BrineNex.Common.TimeProg;

namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
	/// <summary>
	/// A helper class for serializing/deserializing a WeeklyPlan, which is also a "raw format" object.
	/// </summary>
	/// <remarks>
	/// <para>WeeklyPlan already has serialization-specific 'container' type PackedWeeklyPlan; 'we only need to off-load
	/// the actual serialization to an infrastructural component IJsonConverter.</para>
	/// </remarks>
	public class WeeklyPlanJsonConverter : InjectableBase
	{
		/// <summary>
		/// Resolved on each call through the injection container, so it must be set before either
		/// conversion method is used.
		/// </summary>
		public readonly Injectable<IJsonConverter>	JsonConverter			= new Injectable<IJsonConverter>();

		/// <summary>
		/// Packs the plan into its serialization container first, so only PackedWeeklyPlan's shape
		/// ever reaches the JSON text.
		/// </summary>
		public String ToJsonString( WeeklyPlan plan )
		{
			// A null plan fails the precondition here rather than inside the packing step.
			Check.That<PreCondition>().WithId("710201001218").IsNotNull(plan);

			PackedWeeklyPlan	dummy	= PackedWeeklyPlan.FromWeeklyPlan(plan);
			return JsonConverter._.ToJsonString(dummy);
		}

		/// <summary>
		/// Empty or null text is rejected up front, so no plan is ever built from blank input.
		/// </summary>
		public WeeklyPlan FromJsonString( String jsonString)
		{
			Check.That<PreCondition>().WithId("710201001219").IsNotNullOrEmpty(jsonString);

			// The unpacked plan is created with a null argument, so nothing from the caller's
			// context is attached to it.
			return JsonConverter._.FromJsonString<PackedWeeklyPlan>(jsonString).ToWeeklyPlan(null);
		}
	}
}
