/*
 * Registers AutoMapper maps in both directions between domain entities and the flat SQLite record
 * types. On the way to a record, composite values are flattened: option variables become a value
 * plus a JSON list of allowed options, locations become prefixed columns, weekly plans become JSON
 * text, timestamps become tick counts and decimal sequences become delimited text. Maps back to
 * entities rebuild these values, some through private helpers. The injected JsonConverter must be
 * set before _RunOnce runs, because the weekly plan converter is built from it and the map lambdas
 * call it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using AutoMapper;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Serialization;

namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
	{
	public partial class AutoMapperConfigModule: AutoMapperConfigModuleBase
		{
		/// <summary>
		/// Set by injection; the map lambdas read this property only when a map actually runs, so
		/// it has to be non-null by the time any mapping happens.
		/// </summary>
		[Inject]
		public IJsonConverter JsonConverter { get; set; }

		/// <summary>
		/// The args parameter is not read; all configuration comes from the injected converter.
		/// </summary>
		protected override void _RunOnce(params object[] args)
			{
			// One converter instance is captured by both the TimeProg and Scenario maps. It holds
			// the JsonConverter value passed here, so reassigning the property later does not
			// affect weekly plan mapping.
			var wpConverter = new WeeklyPlanJsonConverter( JsonConverter );

			// PlantDataRecord <--> PlantData

			Mapper
				.CreateMap<PlantData, PlantDataRecord>()
				.ForMember( dest => dest.PlantMode, opt => opt.MapFrom( src => src.PlantMode.Value ) )
				.ForMember( dest => dest.AllowedPlantModes, opt => opt.MapFrom( src => JsonConverter.ToJsonString( src.PlantMode.AllowedOptions ) ) )
				.ForMember( dest => dest.DhwMode, opt => opt.MapFrom( src => src.DhwMode.Value ) )
				.ForMember( dest => dest.AllowedDhwModes, opt => opt.MapFrom( src => JsonConverter.ToJsonString( src.DhwMode.AllowedOptions ) ) )
				.ForMember( dest => dest.HybridMode, opt => opt.MapFrom( src => src.HybridMode.Value ) )
				.ForMember( dest => dest.AllowedHybridModes, opt => opt.MapFrom( src => JsonConverter.ToJsonString( src.HybridMode.AllowedOptions ) ) )
				.ForMember( dest => dest.HybridTankChargeMode, opt => opt.MapFrom( src => src.HybridTankChargeMode.Value ) )
				.ForMember( dest => dest.AllowedHybridTankChargeModes, opt => opt.MapFrom( src => JsonConverter.ToJsonString( src.HybridTankChargeMode.AllowedOptions ) ) );
			// Each NumericVariable is rebuilt from its three _Min, _Max and _Value columns. The
			// option modes go through the _Extract helpers, which also cope with an
			// allowed-options list that is missing or inconsistent.
			Mapper
				.CreateMap<PlantDataRecord, PlantData>()
				.ForMember( dest => dest.DhwComfortTemp, opt => opt.MapFrom( src => new NumericVariable( src.DhwComfortTemp_Min, src.DhwComfortTemp_Max, src.DhwComfortTemp_Value ) ) )
				.ForMember( dest => dest.PlantMode, opt => opt.MapFrom( src => _ExtractPlantMode( src ) ) )
				.ForMember( dest => dest.DhwMode, opt => opt.MapFrom( src => _ExtractDhwMode( src ) ) )
				.ForMember( dest => dest.DhwTimeProgComfortTemp, opt => opt.MapFrom( src => new NumericVariable( src.DhwTimeProgComfortTemp_Min, src.DhwTimeProgComfortTemp_Max, src.DhwTimeProgComfortTemp_Value ) ) )
				.ForMember( dest => dest.DhwTimeProgEconomyTemp, opt => opt.MapFrom( src => new NumericVariable( src.DhwTimeProgEconomyTemp_Min, src.DhwTimeProgEconomyTemp_Max, src.DhwTimeProgEconomyTemp_Value ) ) )
				.ForMember( dest => dest.HybridMode, opt => opt.MapFrom( src => _ExtractHybridMode( src ) ) )
				.ForMember( dest => dest.HybridTankChargeMode, opt => opt.MapFrom( src => _ExtractHybridTankChargeMode( src ) ) );

			// Login and Zone have no custom members and are mapped by matching member names only.
			Mapper.CreateMap<Login, LoginRecord>();
			Mapper.CreateMap<LoginRecord, Login>();

			Mapper.CreateMap<Zone, ZoneRecord>();
			Mapper.CreateMap<ZoneRecord, Zone>();

			// PlantRecord <--> Plant
			Mapper
				.CreateMap<Plant, PlantRecord>()
				.ForMember( dest => dest.LocationSpecified, opt => opt.MapFrom( src => src.Location != null ) );
			// Location is rebuilt only when LocationSpecified, written from Location != null, is
			// true. Otherwise it stays null rather than becoming an empty Location.
			Mapper
				.CreateMap<PlantRecord, Plant>()
				.ForMember( dest => dest.Location, opt => opt.MapFrom( src => _ExtractLocation( src ) ) );

			// ZoneDataRecord <--> ZoneData
			Mapper
				.CreateMap<ZoneData, ZoneDataRecord>()
				.ForMember( dest => dest.Mode, opt => opt.MapFrom( src => src.Mode.Value ) )
				.ForMember( dest => dest.AllowedModes, opt => opt.MapFrom( src => JsonConverter.ToJsonString( src.Mode.AllowedOptions ) ) );
			Mapper
				.CreateMap<ZoneDataRecord, ZoneData>()
				.ForMember( dest => dest.Mode, opt => opt.MapFrom( src => _ExtractMode( src ) ) )
				.ForMember( dest => dest.ComfortTemp, opt => opt.MapFrom( src => new NumericVariable( src.ComfortTemp_Min, src.ComfortTemp_Max, src.ComfortTemp_Value ) ) )
				.ForMember( dest => dest.EconomyTemp, opt => opt.MapFrom( src => new NumericVariable( src.EconomyTemp_Min, src.EconomyTemp_Max, src.EconomyTemp_Value ) ) )
				.ForMember( dest => dest.Deroga, opt => opt.MapFrom( src => _ExtractDeroga( src ) ) );

			// WeeklyPlan is stored as JSON text. Reading it back uses the same shared converter,
			// so both directions use one format.
			Mapper
				.CreateMap<TimeProg, TimeProgRecord>()
				.ForMember( dest => dest.WeeklyPlan, opt => opt.MapFrom( src => wpConverter.ToJsonString( src.WeeklyPlan ) ) );
			Mapper
				.CreateMap<TimeProgRecord, TimeProg>()
				.ForMember( dest => dest.WeeklyPlan, opt => opt.MapFrom( src => wpConverter.FromJsonString( src.WeeklyPlan ) ) );

			// BlockingErrorRecord <--> BlockingError
			Mapper
				.CreateMap<BlockingErrorRecord, BlockingError>()
				.ForMember( dest => dest.UtcTimestamp, opt => opt.MapFrom( src => new DateTime( src.UtcTimestampAsInt64, DateTimeKind.Utc ) ) );
			// Timestamps are stored as DateTime.Ticks. Reading them back always marks the value as
			// UTC, whatever Kind the entity originally had; a stored 0 becomes DateTime.MinValue
			// in UTC.
			Mapper
				.CreateMap<BlockingError, BlockingErrorRecord>()
				.ForMember( dest => dest.UtcTimestampAsInt64, opt => opt.MapFrom( src => src.UtcTimestamp.Ticks ) );

			// SequenceRecord <--> Sequence
			Mapper
				.CreateMap<SequenceRecord, Sequence>()
				.ForMember( dest => dest.YValues, opt => { opt.Ignore(); } );
			// The reverse map ignores YValues, so the delimited text written here is not parsed
			// back by this map.
			Mapper
				.CreateMap<Sequence, SequenceRecord>()
				.ForMember( dest => dest.YValuesAsCsv, opt => opt.MapFrom( src => _ToCsv( src.YValues ) ) );

			// CO2ReportRecord <--> CO2Report
			Mapper
				.CreateMap<CO2Report, CO2ReportRecord>()
				.ReverseMap();

			// EnergyAccountRecord <--> EnergyAccount
			Mapper
				.CreateMap<EnergyAccount, EnergyAccountRecord>()
				.ReverseMap();

			// CatProfileRecord <--> CatProfile
			Mapper
				.CreateMap<CatProfile, CatProfileRecord>()
				.ReverseMap();

			// PreferenceRecord <--> Preference
			Mapper
				.CreateMap<Preference, PreferenceRecord>()
				.ReverseMap();

			// ScenarioRecord <--> Scenario
			Mapper
				.CreateMap<Scenario, ScenarioRecord>()
				.ForMember( dest => dest.WeeklyPlan, opt => opt.MapFrom( src => wpConverter.ToJsonString( src.WeeklyPlan ) ) );
			// Uses the same weekly plan JSON handling as the TimeProg maps.
			Mapper
				.CreateMap<ScenarioRecord, Scenario>()
				.ForMember( dest => dest.WeeklyPlan, opt => opt.MapFrom( src => wpConverter.FromJsonString( src.WeeklyPlan ) ) );

			// ActionHistoryRecord <--> ActionHistoryItem
			Mapper
				.CreateMap<ActionHistoryItem, ActionHistoryRecord>()
				.ForMember( dest => dest.UtcTimestampAsInt64, opt => opt.MapFrom( src => src.UtcTimestamp.Ticks ) );
			// Uses the same tick-based UTC timestamp scheme as the BlockingError maps.
			Mapper
				.CreateMap<ActionHistoryRecord, ActionHistoryItem>()
				.ForMember( dest => dest.UtcTimestamp, opt => opt.MapFrom( src => new DateTime( src.UtcTimestampAsInt64, DateTimeKind.Utc ) ) );
			}

		#region Levels
		#region HybridTankChargeMode
		/// <summary>
		/// Guarantees the returned current value is always one of its allowed options. For example,
		/// with value A and a stored list [A,B], the result keeps [A,B]. With value C, which is not
		/// in the list, or with a blank or null stored list, the allowed options become just [C].
		/// </summary>
		private OptionVariable<eHybridTankChargeMode> _ExtractHybridTankChargeMode(PlantDataRecord src)
			{
			List<eHybridTankChargeMode> allowedHybridTankChargeModes = null;
			if ( src.AllowedHybridTankChargeModes.IsNullOrBlank( true ) == false )
				{
				allowedHybridTankChargeModes = JsonConverter.FromJsonString<List<eHybridTankChargeMode>>( src.AllowedHybridTankChargeModes );
				}
			// Also catches a JSON parse that yields null, so the OptionVariable never gets a null
			// list.
			if ( allowedHybridTankChargeModes == null || allowedHybridTankChargeModes.Contains( src.HybridTankChargeMode ) == false )
				{
				allowedHybridTankChargeModes = new List<eHybridTankChargeMode>() { src.HybridTankChargeMode };
				}
			return new OptionVariable<eHybridTankChargeMode>( src.HybridTankChargeMode, allowedHybridTankChargeModes );
			}
		#endregion
		#endregion

		#region Private methods
		/// <summary>
		/// Follows the same fallback rule as _ExtractHybridTankChargeMode: a missing list, or one
		/// lacking the stored HybridMode, is replaced by a single-item list holding that mode.
		/// </summary>
		private OptionVariable<eHybridMode> _ExtractHybridMode(PlantDataRecord src)
			{
			List<eHybridMode> allowedHybridModes = null;
			if ( src.AllowedHybridModes.IsNullOrBlank( true ) == false )
				{
				allowedHybridModes = JsonConverter.FromJsonString<List<eHybridMode>>( src.AllowedHybridModes );
				}
			if ( allowedHybridModes == null || allowedHybridModes.Contains( src.HybridMode ) == false )
				{
				allowedHybridModes = new List<eHybridMode>() { src.HybridMode };
				}
			return new OptionVariable<eHybridMode>( src.HybridMode, allowedHybridModes );
			}

		/// <summary>
		/// Reverses the flattening done by the Plant-to-PlantRecord map, copying each Location_
		/// prefixed column into the matching Location property.
		/// </summary>
		private static Location _ExtractLocation(PlantRecord src)
			{
			if ( src.LocationSpecified == false )
				return null;

			return new Location()
				{
				Address = src.Location_Address,
				CityId = src.Location_CityId,
				CityName = src.Location_CityName,
				Admin2Id = src.Location_Admin2Id,
				Admin2Name = src.Location_Admin2Name,
				Admin1Id = src.Location_Admin1Id,
				Admin1Name = src.Location_Admin1Name,
				CountryCode = src.Location_CountryCode
				};
			}
		/// <summary>
		/// Uses ";" as the separator and formats every decimal with the invariant culture, so the
		/// decimal point is always '.' and a locale using ',' cannot alter the stored text.
		/// </summary>
		private static string _ToCsv(IEnumerable<decimal> values)
			{
			return values.ToCommaSeparatedString( ";", d => d.ToString( CultureInfo.InvariantCulture ) );
			}
		#endregion
		}
	}
