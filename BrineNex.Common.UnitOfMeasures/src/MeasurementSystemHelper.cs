/*
 * Maps eMeasurementSystem to and from the short codes "si" and "us". IMP and UNKNOWN have no code,
 * so ToShortString throws for them and FromShortString never returns them.
 */
using System;
using UtilsLite.Extensions;


namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public enum eMeasurementSystem : byte
	{
		Metric = 0,
		UsCustomary = 1,
		IMP = 2,
		UNKNOWN = 3,
	}

	////////////////////////////////////////////////////////

	public static class MeasurementSystemHelper
	{
		////////////////////////////////////////////////////

		public static UtilsLite.Option<eMeasurementSystem> FromShortString(string value)
		{
			// Null becomes empty, and the input is lowercased and trimmed, so " US " matches. Any
			// text that matches neither code returns None instead of throwing.
			var normalized = value.EmptyIfNull().ToLower().Trim();
			
			switch (normalized)
			{
				case "si":
					return eMeasurementSystem.Metric;

				case "us":
					return eMeasurementSystem.UsCustomary;
			}
			return UtilsLite.Option<eMeasurementSystem>.None;
		}

		public static string ToShortString(this eMeasurementSystem self)
		{
			switch (self)
			{
				case eMeasurementSystem.Metric:
					return "si";

				case eMeasurementSystem.UsCustomary:
					return "us";

				default:
					throw new ArgumentOutOfRangeException("self");
			}
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
