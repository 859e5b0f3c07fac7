/*
 * Generates fixed demo time series and writes them to the database for a plant. PopulateDatabase
 * looks up the plant's features by gateway id, passes them to the subclass's CreateSequences, and
 * upserts each returned Sequence. The protected helpers let subclasses build those results. Each
 * helper turns fixed value tables and a fill fraction between 0 and 1 into monthly, daily, weekly
 * and two-hourly series that end near the injected clock's current time. The Database and Clock
 * injectables must hold values before population runs.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using System;
using System.Linq;
using System.Collections.Generic;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Demo
{
	public abstract class SequencesFillerBase
	{

		#region Fields
		
		/// <summary>
		/// Provides PlantFeatures for the lookup and Sequences for the upserts.
		/// </summary>
		public readonly Injectable<IDatabase>    Database    = new Injectable<IDatabase   >();
		/// <summary>
		/// Each helper reads Now again for each period block, so every date is relative to the
		/// injected clock rather than the system time.
		/// </summary>
		public readonly Injectable<IClock>       Clock       = new Injectable<IClock      >();
		public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

		/// <summary>
		/// The value it maps for a start day is the rotation offset into the seven-value weekly
		/// tables.
		/// </summary>
		protected readonly DayOfWeekMapper m_mapper = new DayOfWeekMapper(DayOfWeek.Monday);

		#endregion


		#region Creators

		public void PopulateDatabase(Plant plant, double fillPercentage)
		{
			_DoPopulateDatabase(plant, fillPercentage);
		}
		/// <summary>
		/// The subclass sequences are enumerated lazily while upserting, so each one is generated
		/// and stored before the next is built.
		/// </summary>
		protected virtual void _DoPopulateDatabase(Plant plant, double fillPercentage)
		{
			foreach (var sequence in CreateSequences(Database.Value.PlantFeatures.Get(plant.GatewayId), fillPercentage))
				Database.Value.Sequences.AddOrUpdate(sequence);
		}

		/// <summary>
		/// Defaults to 10; subclasses may override it to return another value.
		/// </summary>
		public virtual Int32 ExecOrder
		{
			get	{ return 10; }
		}
		#endregion


		#region helper methods
		public abstract IEnumerable<Sequence> CreateSequences(PlantFeatures features, double fillPercentage);

		protected IEnumerable<Sequence> _CreateConsKwhSequences( string gatewayId, double fillPercentage)
		{
			// This is an iterator, so the range check runs only when enumeration begins, not when
			// the method is called.
			Check.That<PreCondition>().WithId("201013161756").IsTrue(fillPercentage>=0 && fillPercentage<=1);

			// For fill 0.5 this gives 12 months, so firstDate falls a year before today. The
			// variable is later reused for counts of days and two-hour slots.
			var numMonthsBack = (int)(24 * fillPercentage);
			var firstDate     = Clock.Value.Now.Date.AddMonths(-numMonthsBack);

			var  Kwh    = new List<decimal>(24){1897, 1680, 1210, 840, 720, 345, 0, 0, 70, 580, 840, 1140};
			
			// Doubling the twelve monthly values gives 24 entries, enough for the largest count of
			// 24. The start offset is firstDate.Month-1, which is 0 for January and 2 for a March
			// start.
			Kwh.AddRange(Kwh);
			yield return new Sequence(){ Period=eSequencePeriod.Last12Months, YValues=Kwh.UnrollCircularQueue(firstDate.Month-1).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Dhw, GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last12Months, YValues=Kwh.UnrollCircularQueue(firstDate.Month-1).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Ch, GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last12Months, YValues=Kwh.UnrollCircularQueue(firstDate.Month-1).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Cool, GatewayId=gatewayId };


			Kwh = new List<decimal>(24){ 1517.6m, 1344, 169.4m, 168, 216, 172.5m, 70, 20, 40, 60, 80, 70 };
			
			Kwh.AddRange(Kwh);
			yield return new Sequence(){ Period=eSequencePeriod.Last12Months, YValues=Kwh.UnrollCircularQueue(firstDate.Month-1).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.ChHeatingPumpElec, GatewayId=gatewayId };



			// Thirty daily values are doubled to 60, so GetRange(0, n) stays in bounds for n up to
			// 60. Unlike the other blocks, these values are taken from index 0 without rotation.
			Kwh = new List<decimal>(60){ 53, 53, 62.5m, 62.5m, 46, 46, 26.5m, 26.5m, 72.5m, 72.5m, 119, 119, 92.5m, 92.5m, 106, 106, 132.5m, 132.5m, 99, 99, 66, 66, 53, 53, 66, 66, 95, 95, 80, 80};

			Kwh.AddRange(Kwh);
			numMonthsBack = (int) (60 * fillPercentage);
			// For fill 1 this goes back 60 days and yields all 60 values.
			firstDate     = Clock.Value.Now.Date.AddDays(-numMonthsBack);

			yield return new Sequence(){ Period=eSequencePeriod.Last30Days, YValues=Kwh.GetRange(0, numMonthsBack), FirstXValue=firstDate, Kind=eSequenceKind.Dhw,      GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last30Days, YValues=Kwh.GetRange(0, numMonthsBack), FirstXValue=firstDate, Kind=eSequenceKind.Ch,     GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last30Days, YValues=Kwh.GetRange(0, numMonthsBack), FirstXValue=firstDate, Kind=eSequenceKind.Cool,     GatewayId=gatewayId };
			// The electrical series reuses the same daily data, scaled by 0.8.
			yield return new Sequence(){ Period=eSequencePeriod.Last30Days, YValues=Kwh.GetRange(0, numMonthsBack).Select(x=>x*0.8m).ToArray(), FirstXValue=firstDate, Kind=eSequenceKind.ChHeatingPumpElec, GatewayId=gatewayId };
			

			// Seven values are not doubled, because the weekly count (int)(7*fill) never exceeds
			// 7. For fill 0.5 the count is 3 and firstDate is three days ago.
			Kwh = new List<decimal>(7){ 48, 161, 64, 81, 113, 97, 129};

			numMonthsBack = (int) (7 * fillPercentage);
			firstDate     = Clock.Value.Now.Date.AddDays(-numMonthsBack);

			yield return new Sequence(){ Period=eSequencePeriod.Last7Days, YValues=Kwh.UnrollCircularQueue(m_mapper.MappedValue(firstDate.DayOfWeek)).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Dhw,      GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last7Days, YValues=Kwh.UnrollCircularQueue(m_mapper.MappedValue(firstDate.DayOfWeek)).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Ch,     GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last7Days, YValues=Kwh.UnrollCircularQueue(m_mapper.MappedValue(firstDate.DayOfWeek)).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Cool,     GatewayId=gatewayId };
			var data = Kwh.UnrollCircularQueue(m_mapper.MappedValue(firstDate.DayOfWeek)).Take(numMonthsBack).Select(x=>x*0.8m).ToList();
			yield return new Sequence(){ Period=eSequencePeriod.Last7Days, YValues=data,   FirstXValue=firstDate, Kind=eSequenceKind.ChHeatingPumpElec, GatewayId=gatewayId };


			numMonthsBack = (int) (24 * fillPercentage);
			// The series uses two-hour slots. The start is the current even hour minus (n-1)*2
			// hours, so n slots end at that hour. For fill 0.5 and an even hour of 14:00, n is 12
			// and firstDate is 16:00 the previous day, giving offset 16/2 = 8. Math.Max stops n =
			// 0 from moving firstDate two hours later than the rounded time.
			firstDate     = SequencesFillerBase._RoundHours(Clock.Value.Now).AddHours(-Math.Max(numMonthsBack - 1, 0) * 2);

			Kwh = new List<decimal>(24){ 0, 0, 0, 26, 18, 16, 0, 0, 0, 18, 14, 0 };

			Kwh.AddRange(Kwh);
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=Kwh.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Dhw,      GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=Kwh.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Ch,     GatewayId=gatewayId };
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=Kwh.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Cool,     GatewayId=gatewayId };


			Kwh = new List<decimal>(24){ 0, 0, 0, 2, 0, 1, 1, 0, 0, 2, 0, 0 };

			Kwh.AddRange(Kwh);
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=Kwh.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.ChHeatingPumpElec, GatewayId=gatewayId };


			// Room temperatures use the same two-hourly timing as the energy series above.
			var tempC = new List<decimal>(24){ 20, 21, 22, 21, 20, 19, 18, 19, 22, 23, 24, 25 };

			tempC.AddRange(tempC);
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=tempC.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.RoomTemp,   GatewayId=gatewayId };
		}


		/// <summary>
		/// Follows the same scheme as the consumption helper but yields only Solar sequences, one
		/// per period.
		/// </summary>
		protected IEnumerable<Sequence> _CreateProdKwhSequences(string gatewayId, double fillPercentage)
		{
			Check.That<PreCondition>().WithId("150120132421").IsTrue(fillPercentage>=0 && fillPercentage<=1);

			var Kwh = new List<decimal>(24) {111, 82, 194, 214, 357, 478, 614, 784, 480, 341, 114, 100};

			Kwh.AddRange(Kwh);
			var numMonthsBack = (int)(24 * fillPercentage);
			var firstDate     = Clock.Value.Now.Date.AddMonths(-numMonthsBack);
			
			yield return new Sequence(){ Period=eSequencePeriod.Last12Months, YValues=Kwh.UnrollCircularQueue(firstDate.Month-1).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Solar, GatewayId=gatewayId };


			// This table holds 31 values, so doubling gives 62 and GetRange takes only the first n
			// of them.
			Kwh = new List<decimal>(60){ 10.5M, 10.5M, 3.5M, 3.5M, 9, 9, 8.5M, 8.5M, 12.5M, 12.5M, 8.5M, 8, 5, 2.5M, 2.5M, 1, 1, 12, 12, 12, 12, 9, 9, 10, 10, 5, 5, 10, 10, 12, 12, };

			Kwh.AddRange(Kwh);
			numMonthsBack = (int) (60 * fillPercentage);
			// The start date is computed inline here, n days before today, matching the other
			// daily blocks.
			yield return new Sequence(){ Period=eSequencePeriod.Last30Days, YValues=Kwh.GetRange(0, numMonthsBack), FirstXValue=Clock.Value.Now.Date.AddDays(-numMonthsBack), Kind=eSequenceKind.Solar, GatewayId=gatewayId };

			Kwh = new List<decimal>(7){ 9, 8, 2, 8, 8, 8, 6};
			numMonthsBack     = (int) (7 * fillPercentage);
			firstDate         = Clock.Value.Now.Date.AddDays(-numMonthsBack);

			yield return new Sequence(){ Period=eSequencePeriod.Last7Days, YValues=Kwh.UnrollCircularQueue(m_mapper.MappedValue(firstDate.DayOfWeek)).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Solar, GatewayId=gatewayId };


			// The hourly timing is recomputed from the clock exactly as in the consumption helper.
			numMonthsBack = (int) (24 * fillPercentage);
			firstDate     = SequencesFillerBase._RoundHours(Clock.Value.Now).AddHours(-Math.Max(numMonthsBack - 1, 0) * 2);

			Kwh = new List<decimal>(24){ 0, 0, 0, 2, 8, 18, 22, 15, 6, 2, 0, 0 };
			Kwh.AddRange(Kwh);
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=Kwh.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Solar, GatewayId=gatewayId };
		}


		/// <summary>
		/// Yields one Cool sequence per period, using the same timing rules as the consumption
		/// helper.
		/// </summary>
		protected IEnumerable<Sequence> _CreateCoolingKwhSequences(string gatewayId, double fillPercentage)
		{
			Check.That<PreCondition>().WithId("161116124731").IsTrue(fillPercentage>=0 && fillPercentage<=1);

			var numMonthsBack = (int)(24 * fillPercentage);
			var firstDate     = Clock.Value.Now.Date.AddMonths(-numMonthsBack);

			var  kwhs    = new List<decimal>(24){ 0, 0, 0, 0, 0, 80, 150, 178, 80, 0, 0, 0};
			kwhs.AddRange(kwhs);
			yield return new Sequence(){ Period=eSequencePeriod.Last12Months, YValues=kwhs.UnrollCircularQueue(firstDate.Month-1).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Cool,      GatewayId=gatewayId };



			kwhs = new List<decimal>(60){ 5, 5, 6.5M, 6.5M, 1, 1, 6.5M, 6.5M, 2.5M, 2.5M, 4, 4, 2.5M, 2.5M, 5.5M, 5.5M, 17.5M, 17.5M, 11.5M, 11.5M, 16, 16, 8, 8, 11, 11, 10, 10, 15, 15};

			kwhs.AddRange(kwhs);
			// For fill 1 all 60 doubled daily values are taken, starting 60 days back.
			numMonthsBack = (int) (60 * fillPercentage);
			firstDate     = Clock.Value.Now.Date.AddDays(-numMonthsBack);

			yield return new Sequence(){ Period=eSequencePeriod.Last30Days, YValues=kwhs.GetRange(0, numMonthsBack),   FirstXValue=firstDate, Kind=eSequenceKind.Cool,      GatewayId=gatewayId };

			kwhs = new List<decimal>(7){ 18, 41, 34, 21, 53, 37, 29};
			numMonthsBack = (int) (7 * fillPercentage);
			firstDate     = Clock.Value.Now.Date.AddDays(-numMonthsBack);

			yield return new Sequence(){ Period=eSequencePeriod.Last7Days, YValues=kwhs.UnrollCircularQueue(m_mapper.MappedValue(firstDate.DayOfWeek)).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Cool,      GatewayId=gatewayId };


			numMonthsBack = (int) (24 * fillPercentage);
			// As above, an n of 0 keeps firstDate at the rounded even hour.
			firstDate     = SequencesFillerBase._RoundHours(Clock.Value.Now).AddHours(-Math.Max(numMonthsBack - 1, 0) * 2);

			kwhs = new List<decimal>(24){ 0, 0, 0, 0, 0, 1.5m, 2.7m, 3, 2.1m, 0.7m, 0, 0 };
			kwhs.AddRange(kwhs);
			yield return new Sequence(){ Period=eSequencePeriod.Last24Hours, YValues=kwhs.UnrollCircularQueue(firstDate.Hour/2).Take(numMonthsBack).ToList(), FirstXValue=firstDate, Kind=eSequenceKind.Cool,      GatewayId=gatewayId };
		}


		/// <summary>
		/// Returns the start of an even-numbered hour, so that Hour/2 indexes the twelve two-hour
		/// slots. For example, 13:00 after RoundToHours becomes 12:00, which is slot 6.
		/// </summary>
		protected static DateTime _RoundHours(DateTime localTime)
		{
			var res = localTime.RoundToHours();

			// Odd hours step back rather than forward, so the result is never later than the
			// rounded time.
			if (res.TimeOfDay.Hours%2!=0)
				res = res.AddHours(-1);

			return res;
		}

		#endregion
	}
}
