using System;
using System.Globalization;
using UtilsLite.Diagnostics;


namespace UtilsLite.Extensions
{
	public static class DateTimeEx
	{
		#region Methods

		public static Int32 TotalDaysFrom( this DateTime self, DateTime offset )
		{
			var now = self.Date;
			var beg = offset.Date;
			// The result is the absolute difference, so the order of the arguments does not
			// matter. Only whole dates count, so 23:59 to 00:01 on the next day gives 1.
			var res = ( now < beg )
			          ? ( beg - now )
			          : ( now - beg );
			return (Int32)res.TotalDays;
		}

		public static DateTime RoundToSeconds( this DateTime self )
		{
			// Rebuilding the value from its parts drops the milliseconds and sub-millisecond
			// ticks, so this truncates rather than rounds, for example 10:00:00.999 becomes
			// 10:00:00.
			var res =
				new DateTime(
					self.Year, self.Month, self.Day,
					self.Hour, self.Minute, self.Second,
					self.Kind );
			return res;
		}

		public static DateTime RoundToSeconds( this DateTime self, eRoundMode mode )
		{
			var result =
				RoundToSeconds( self );
			switch ( mode )
			{
				case eRoundMode.Nearest:
					// 12:00:00.500 becomes 12:00:01 and 12:00:00.499 becomes 12:00:00. Only the
					// millisecond field is read, so ticks below one millisecond never round up.
					if ( self.Millisecond >= 500 )
					{
						result =
							result.AddSeconds( 1 );
					}
					break;

				case eRoundMode.Floor:
					break;

				case eRoundMode.Ceiling:
					// Ceiling ignores ticks below one millisecond, so 12:00:00.0004 stays at
					// 12:00:00.
					if ( self.Millisecond > 0 )
					{
						result =
							result.AddSeconds( 1 );
					}
					break;

				default:
					throw new ArgumentOutOfRangeException( "roundMode" );
			}

			return result;
		}

		public static DateTime RoundToHours( this DateTime self )
		{
			// If the rounded time of day reaches 24:00, adding it to Date rolls the result into
			// the next day.
			var timeOfDay =
				TimeSpanEx.RoundToHours( self.TimeOfDay );
			var result =
				self.Date.Add( timeOfDay );
			return result;
		}

		public static String ToSortableString( this DateTime self )
		{
			var result = string.Format( "{0:s}", self );
			// Colons are replaced with dots so the text can be used where ':' is not allowed, for
			// example "2020-01-02T03.04.05". TryParseSortableString reverses this.
			result =
				result.Replace( ':', '.' );
			return result;
		}

		public static Boolean TryParseSortableString( String value, out DateTime result )
		{
			// Every dot becomes a colon, so this accepts only the dotted form produced by
			// ToSortableString. A null value throws here, outside the try block.
			value = value.Replace( '.', ':' );

			try
			{
				// Any parse failure is turned into false with MinValue. The result has
				// DateTimeKind.Unspecified.
				result =
					DateTime.ParseExact( value, "s", CultureInfo.CurrentCulture );

				return true;
			}
			catch ( Exception )
			{
				result =
					DateTime.MinValue;

				return false;
			}
		}

		public static string ToGeneralLongTimeString( this DateTime self )
		{
			var result =
				self.ToString( "G" );

			return result;
		}

		public static string ToGeneralLongTimeString( this DateTime self, CultureInfo culture )
		{
			// A null culture falls back to the current culture, the same as the overload without a
			// culture.
			culture = (culture == null) ? CultureInfo.CurrentCulture : culture;

			var result =
				self.ToString( "G", culture );

			return result;
		}

		//---------------------------------------------------------------------

		/// <summary>
		/// 	Rounds the minutes of a date time.
		/// </summary>
		/// 
		/// <param name="minutesStep"> 
		/// 	The minutes step, must be 0..30, prevised 1, 5, 10, 15, 20, 30. 
		/// </param>
		/// 
		/// <returns>
		/// 	The result.
		/// </returns> 
		public static DateTime RoundToMinutes( this DateTime self, int minutesStep, eRoundMode mode )
		{
			// A step of 0 passes this check. Its handling is left to TimeSpanEx.RoundToMinutes.
			Check.That<PreCondition>()
				.WithId("710102000428").IsTrue((minutesStep >= 0) && (minutesStep <= 30));

			var roundedTimeSpan =
				TimeSpanEx.RoundToMinutes( self.TimeOfDay, minutesStep, mode );
			var result =
				self.Date.Add( roundedTimeSpan );

			return result;
		}

		/// <summary>
		/// 	Returns a a copy of the date and time value of the current instance with the Kind property equal to the value
		/// 	of the kind parameter.
		/// </summary>
		/// <param name="self">
		/// 	This instance of DateTime.
		/// </param>
		/// <param name="kind"> 
		/// 	One of the enumeration values that indicates whether the new object represents Coordinated Universal Time (UTC),
		/// 	local	time, or an unspecified time. 
		/// </param>
		/// <returns>
		/// 	A date and time value that has the Kind property equal to the value of the kind parameter.
		/// </returns>
		public static DateTime ToKind( this DateTime self, DateTimeKind kind )
		{
			// The ticks never change. Only the Kind label is replaced, with no conversion between
			// UTC and local time.
			if ( self.Kind == kind )
			{
				return self;
			}

			var assigned =
				DateTime.SpecifyKind( self, kind );

			return assigned;
		}

		//---------------------------------------------------------------------

		public static DateTime RoundToMilliseconds( this DateTime self, Func<int, int> roundFunc )
		{
			Check.That<PreCondition>()
				.WithId("710102000429").IsNotNull(roundFunc);

			// Despite its name, this holds the midnight date. The rounded time of day is added
			// back onto it.
			var timeOfDay =
				self.Date;
			var rounded =
				TimeSpanEx.RoundToMilliseconds( self.TimeOfDay, roundFunc );
			var result =
				timeOfDay.Add( rounded );

			return result;
		}

		public static DateTime RoundToMilliseconds( this DateTime self, int step, eRoundMode mode )
		{
			var timeOfDay =
				self.Date;
			var rounded =
				TimeSpanEx.RoundToMilliseconds( self.TimeOfDay, step, mode );
			var result =
				timeOfDay.Add( rounded );

			return result;
		}

		public static string ToUtcIso8601(this DateTime self)
		{
			// Only UTC values are accepted, because the literal "Z" suffix would mislabel a local
			// or unspecified time. The invariant culture keeps the separators fixed.
			Check.That<PreCondition>().WithId( "171124120019" ).IsTrue(self.Kind == DateTimeKind.Utc);
			return self.ToString( "yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture );
		}
		#endregion
	}
}
