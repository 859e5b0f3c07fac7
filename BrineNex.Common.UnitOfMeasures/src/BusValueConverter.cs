/*
 * Provides the shared base and the singleton instances for converting integer bus values between
 * the metric form used by the controller and another eMeasurementSystem, and adds rounding
 * helpers. Callers use ToMeasurementSystem or FromMeasurementSystem. These return int.MaxValue and
 * int.MinValue as they are and pass every other value to the subclass override. Some subclasses
 * round their result to a step with ApproximateRawValue when approx is set. The static properties
 * hand out one shared instance per quantity, so a converter keeps no per-call state.
 */
using System;



namespace BrineNex.Common.UnitOfMeasures
{
	////////////////////////////////////////////////////////

	public abstract class BusValueConverter : IBusValueConverter
	{
		////////////////////////////////////////////////////

		#region local fields

		private static readonly IBusValueConverter ms_null = new NullBusValueConverter();
		/// <summary>
		/// Each instance is created once when the type is initialized and shared by every caller
		/// through the static properties below.
		/// </summary>
		private static readonly IBusValueConverter ms_power = new PowerBusValueConverter();
		private static readonly IBusValueConverter ms_distance = new DistanceBusValueConverter();
		private static readonly IBusValueConverter ms_pressure = new PressureBusValueConverter();
		private static readonly IBusValueConverter ms_energy = new EnergyBusValueConverter();
		private static readonly IBusValueConverter ms_temperature = new TemperatureBusValueConverter();
		private static readonly IBusValueConverter ms_offset = new TempOffsetBusValueConverter();

		#endregion

		////////////////////////////////////////////////////

		#region protected template methods

		protected abstract int _ToMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step);
		/// <summary>
		/// Overrides never see int.MaxValue or int.MinValue, because the public wrappers filter
		/// those out first.
		/// </summary>
		protected abstract int _FromMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step);

		#endregion

		////////////////////////////////////////////////////

		#region Implementation of IBusValueConverter

		/// <summary>
		/// Convert da sistema metrico (quello usato nella controller) a quello di tipo <see cref="eMeasurementSystem"/>
		/// </summary>
		/// <param name="value">Il valore da convertire</param>
		/// <param name="system">Il sistema di misure verso il quale convertire</param>
		/// <param name="approx">Vero se bisogna approssimare</param>
		/// <param name="step">Lo step successivo</param>
		/// <returns>Il valore convertito</returns>
		public int ToMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step)
		{
			// The two int extremes come back identical instead of being scaled, so they survive a
			// conversion in either direction.
			if (value == int.MaxValue || value == int.MinValue)
			{
				return value;
			}

			return _ToMeasurementSystem(value, system, approx, step);
		}

		/// <summary>
		/// Convert da sistema di tipo <see cref="eMeasurementSystem"/> a quello usato nella controller (quello metrico).
		/// </summary>
		/// <param name="value">Il valore da convertire</param>
		/// <param name="system">Il sistema di misure da dove arriva il valore da convertire</param>
		/// <param name="approx">Vero se bisogna approssimare</param>
		/// <param name="step">Lo step successivo</param>
		/// <returns>Il valore convertito</returns>
		public int FromMeasurementSystem(int value, eMeasurementSystem system, bool approx, int? step)
		{
			// This is the same pass-through as in ToMeasurementSystem, so the extremes are handled
			// the same way in both directions.
			if (value == int.MaxValue || value == int.MinValue)
			{
				return value;
			}

			return _FromMeasurementSystem(value, system, approx, step);
		}

		#endregion

		////////////////////////////////////////////////////

		#region public properties

		public static IBusValueConverter Distance
		{
			get { return ms_distance; }
		}

		public static IBusValueConverter Power
		{
			get { return ms_power; }
		}

		public static IBusValueConverter Pressure
		{
			get { return ms_pressure; }
		}

		public static IBusValueConverter Energy
		{
			get { return ms_energy; }
		}

		public static IBusValueConverter Temperature
		{
			get { return ms_temperature; }
		}

		public static IBusValueConverter TempOffset
		{
			get { return ms_offset; }
		}

		/// <summary>
		/// Null returns values unchanged for every system, and BusValueConverterHelper.IsNull
		/// recognizes it.
		/// </summary>
		public static IBusValueConverter Null
		{
			get { return ms_null; }
		}

		#endregion

		////////////////////////////////////////////////////

		#region public static methods

		public static int ApproximateRawValue(int rawValue, int rawStep)
		{
			// halfStep is rawStep/2 rounded up: a step of 5 gives 3 and a step of 4 gives 2. A
			// remainder of at least halfStep rounds away from zero.
			var halfStep = (rawStep / 2) + rawStep % 2;
			int mod;

			// Zero and negative values take the else branch. A negative value is rounded on its
			// magnitude and then negated back, so with step 5, -48 becomes -50 just as 48 becomes
			// 50 (48 % 5 = 3, which is at least 3, so 48 + 2).
			if (rawValue > 0)
			{
				mod = rawValue % rawStep;
				rawValue = mod >= halfStep ? rawValue + (rawStep - mod) : rawValue - mod;
			}
			else
			{
				rawValue *= -1;
				mod = rawValue % rawStep;
				rawValue = mod >= halfStep ? rawValue + (rawStep - mod) : rawValue - mod;
				rawValue *= -1;
			}

			return rawValue;
		}

		#endregion

		////////////////////////////////////////////////////

		#region public static methods

		public static decimal Approximate(decimal value, decimal step, int decimals = 1, bool? incrementHint = null)
		{
			// This overload goes through the double overload, so the decimal result carries the
			// precision limits of a double.
			return (decimal) Approximate((double) value, (double) step, decimals, incrementHint);
		}

		public static double Approximate(double value, double step, int decimals = 1, bool? incrementHint = null)
		{
			// The value and the step are scaled by 10^decimals before the remainder is taken. With
			// decimals 1, step 0.5 becomes 5 and 2.37 becomes 23.7, which keeps binary rounding
			// noise in the % on fractions small.
			var maxStepCheck = Math.Pow(10, decimals);
			var mod = (value * maxStepCheck) % (step * maxStepCheck);

			// A remainder within 1e-9 of zero or of a whole step means the value already sits on a
			// step, so it is returned as is.
			if (Math.Abs(mod) < 1e-9 || Math.Abs(Math.Abs(mod) - Math.Abs(step * maxStepCheck)) < 1e-9)
			{
				return value;
			}

			var halfStep = step / 2;
			// incrementHint false makes halfStep huge, so the value is cut toward zero. True makes
			// it zero, so any remainder moves the value away from zero. Null rounds to the nearest
			// step, with halves going away from zero.
			if (incrementHint != null)
			{
				if (!incrementHint.Value)
				{
					halfStep = 999999999;
				}
				else if (incrementHint.Value)
				{
					halfStep = 0;
				}
			}

			// mod takes the sign of value, because C# % follows the dividend, so subtracting it
			// first always moves toward zero. Example: 2.37 with step 0.5 gives mod 0.37 and value
			// 2.0; since 0.37 is at least 0.25, the result is 2.5.
			mod /= maxStepCheck;
			if (mod > 0)
			{
				value -= mod;
				if (mod >= halfStep)
				{
					value += step;
				}
			}
			else
			{
				value -= mod;
				if (mod <= -halfStep)
				{
					value -= step;
				}
			}

			return value;
		}

		#endregion

		////////////////////////////////////////////////////
	}

	////////////////////////////////////////////////////////
}
