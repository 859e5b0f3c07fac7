/*
 * Identity converter: both directions return the value unchanged for every measurement system,
 * including systems the other converters reject. BusValueConverterHelper.IsNull treats it as the
 * null case.
 */
namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public class NullBusValueConverter : BusValueConverter
	{
		////////////////////////////////////////////////////

		protected override int _ToMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step)
		{
			return value;
		}

		protected override int _FromMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step)
		{
			return value;
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
