/*
 * Treats a converter as null when the reference is null, when it is the shared
 * BusValueConverter.Null, or when it has exactly the NullBusValueConverter type; subclasses of
 * that type fail the exact type check.
 */
namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public static class BusValueConverterHelper
	{
		////////////////////////////////////////////////////

		public static bool IsNull(this IBusValueConverter self)
		{
			if (self == null)
			{
				return true;
			}
			if (self == BusValueConverter.Null)
			{
				return true;
			}
			if (self.GetType() == typeof(NullBusValueConverter))
			{
				return true;
			}

			return false;
		}

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
