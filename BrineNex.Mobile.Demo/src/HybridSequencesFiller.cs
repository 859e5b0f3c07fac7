/*
 * Produces canned demo energy sequences for a hybrid plant, turning fixed base profiles into
 * monthly, daily, weekly and two-hour series scaled by how much history should appear.
 * CreateSequences chains several iterators in turn. The two shown split each base profile into an
 * electric share (0.7) and a gas share (0.3), so each pair of kinds adds up to the unscaled
 * profile. Each series' length comes from fillPercentage, and its start is set back from
 * Clock._.Now by a matching amount. All generators are lazy iterators, so nothing is computed
 * until the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Demo
{
	public class HybridSequencesFiller : SequencesFillerBase
	{
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", Justification = "Ok, is only a private method"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "That's ok here, is only a temp class for debugging pourpouses")]
		public override IEnumerable<Sequence> CreateSequences(PlantFeatures features, double fillPercentage)
		{
			// Non-hybrid plants get an empty result.
			if(!features.IsHybridSystem) yield break;;
			// Electric and gas consumption series are always yielded first, before any
			// brand-specific ones.
			foreach (var seq in _CreateConsElectricKwhSequences(features.GatewayId, fillPercentage))
				yield return seq;
			foreach (var seq in _CreateConsGasKwhSequences(features.GatewayId, fillPercentage))
				yield return seq;


			// Production sequences are yielded for every brand except Cooling1. Cooling sequences
			// are added only for Cooling2, so Cooling2 gets both.
			if (AppSettings._.Brand != eBrand.Cooling1)
			{
				foreach (var seq in _CreateProdKwhSequences(features.GatewayId, fillPercentage))
					yield return seq;
			}
			if (AppSettings._.Brand == eBrand.Cooling2)
			{
				foreach (var seq in _CreateCoolingKwhSequences(features.GatewayId, fillPercentage))
					yield return seq;
			}
		}


		/// <summary>
		/// Yields eight sequences in a fixed order: a heating series and a hot-water series for
		/// each of the month, day, week and two-hour periods, all at 70 percent of the base
		/// profiles.
		/// </summary>
		private IEnumerable<Sequence> _CreateConsElectricKwhSequences(string gatewayId, double fillPercentage)
		{
			// Because this is an iterator, the range check runs on the first MoveNext, not when
			// the method is called.
			Check.That<PreCondition>()
				.WithId("201013161740")
				.IsTrue(fillPercentage >= 0 && fillPercentage <= 1);

			#region MonthSequence
			// The cast truncates toward zero: fillPercentage 0.5 gives 6 months, 0.99 gives 11,
			// and only 1.0 gives all 12.
			var currMonthSeqLen = (int)(12*fillPercentage);
			var mseqBeg = Clock._.Now.Date.AddMonths(-currMonthSeqLen);

			var values = new List<decimal>(12)
							{
								1897M, 1680M, 1210M, 840M, 720M, 345M,
								0M,0M, 70M, 580M, 840M, 1140M
							};
			values = values.Select(x => x * 0.7M).ToList();

			// The start index mseqBeg.Month - 1 is the zero-based month of the first point. With 6
			// months back from August it is 1 (February), and Take then limits the series to 6
			// values.
			var sequence = new Sequence{
				Period = eSequencePeriod.Last12Months,
				YValues = values.UnrollCircularQueue(mseqBeg.Month - 1)
							 .Take(currMonthSeqLen)
							 .ToList(),
				FirstXValue = mseqBeg,
				Kind = eSequenceKind.ChHeatingPumpElec,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion MonthSequence

			#region MonthGasSequence
			// The hot-water monthly profile reuses mseqBeg and the same length, so it lines up
			// month for month with the heating series.
			values = new List<decimal>(12)
							{
								1517.6M, 1344M, 169.4M, 168M, 216M, 172.5M,
								70M,20M, 40M, 60M, 80M, 70M
							};
			values = values.Select(x => x * 0.7M).ToList();

			sequence = new Sequence{
				Period = eSequencePeriod.Last12Months,
				YValues = values.UnrollCircularQueue(mseqBeg.Month - 1)
							 .Take(currMonthSeqLen)
							 .ToList(),
				FirstXValue = mseqBeg,
				Kind = eSequenceKind.DhwHeatingPumpElec,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion MonthGasSequence

			#region DaySequence
			// Fifteen day values back a 30-day period. They are taken in list order from index 0,
			// not rotated by the start date.
			values = new List<decimal>(15)
				{
				    106M, 133M, 92M, 53M, 145M, 238M, 185M, 
					212M, 265M, 198M, 132M, 106M, 132M, 190M,160M
				};
			values = values.Select(x => x * 0.7M).ToList();

			sequence = new Sequence
			{
				Period = eSequencePeriod.Last30Days,
				YValues = values.GetRange(0, (int)(15 * fillPercentage))
			};
            // The day start goes back twice as many days as values are taken: at 0.5 that is 7
            // values and 15 days.
            sequence.FirstXValue = Clock._.Now.Date.AddDays(-(int)(30 * fillPercentage));
			sequence.Kind = eSequenceKind.ChHeatingPumpElec;
			sequence.GatewayId = gatewayId;
			yield return sequence;
			#endregion DaySequence

			#region DayGasSequence
            sequence = new Sequence
            {
                Period = eSequencePeriod.Last30Days
            };
            // This reuses values that were already multiplied by 0.7, so hot-water day points are
            // 0.56 of the base: 106 becomes 59.36.
            sequence.YValues = values.GetRange(0, (int)(15 * fillPercentage))
                 .Select(x => x * 0.8M)
                 .ToArray();
            sequence.FirstXValue = Clock._.Now.Date.AddDays(-(int)(30 * fillPercentage));
            sequence.Kind = eSequenceKind.DhwHeatingPumpElec;
            sequence.GatewayId = gatewayId;
            yield return sequence;
			#endregion DayGasSequence

			#region WeekSequence
			values = new List<decimal>(7)
				{
					48M, 161M, 64M, 81M, 113M, 97M,
				  129M
				};
			values = values.Select(x => x * 0.7M).ToList();
			// The month length variable is reused for the week length, so 0.5 gives 3 days.
			currMonthSeqLen = (int)(7 * fillPercentage);
			var wseqBeg = Clock._.Now.Date.AddDays(-currMonthSeqLen);

			// The rotation start comes from mapping the first day's DayOfWeek through m_mapper,
			// not from the raw enum value.
			sequence = new Sequence
			{
				Period = eSequencePeriod.Last7Days,
				YValues = values.UnrollCircularQueue(m_mapper.MappedValue(wseqBeg.DayOfWeek))
				 .Take(currMonthSeqLen).ToList(),
				FirstXValue = wseqBeg,
				Kind = eSequenceKind.ChHeatingPumpElec,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion WeekSequence
                
                		
			#region WeekGasSequence
			// Here the 0.8 factor is applied before Take, to the rotated week values that were
			// already scaled by 0.7. Scaling and taking commute, so the order does not change the
			// result.
			sequence = new Sequence
			{
				Period = eSequencePeriod.Last7Days,
				YValues = values.UnrollCircularQueue(m_mapper.MappedValue(wseqBeg.DayOfWeek))
				 .Select(x => x * 0.8M)
				 .Take(currMonthSeqLen).ToList(),
				FirstXValue = wseqBeg,
				Kind = eSequenceKind.DhwHeatingPumpElec,
				GatewayId = gatewayId
			};
			yield return sequence;
            #endregion WeekGasSequence

			#region HourSequence
			// Twelve two-hour slots span 24 hours, so 0.5 gives 6 slots.
			currMonthSeqLen = (int)(12*fillPercentage);
			// Steps back two hours for each slot after the first, so 6 slots reach 10 hours before
			// the rounded time. Math.Max keeps a zero fill from moving the start forward past the
			// rounded time.
			var hseqBeg = SequencesFillerBase._RoundHours(Clock._.Now).AddHours(-((Math.Max(currMonthSeqLen - 1, 0)) * 2));
			// 0 - 2, 2 - 4, 4 - 6, 6 - 8, 8 - 10, 10 - 12,
			// 12 - 14, 14-16, 16-18, 18-20, 20-22, 22-24
			values = new List<decimal>(12)
							{
								0, 0, 0, 26, 18, 16,
								0, 0, 0, 18, 14, 0
							};
			values = values.Select(x => x * 0.7M).ToList();
			// Hour / 2 is the slot index of the start time in the table above. For example, 04:00
			// is slot 2.
			sequence = new Sequence()
			{
				Period = eSequencePeriod.Last24Hours,
				YValues = values.UnrollCircularQueue(hseqBeg.Hour / 2)
							 .Take(currMonthSeqLen).ToList(),
				FirstXValue = hseqBeg,
				Kind = eSequenceKind.ChHeatingPumpElec,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion HourSequence

			#region HourGasSequence
			// 0 - 2, 2 - 4, 4 - 6, 6 - 8, 8 - 10, 10 - 12,
			// 12 - 14, 14-16, 16-18, 18-20, 20-22, 22-24
			values = new List<decimal>(12)
							{
								0, 0, 0, 2, 0, 1,
								1, 0, 0, 2, 0, 0
							};
			values = values.Select(x => x * 0.7M).ToList();
			sequence = new Sequence()
			{
				Period = eSequencePeriod.Last24Hours,
				YValues = values.UnrollCircularQueue(hseqBeg.Hour / 2)
							 .Take(currMonthSeqLen).ToList(),
				FirstXValue = hseqBeg,
				Kind = eSequenceKind.DhwHeatingPumpElec,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion HourGasSequence
		}
		

		/// <summary>
		/// Mirrors the electric generator, using the same base profiles at 30 percent and yielding
		/// boiler gas kinds for heating and hot water in the same eight-step order.
		/// </summary>
		private IEnumerable<Sequence> _CreateConsGasKwhSequences(string gatewayId, double fillPercentage)
		{
			Check.That<PreCondition>()
				.WithId("201013161749")
				.IsTrue(fillPercentage >= 0 && fillPercentage <= 1);

			#region MonthSequence
			var currMonthSeqLen = (int)(12*fillPercentage);
			var mseqBeg = Clock._.Now.Date.AddMonths(-currMonthSeqLen);

			var values = new List<decimal>(12)
							{
								1897M, 1680M, 1210M, 840M, 720M, 345M,
								0M,0M, 70M, 580M, 840M, 1140M
							};
			// The 0.3 here plus the 0.7 in the electric generator gives the full base value:
			// January's 1897 splits into 1327.9 and 569.1.
			values = values.Select(x => x * 0.3M).ToList();

			var sequence = new Sequence{
				Period = eSequencePeriod.Last12Months,
				YValues = values.UnrollCircularQueue(mseqBeg.Month - 1)
							 .Take(currMonthSeqLen)
							 .ToList(),
				FirstXValue = mseqBeg,
				Kind = eSequenceKind.ChBoilerGas,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion MonthSequence
                
			#region MonthGasSequence
			values = new List<decimal>(12)
							{
								1517.6M, 1344M, 169.4M, 168M, 216M, 172.5M,
								70M,20M, 40M, 60M, 80M, 70M
							};
			values = values.Select(x => x * 0.3M).ToList();
            
			sequence = new Sequence{
				Period = eSequencePeriod.Last12Months,
				YValues = values.UnrollCircularQueue(mseqBeg.Month - 1)
							 .Take(currMonthSeqLen)
							 .ToList(),
				FirstXValue = mseqBeg,
				Kind = eSequenceKind.DhwBoilerGas,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion MonthGasSequence

			#region DaySequence
			// The day profile matches the electric one, so gas and electric day series share their
			// shape and differ only in scale.
			values = new List<decimal>(15)
				{
					106M, 133M, 92M, 53M, 145M, 238M, 185M,
					212M, 265M, 198M, 132M, 106M, 132M, 190M,160M
				};
			values = values.Select(x => x * 0.3M).ToList();

			sequence = new Sequence
			{
				Period = eSequencePeriod.Last30Days,
				YValues = values.GetRange(0, (int)(15 * fillPercentage))
			};
            sequence.FirstXValue = Clock._.Now.Date.AddDays(-(int)(30 * fillPercentage));
			sequence.Kind = eSequenceKind.ChBoilerGas;
			sequence.GatewayId = gatewayId;
			yield return sequence;
			#endregion DaySequence

			#region DayGasSequence
			sequence = new Sequence
			{
				Period = eSequencePeriod.Last30Days
			};
            // As in the electric day series, this multiplies values that are already scaled,
            // giving 0.24 of the base.
            sequence.YValues = values.GetRange(0, (int)(15 * fillPercentage))
                 .Select(x => x * 0.8M)
                 .ToArray();
            sequence.FirstXValue = Clock._.Now.Date.AddDays(-(int)(30 * fillPercentage));
            sequence.Kind = eSequenceKind.DhwBoilerGas;
            sequence.GatewayId = gatewayId;
            yield return sequence;
			#endregion DayGasSequence

			#region WeekSequence
			values = new List<decimal>(7)
				{
					48M, 161M, 64M, 81M, 113M, 97M,
				  129M
				};
			values = values.Select(x => x * 0.3M).ToList();
			// The week length is the same as in the electric generator, so both sets of week
			// series begin on the same weekday slot.
			currMonthSeqLen = (int)(7 * fillPercentage);
			var wseqBeg = Clock._.Now.Date.AddDays(-currMonthSeqLen);

			sequence = new Sequence
			{
				Period = eSequencePeriod.Last7Days,
				YValues = values.UnrollCircularQueue(m_mapper.MappedValue(wseqBeg.DayOfWeek))
				 .Take(currMonthSeqLen).ToList(),
				FirstXValue = wseqBeg,
				Kind = eSequenceKind.ChBoilerGas,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion WeekSequence
                
                		
			#region WeekGasSequence
			sequence = new Sequence
			{
				Period = eSequencePeriod.Last7Days,
				YValues = values.UnrollCircularQueue(m_mapper.MappedValue(wseqBeg.DayOfWeek))
				 .Select(x => x * 0.8M)
				 .Take(currMonthSeqLen).ToList(),
				FirstXValue = wseqBeg,
				Kind = eSequenceKind.DhwBoilerGas,
				GatewayId = gatewayId
			};
			yield return sequence;
            #endregion WeekGasSequence

			#region HourSequence
			// With fillPercentage 0, the length is 0, the start stays at the rounded time, and
			// both hourly series come out empty.
			currMonthSeqLen = (int)(12*fillPercentage);
			var hseqBeg = SequencesFillerBase._RoundHours(Clock._.Now).AddHours(-((Math.Max(currMonthSeqLen - 1, 0)) * 2));
			// 0 - 2, 2 - 4, 4 - 6, 6 - 8, 8 - 10, 10 - 12,
			// 12 - 14, 14-16, 16-18, 18-20, 20-22, 22-24
			values = new List<decimal>(12)
							{
								0, 0, 0, 26, 18, 16,
								0, 0, 0, 18, 14, 0
							};
			values = values.Select(x => x * 0.3M).ToList();
			sequence = new Sequence()
			{
				Period = eSequencePeriod.Last24Hours,
				YValues = values.UnrollCircularQueue(hseqBeg.Hour / 2)
							 .Take(currMonthSeqLen).ToList(),
				FirstXValue = hseqBeg,
				Kind = eSequenceKind.ChBoilerGas,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion HourSequence

			#region HourGasSequence
			// 0 - 2, 2 - 4, 4 - 6, 6 - 8, 8 - 10, 10 - 12,
			// 12 - 14, 14-16, 16-18, 18-20, 20-22, 22-24
			values = new List<decimal>(12)
							{
								0, 0, 0, 2, 0, 1,
								1, 0, 0, 2, 0, 0
							};
			values = values.Select(x => x * 0.3M).ToList();
			// The last series uses the same start and slot count as the heating series above, so
			// the two line up point for point.
			sequence = new Sequence()
				{
					Period = eSequencePeriod.Last24Hours,
				YValues = values.UnrollCircularQueue(hseqBeg.Hour / 2)
							 .Take(currMonthSeqLen).ToList(),
				FirstXValue = hseqBeg,
				Kind = eSequenceKind.DhwBoilerGas,
				GatewayId = gatewayId
			};
			yield return sequence;
			#endregion HourGasSequence
		}
	}
}
