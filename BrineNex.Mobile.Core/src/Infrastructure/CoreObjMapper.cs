/*
 * Copies data field by field between the wire-side DTO models and the app's entity models, in both
 * directions, for plant, zone, location, diagnostics, menu, data-item and time-program types. Each
 * public Map fills the destination the caller passes in and returns that same object, except when
 * a null source makes it return null; nested objects are mapped through the matching overload into
 * newly created instances. Enum fields cross between the two enum families through EnumMapper, and
 * numeric setpoints switch between decimal on the DTO side and double on the entity side. Fields
 * that need more than a copy are finished by a private _CustomMap overload, which some public
 * methods call after their plain assignments. Most mappers return null for a null source, while
 * the time-program mappers near the end run Check preconditions on both arguments instead.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using Location = BrineNex.Mobile.Entities.Location;

using BrineNex.Common.Communications.CloudMessages;
using BrineNex.Common.TimeProg;
using System.Collections.Generic;
using System.Linq;
using System;

namespace BrineNex.Mobile.Core.Infrastructure
{
    /// <summary>
    /// The class holds no fields, so every result depends only on the two arguments and one
    /// instance can serve any number of calls. The compiler picks both the public Map overloads and
    /// the private _CustomMap overloads from the static types of source and destination, which is
    /// why each pair of types has its own overload and why a new pair needs both.
    /// </summary>
    public class CoreObjMapper: ICoreObjMapper
    {
        /// <summary>
        /// Returns null for a null source without touching destination. For a non-null source the
        /// destination must be non-null, because it is written to without a check. The returned
        /// object is the same destination instance, now filled.
        /// </summary>
        public Plant Map(RemoteLitePlantDTO source, Plant destination)
        {
            if (source == null)
                return null;

            destination.GatewayId = source.GatewayId;
            destination.Name = source.Name;
            destination.GatewaySerial = source.GatewaySerial;
            destination.GatewayFwVersion = source.GatewayFwVersion;
            // Always a new Location instance; it ends up null when the DTO has no location,
            // because the Location overload returns null for a null source.
            destination.Location = Map(source.Location, new Location());
            // SystemType, LinkType and MeasurementSystem go through EnumMapper from the DTO enum
            // to the matching entity enum; the translation rules live in EnumMapper, not here.
            destination.SystemType = EnumMapper.Map<eGwSystemTypeDTO>(source.SystemType).To<eGwSystemType>();
            destination.UtcOffset = source.UtcOffset;
            destination.LinkType = EnumMapper.Map<eGwLinkTypeDTO>(source.LinkType).To<eGwLinkType>();
            destination.TeleControlledByGuest = source.TeleControlledByGuest;
            destination.MeasurementSystem = EnumMapper.Map<eMeasurementSystemDTO>(source.MeasurementSystem).To<eMeasurementSystem>();
            destination.MqttApiVersion = source.MqttApiVersion;
            destination.CustomLogExpiresOn = source.CustomLogExpiresOn;

            return destination;
        }

        /// <summary>
        /// Copies the same twelve fields as the reverse overload below. A field added to one side
        /// has to be added to both, or it is lost on a round trip.
        /// </summary>
        public Location Map(LocationDTO source, Location destination)
        {
            if (source == null)
                return null;

            destination.CountryCode = source.CountryCode;
            destination.Address = source.Address;
            destination.CityName = source.CityName;
            destination.CityId = source.CityId;
            destination.Admin1Name = source.Admin1Name;
            destination.Admin1Id = source.Admin1Id;
            destination.Admin2Name = source.Admin2Name;
            destination.Admin2Id = source.Admin2Id;
            destination.PostalCode = source.PostalCode;
            destination.Latitude = source.Latitude;
            destination.Longitude = source.Longitude;
            destination.Radius = source.Radius;

            return destination;
        }

        public LocationDTO Map(Location source, LocationDTO destination)
        {
            if (source == null)
                return null;

            destination.CountryCode = source.CountryCode;
            destination.Address = source.Address;
            destination.CityName = source.CityName;
            destination.CityId = source.CityId;
            destination.Admin1Name = source.Admin1Name;
            destination.Admin1Id = source.Admin1Id;
            destination.Admin2Name = source.Admin2Name;
            destination.Admin2Id = source.Admin2Id;
            destination.PostalCode = source.PostalCode;
            destination.Latitude = source.Latitude;
            destination.Longitude = source.Longitude;
            destination.Radius = source.Radius;

            return destination;
        }

        /// <summary>
        /// Each bound is converted from the DTO's decimal to double with an explicit cast, which
        /// yields the nearest double. Unlike the outer mappers, nothing here checks the individual
        /// values, so every field is overwritten.
        /// </summary>
        public NumericVariable Map(NumericVariableDTO source, NumericVariable destination)
        {
            if (source == null)
                return null;

            destination.Step  = (double)source.Step ;
            destination.Min   = (double)source.Min  ;
            destination.Max   = (double)source.Max  ;
            destination.Value = (double)source.Value;

            return destination;
        }

        /// <summary>
        /// The cast from double to decimal throws OverflowException when a bound is NaN, infinite
        /// or outside the decimal range, so entity values must be finite before they are sent back.
        /// </summary>
        public NumericVariableDTO Map(NumericVariable source, NumericVariableDTO destination)
        {
            if (source == null)
                return null;

            destination.Min   = (decimal)source.Min  ;
            destination.Max   = (decimal)source.Max  ;
            destination.Value = (decimal)source.Value;
            destination.Step  = (decimal)source.Step ;

            return destination;
        }

        /// <summary>
        /// Only the two timestamps are copied, and their DateTimeKind is left as received; Deroga
        /// and PlantData, by contrast, re-stamp their dates in _CustomMap.
        /// </summary>
        public RemoteControl Map(RemoteControlDTO source, RemoteControl destination)
        {
            if (source == null)
                return null;

            destination.ExpiresOn   = source.ExpiresOn;
            destination.RequestedOn = source.RequestedOn;

            return destination;
        }

        public RemoteControlDTO Map(RemoteControl source, RemoteControlDTO destination)
        {
            if (source == null)
                return null;

            destination.ExpiresOn   = source.ExpiresOn;
            destination.RequestedOn = source.RequestedOn;

            return destination;
        }

        /// <summary>
        /// The three setpoints become new NumericVariable instances, or null where the DTO has
        /// none. DhwStorageTemperature and HolidayUntil are assigned here and then overwritten by
        /// _CustomMap, so the values that remain are the ones produced there. PlantMode and DhwMode
        /// are set only in _CustomMap.
        /// </summary>
        public PlantData Map(PlantDataDTO source, PlantData destination)
        {
            if (source == null)
                return null;

            destination.GatewayId = source.GatewayId;
            destination.DhwComfortTemp = Map(source.DhwComfortTemp, new NumericVariable());
            destination.AutomaticThermoregulation = source.AutomaticThermoregulation;
            destination.DhwStorageTemperature = NullableEx.TryConvertInvariant<decimal, double>(source.DhwStorageTemperature);
            destination.DhwTimeProgComfortTemp = Map(source.DhwTimeProgComfortTemp, new NumericVariable());
            destination.DhwTimeProgEconomyTemp = Map(source.DhwTimeProgEconomyTemp, new NumericVariable());
            destination.Weather = EnumMapper.Map<eWeatherDTO>(source.Weather).To<eWeather>();
            destination.HolidayUntil = source.HolidayUntil;

            // Has to run after the plain copies, because it replaces two of the values they wrote.
            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Maps the same fields in the other direction. HolidayUntil is copied with the
        /// DateTimeKind the entity holds, and DhwStorageTemperature goes through
        /// TryConvertInvariant from double to decimal.
        /// </summary>
        public PlantDataDTO Map(PlantData source, PlantDataDTO destination)
        {
            if (source == null)
                return null;

            destination.GatewayId = source.GatewayId;
            destination.HolidayUntil = source.HolidayUntil;
            destination.DhwComfortTemp = Map(source.DhwComfortTemp, new NumericVariableDTO ());
            destination.AutomaticThermoregulation = source.AutomaticThermoregulation;
            destination.DhwStorageTemperature = source.DhwStorageTemperature.TryConvertInvariant <double, decimal>();
            destination.DhwTimeProgComfortTemp = Map(source.DhwTimeProgComfortTemp, new NumericVariableDTO ());
            destination.DhwTimeProgEconomyTemp = Map(source.DhwTimeProgEconomyTemp, new NumericVariableDTO ());
            destination.Weather = EnumMapper.Map<eWeather>(source.Weather).To<eWeatherDTO>();

            return destination;
        }

        /// <summary>
        /// RoomTemp and DesiredRoomTemp are cast from decimal to double. Deroga is mapped into a
        /// new Deroga, so its ExpiresOn is re-stamped by the Deroga _CustomMap. Mode is left to
        /// _CustomMap, which merges the current value into the allowed options.
        /// </summary>
        public ZoneData Map(ZoneDataDTO source, ZoneData destination)
        {
            if (source == null)
                return null;

            destination.RoomTemp = (double)source.RoomTemp;
            destination.DesiredRoomTemp = (double)source.DesiredRoomTemp;
            destination.ComfortTemp = Map(source.ComfortTemp, new NumericVariable());
            destination.EconomyTemp = Map(source.EconomyTemp, new NumericVariable());
            destination.Deroga = Map(source.Deroga, new Deroga());
            destination.FireplaceUntil = source.FireplaceUntil;
            destination.PilotOn = source.PilotOn;
            destination.HeatRequest = source.HeatRequest;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// The casts to decimal throw OverflowException on NaN or infinite temperatures. Mode is
        /// built in _CustomMap, which reads source.Mode without a null check, so the entity must
        /// carry a Mode.
        /// </summary>
        public ZoneDataDTO Map(ZoneData source, ZoneDataDTO destination)
        {
            if (source == null)
                return null;

            destination.RoomTemp        = (decimal)source.RoomTemp;
            destination.DesiredRoomTemp = (decimal)source.DesiredRoomTemp;
            destination.ComfortTemp     = Map(source.ComfortTemp, new NumericVariableDTO());
            destination.EconomyTemp     = Map(source.EconomyTemp, new NumericVariableDTO());
            destination.HeatRequest     = source.HeatRequest;
            destination.Deroga          = Map(source.Deroga, new DerogaDTO ());
            destination.FireplaceUntil  = source.FireplaceUntil;
            destination.PilotOn         = source.PilotOn;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Temperature and Enabled are copied directly. ExpiresOn is copied and then replaced in
        /// _CustomMap by the same value passed through ToKind with DateTimeKind.Unspecified.
        /// </summary>
        public Deroga Map(DerogaDTO source, Deroga destination)
        {
            if (source == null)
                return null;

            destination.Temperature = source.Temperature;
            destination.ExpiresOn = source.ExpiresOn;
            destination.Enabled = source.Enabled;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Mirror of the overload above: the same three fields, and ExpiresOn re-stamped the same
        /// way before it goes onto the DTO.
        /// </summary>
        public DerogaDTO Map(Deroga source, DerogaDTO destination)
        {
            if (source == null)
                return null;

            destination.Temperature = source.Temperature;
            destination.ExpiresOn   = source.ExpiresOn;
            destination.Enabled     = source.Enabled;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Copies every fault field, including IsBlocking as reported. The
        /// BlockingErrorNotification overload further down instead forces IsBlocking to true.
        /// </summary>
        public BusError Map(BusErrorDTO source, BusError destination)
        {
            if (source == null)
                return null;

            destination.GatewayId        = source.GatewayId;
            destination.UtcTimestamp     = source.UtcTimestamp;
            destination.FaultIndex       = source.FaultIndex;
            destination.Multiplicity     = source.Multiplicity;
            destination.FaultCode        = source.FaultCode;
            destination.Priority         = source.Priority;
            destination.ErrorDescription = source.ErrorDescription;
            destination.IsResettable     = source.IsResettable;
            destination.IsBlocking       = source.IsBlocking;

            return destination;
        }

        /// <summary>
        /// Straight copy of the contact fields. There are no nested objects or enums, so there is
        /// no _CustomMap step.
        /// </summary>
        public CatProfile Map (CatProfileDTO source, CatProfile destination)
        {
            if (source == null)
                return null;

            destination.GatewayId        = source.GatewayId;
            destination.Name             = source.Name;
            destination.Address          = source.Address;
            destination.City             = source.City;
            destination.Admin1Name       = source.Admin1Name;
            destination.Admin2Name       = source.Admin2Name;
            destination.CountryCode      = source.CountryCode;
            destination.Phone            = source.Phone;
            destination.ReadOnly         = source.ReadOnly;
            destination.Email            = source.Email;
            destination.NextMaintenance  = source.NextMaintenance;
            destination.Url              = source.Url;

            return destination;
        }

        /// <summary>
        /// Mirror of the overload above, with the same twelve fields.
        /// </summary>
        public CatProfileDTO Map (CatProfile source, CatProfileDTO destination)
        {
            if (source == null)
                return null;

            destination.GatewayId        = source.GatewayId;
            destination.Name             = source.Name;
            destination.Address          = source.Address;
            destination.City             = source.City;
            destination.CountryCode      = source.CountryCode;
            destination.Admin1Name       = source.Admin1Name;
            destination.Admin2Name       = source.Admin2Name;
            destination.Phone            = source.Phone;
            destination.ReadOnly         = source.ReadOnly;
            destination.NextMaintenance  = source.NextMaintenance;
            destination.Email            = source.Email;
            destination.Url              = source.Url;

            return destination;
        }

        /// <summary>
        /// Both probe temperatures are cast from decimal to double, and their probe-presence and
        /// error flags are copied beside them. DhwMode comes from _CustomMap through _Map, so the
        /// current mode is always among the allowed options.
        /// </summary>
        public BsbPlantData Map(BsbPlantDataDTO source, BsbPlantData destination)
        {
            if (source == null)
                return null;

            destination.GatewayId             = source.GatewayId;
            destination.DhwComfortTemp        = Map (source.DhwComfortTemp, new NumericVariable());
            destination.DhwReducedTemp        = Map (source.DhwReducedTemp, new NumericVariable());
            destination.DhwStorageTemp        = (double)source.DhwStorageTemp;
            destination.HasDhwStorageProbe    = source.HasDhwStorageProbe;
            destination.OutsideTemp           = (double)source.OutsideTemp;
            destination.HasOutsideTempProbe   = source.HasOutsideTempProbe;
            destination.DhwEnabled            = source.DhwEnabled;
            destination.IsDhwProgReadOnly     = source.IsDhwProgReadOnly;
            destination.OutsideTempError      = source.OutsideTempError;
            destination.DhwStorageTempError   = source.DhwStorageTempError;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// The casts to decimal throw OverflowException if OutsideTemp or DhwStorageTemp is NaN or
        /// infinite.
        /// </summary>
        public BsbPlantDataDTO Map(BsbPlantData source, BsbPlantDataDTO destination)
        {
            if (source == null)
                return null;

            destination.GatewayId              = source.GatewayId;
            destination.DhwComfortTemp         = Map (source.DhwComfortTemp, new NumericVariableDTO());
            destination.DhwReducedTemp         = Map (source.DhwReducedTemp, new NumericVariableDTO());
            destination.HasOutsideTempProbe    = source.HasOutsideTempProbe;
            destination.OutsideTemp            = (decimal)source.OutsideTemp;
            destination.DhwEnabled             = source.DhwEnabled;
            destination.DhwStorageTemp         = (decimal)source.DhwStorageTemp;
            destination.HasDhwStorageProbe     = source.HasDhwStorageProbe;
            destination.IsDhwProgReadOnly      = source.IsDhwProgReadOnly;
            destination.DhwStorageTempError    = source.DhwStorageTempError;
            destination.OutsideTempError       = source.OutsideTempError;

            return destination;
        }

        /// <summary>
        /// The four heating and cooling setpoints each become a new NumericVariable, or null where
        /// the DTO omits one. The three plain temperatures are cast from decimal to double, and
        /// Mode is filled by _CustomMap through _Map.
        /// </summary>
        public BsbZoneData Map (BsbZoneDataDTO source, BsbZoneData destination)
        {
            if (source == null)
                return null;

            destination.IsHeatingActive = source.IsHeatingActive;
            destination.IsCoolingActive = source.IsCoolingActive;
            destination.HasRoomSensor = source.HasRoomSensor;
            destination.ChComfortTemp = Map (source.ChComfortTemp, new NumericVariable());
            destination.ChReducedTemp = Map (source.ChReducedTemp, new NumericVariable());
            destination.CoolComfortTemp = Map (source.CoolComfortTemp, new NumericVariable());
            destination.CoolReducedTemp = Map (source.CoolReducedTemp, new NumericVariable());
            destination.RoomTemp = (double) source.RoomTemp;
            destination.HeatOrCoolRequest = source.HeatOrCoolRequest;
            destination.ChProtectionTemp = (double) source.ChProtectionTemp;
            destination.CoolProtectionTemp = (double) source.CoolProtectionTemp;
            destination.UseReducedOperationModeOnHoliday = source.UseReducedOperationModeOnHoliday;
            destination.DesiredRoomTemp = (double) source.DesiredRoomTemp;
            destination.RoomTempError = source.RoomTempError;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Reverse of the overload above. The decimal casts on RoomTemp, ChProtectionTemp,
        /// CoolProtectionTemp and DesiredRoomTemp throw OverflowException on NaN or infinite
        /// values.
        /// </summary>
        public BsbZoneDataDTO Map (BsbZoneData source, BsbZoneDataDTO destination)
        {
            if (source == null)
                return null;

            destination.IsHeatingActive = source.IsHeatingActive;
            destination.IsCoolingActive = source.IsCoolingActive;
            destination.HasRoomSensor = source.HasRoomSensor;
            destination.ChComfortTemp = Map (source.ChComfortTemp, new NumericVariableDTO());
            destination.ChReducedTemp = Map (source.ChReducedTemp, new NumericVariableDTO());
            destination.CoolComfortTemp = Map (source.CoolComfortTemp, new NumericVariableDTO());
            destination.CoolReducedTemp = Map (source.CoolReducedTemp, new NumericVariableDTO());
            destination.RoomTemp = (decimal) source.RoomTemp;
            destination.HeatOrCoolRequest = source.HeatOrCoolRequest;
            destination.ChProtectionTemp = (decimal) source.ChProtectionTemp;
            destination.CoolProtectionTemp = (decimal) source.CoolProtectionTemp;
            destination.UseReducedOperationModeOnHoliday = source.UseReducedOperationModeOnHoliday;
            destination.DesiredRoomTemp = (decimal) source.DesiredRoomTemp;
            destination.RoomTempError = source.RoomTempError;

            return destination;
        }

        /// <summary>
        /// Index and IsOutOfService are copied; _CustomMap then joins the DTO's From and To dates
        /// into a single Period range.
        /// </summary>
        public BsbHoliday Map (BsbHolidayDTO source, BsbHoliday destination)
        {
            if (source == null)
                return null;

            destination.Index = source.Index;
            destination.IsOutOfService = source.IsOutOfService;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// _CustomMap splits Period back into From and To, but only when Period is set.
        /// </summary>
        public BsbHolidayDTO Map (BsbHoliday source, BsbHolidayDTO destination)
        {
            if (source == null)
                return null;

            destination.Index = source.Index;
            destination.IsOutOfService = source.IsOutOfService;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Text, limits, unit, step and options are copied as they are. The identifier is
        /// translated in _CustomMap between the DTO's Id and the entity's MenuItem enum.
        /// </summary>
        public MenuItemInfo Map(MenuItemInfoDTO source, MenuItemInfo destination)
        {
            if (source == null)
                return null;

            destination.NodeId = source.NodeId;
            destination.Text = source.Text;
            destination.ReadOnly = source.ReadOnly;
            destination.ContinuousRead = source.ContinuousRead;
            destination.IsEnum = source.IsEnum;
            destination.Value = source.Value;
            destination.MinValue = source.MinValue;
            destination.MaxValue = source.MaxValue;
            destination.UnitLabel = source.UnitLabel;
            destination.Decimals = source.Decimals;
            destination.Options = source.Options;
            destination.Step = source.Step;

            _CustomMap(source, destination);

            return destination;
        }

        public MenuItemInfoDTO Map(MenuItemInfo source, MenuItemInfoDTO destination)
        {
            if (source == null)
                return null;

            destination.NodeId = source.NodeId;
            destination.Text = source.Text;
            destination.ReadOnly = source.ReadOnly;
            destination.ContinuousRead = source.ContinuousRead;
            destination.IsEnum = source.IsEnum;
            destination.Value = source.Value;
            destination.MinValue = source.MinValue;
            destination.MaxValue = source.MaxValue;
            destination.UnitLabel = source.UnitLabel;
            destination.Decimals = source.Decimals;
            destination.Options = source.Options;
            destination.Step = source.Step;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Kind goes through EnumMapper here. The item identifier is a string on the DTO and an
        /// enum on the entity, and _CustomMap parses it.
        /// </summary>
        public DataItem Map(DataItemDTO source, DataItem destination)
        {
            if (source == null)
                return null;

            destination.Zone = source.Zone;
            destination.Kind = EnumMapper.Map<eDataItemKindDTO>(source.Kind).To<eDataItemKind>();
            destination.IsReadOnly = source.IsReadOnly;
            destination.IsError = source.IsError;
            destination.IsInvalid = source.IsInvalid;
            destination.Value = source.Value;
            destination.Min = source.Min;
            destination.Max = source.Max;
            destination.Decimals = source.Decimals;
            destination.Options = source.Options;
            destination.OptionTexts = source.OptionTexts;
            destination.Step = source.Step;
            destination.ExpiresOn = source.ExpiresOn;
            destination.UnitLabel = source.UnitLabel;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Same fields as the inbound overload; _CustomMap writes the ItemId enum back as the Id
        /// string.
        /// </summary>
        public DataItemDTO Map(DataItem source, DataItemDTO destination)
        {
            if (source == null)
                return null;

            destination.Zone        = source.Zone;
            destination.Kind        = EnumMapper.Map<eDataItemKind>(source.Kind).To<eDataItemKindDTO>();
            destination.Min         = source.Min;
            destination.Max         = source.Max;
            destination.Step        = source.Step;
            destination.Value       = source.Value;
            destination.Decimals    = source.Decimals;
            destination.Options     = source.Options;
            destination.OptionTexts = source.OptionTexts;
            destination.IsReadOnly  = source.IsReadOnly;
            destination.IsError     = source.IsError;
            destination.IsInvalid   = source.IsInvalid;
            destination.ExpiresOn   = source.ExpiresOn;
            destination.UnitLabel   = source.UnitLabel;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Copies the Ne and Sw corner coordinates and the marker position unchanged, with no
        /// conversions.
        /// </summary>
        public GmapsCountryBounds Map(GmapsCountryBoundsDTO source, GmapsCountryBounds destination)
        {
            if (source == null) {
                return null;
            }

            destination.CountryCode = source.CountryCode;
            destination.NeLatitude = source.NeLatitude;
            destination.NeLongitude = source.NeLongitude;
            destination.SwLatitude = source.SwLatitude;
            destination.SwLongitude = source.SwLongitude;
            destination.MarkerLatitude = source.MarkerLatitude;
            destination.MarkerLongitude = source.MarkerLongitude;

            return destination;
        }

        /// <summary>
        /// Mirror of the overload above, with the same seven fields.
        /// </summary>
        public GmapsCountryBoundsDTO Map(GmapsCountryBounds source, GmapsCountryBoundsDTO destination)
        {
            if (source == null) {
                return null;
            }

            destination.CountryCode = source.CountryCode;
            destination.NeLatitude = source.NeLatitude;
            destination.NeLongitude = source.NeLongitude;
            destination.SwLatitude = source.SwLatitude;
            destination.SwLongitude = source.SwLongitude;
            destination.MarkerLatitude = source.MarkerLatitude;
            destination.MarkerLongitude = source.MarkerLongitude;

            return destination;
        }

        /// <summary>
        /// Capability flags are copied one by one, and WeatherProvider is the only field converted
        /// through EnumMapper. A flag added to PlantFeatures needs a line here and one in the
        /// reverse overload, or a freshly created destination keeps that flag's default.
        /// </summary>
        public PlantFeatures Map(RemotePlantFeaturesDTO source, PlantFeatures destination)
        {
            if (source == null)
                return null;

            destination.HasSolar = source.HasSolar;
            destination.HasConventionalBoiler = source.HasConventionalBoiler;
            destination.HasCommercialBoiler = source.HasCommercialBoiler;
            destination.IsHpSystem = source.IsHpSystem;
            destination.IsHybridSystem = source.IsHybridSystem;
            destination.IsCascadeSystem = source.IsCascadeSystem;
            destination.HasVirtualZones = source.HasVirtualZones;
            destination.HasVmc = source.HasVmc;
            destination.HasExtendedTimeProg = source.HasExtendedTimeProg;
            destination.HasBoiler = source.HasBoiler;
            destination.IsPilotSupported = source.IsPilotSupported;
            destination.IsVmcR2 = source.IsVmcR2;
            destination.IsEvo2 = source.IsEvo2;
            destination.HasAutomaticThermoregulation = source.HasAutomaticThermoregulation;
            destination.HasMetering = source.HasMetering;
            destination.WeatherProvider = EnumMapper.Map<eWeatherProviderDTO>(source.WeatherProvider).To<eWeatherProvider>();
            destination.HasFireplace = source.HasFireplace;
            destination.IsDhwHidden = source.IsDhwHidden;
            destination.IsDhwBoilerPresent = source.IsDhwBoilerPresent;
            destination.IsDhwModeChangeable = source.IsDhwModeChangeable;
            destination.IsDhwProgSupported = source.IsDhwProgSupported;
            destination.IsHvInputOff = source.IsHvInputOff;
            destination.HasSlp = source.HasSlp;
            destination.BmsActive = source.BmsActive;
            destination.HasEm20 = source.HasEm20;
            destination.HasTwoCoolingTemp = source.HasTwoCoolingTemp;
            destination.IsHpCascadeSystem = source.IsHpCascadeSystem;
            destination.HpCascadeConfig = source.HpCascadeConfig;
            destination.BufferTimeProgAvailable = source.BufferTimeProgAvailable;
            destination.HasDistinctHeatCoolSetpoints = source.HasDistinctHeatCoolSetpoints;
            destination.HasZoneNames = source.HasZoneNames;
            destination.PreHeatingSupported = source.PreHeatingSupported;
            destination.ZigbeeActive = source.ZigbeeActive;

            return destination;
        }

        /// <summary>
        /// Reverse of the overload above. The assignments are in a different order, but the set of
        /// fields is the same.
        /// </summary>
        public RemotePlantFeaturesDTO Map(PlantFeatures source, RemotePlantFeaturesDTO destination)
        {
            if (source == null)
                return null;

            destination.HasSolar = source.HasSolar;
            destination.HasConventionalBoiler = source.HasConventionalBoiler;
            destination.HasCommercialBoiler = source.HasCommercialBoiler;
            destination.IsHpSystem = source.IsHpSystem;
            destination.IsHybridSystem = source.IsHybridSystem;
            destination.IsCascadeSystem = source.IsCascadeSystem;
            destination.IsDhwProgSupported = source.IsDhwProgSupported;
            destination.HasVirtualZones = source.HasVirtualZones;
            destination.HasVmc = source.HasVmc;
            destination.HasExtendedTimeProg = source.HasExtendedTimeProg;
            destination.HasBoiler = source.HasBoiler;
            destination.IsPilotSupported = source.IsPilotSupported;
            destination.IsVmcR2 = source.IsVmcR2;
            destination.IsEvo2 = source.IsEvo2;
            destination.IsDhwHidden = source.IsDhwHidden;
            destination.IsDhwBoilerPresent = source.IsDhwBoilerPresent;
            destination.IsDhwModeChangeable = source.IsDhwModeChangeable;
            destination.IsHvInputOff = source.IsHvInputOff;
            destination.HasAutomaticThermoregulation = source.HasAutomaticThermoregulation;
            destination.HasMetering = source.HasMetering;
            destination.WeatherProvider = EnumMapper.Map<eWeatherProvider>(source.WeatherProvider).To<eWeatherProviderDTO>();
            destination.HasFireplace = source.HasFireplace;
            destination.HasSlp = source.HasSlp;
            destination.HasEm20 = source.HasEm20;
            destination.HasTwoCoolingTemp = source.HasTwoCoolingTemp;
            destination.BmsActive = source.BmsActive;
            destination.IsHpCascadeSystem = source.IsHpCascadeSystem;
            destination.HpCascadeConfig = source.HpCascadeConfig;
            destination.BufferTimeProgAvailable = source.BufferTimeProgAvailable;
            destination.HasDistinctHeatCoolSetpoints = source.HasDistinctHeatCoolSetpoints;
            destination.HasZoneNames = source.HasZoneNames;
            destination.PreHeatingSupported = source.PreHeatingSupported;
            destination.ZigbeeActive = source.ZigbeeActive;

            return destination;
        }

        /// <summary>
        /// Works in one direction only and builds the DTO for a write request. It carries PrevValue
        /// next to the new Value, plus the same fields as the DataItem mapping. The Id string comes
        /// from the ItemId enum in _CustomMap.
        /// </summary>
        public SetDataItemDTO Map(SetDataItem source, SetDataItemDTO destination)
        {
            if (source == null)
                return null;

            destination.PrevValue  = source.PrevValue;
            destination.Zone       = source.Zone;
            destination.Kind       = EnumMapper.Map<eDataItemKind>(source.Kind).To<eDataItemKindDTO>();
            destination.Min        = source.Min;
            destination.Max        = source.Max;
            destination.Step       = source.Step;
            destination.Value      = source.Value;
            destination.Decimals   = source.Decimals;
            destination.Options    = source.Options;
            destination.OptionTexts = source.OptionTexts;
            destination.IsReadOnly = source.IsReadOnly;
            destination.IsError    = source.IsError;
            destination.IsInvalid  = source.IsInvalid;
            destination.ExpiresOn  = source.ExpiresOn;
            destination.UnitLabel  = source.UnitLabel;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// The three mode enums cross through EnumMapper into their DTO counterparts; IsUndefined
        /// is a plain copy.
        /// </summary>
        public VirtualZoneInfoDTO Map(VirtualZoneInfo source, VirtualZoneInfoDTO destination)
        {
            if (source == null)
                return null;

            destination.HeatRequestMode    = EnumMapper.Map<eVirtHeatRequestMode>(source.HeatRequestMode).To<eVirtHeatRequestModeDTO>();
            destination.ThermoregModeHeat = EnumMapper.Map<eVirtThermoregModeHeat>(source.ThermoregModeHeat).To<eVirtThermoregModeHeatDTO>();
            destination.ThermoregModeCool = EnumMapper.Map<eVirtThermoregModeCool>(source.ThermoregModeCool).To<eVirtThermoregModeCoolDTO>();
            destination.IsUndefined        = source.IsUndefined;

            return destination;
        }

        /// <summary>
        /// Reverse of the overload above. A null VirtualInfo on a ZoneDTO makes this return null,
        /// which is what the Zone mapping relies on.
        /// </summary>
        public VirtualZoneInfo Map(VirtualZoneInfoDTO source, VirtualZoneInfo destination)
        {
            if (source == null)
                return null;

            destination.IsUndefined         = source.IsUndefined;
            destination.HeatRequestMode     = EnumMapper.Map<eVirtHeatRequestModeDTO>(source.HeatRequestMode).To<eVirtHeatRequestMode>();
            destination.ThermoregModeHeat   = EnumMapper.Map<eVirtThermoregModeHeatDTO>(source.ThermoregModeHeat).To<eVirtThermoregModeHeat>();
            destination.ThermoregModeCool   = EnumMapper.Map<eVirtThermoregModeCoolDTO>(source.ThermoregModeCool).To<eVirtThermoregModeCool>();

            return destination;
        }

        /// <summary>
        /// VirtualInfo is always mapped here. _CustomMap then writes Number and sets VirtualInfo
        /// back to null for a non-virtual zone, so it has to run after this assignment.
        /// </summary>
        public ZoneDTO Map(Zone source, ZoneDTO destination)
        {
            if (source == null)
                return null;

            destination.Name = source.Name;
            destination.HasRoomSensor = source.HasRoomSensor;
            destination.GeofenceDerogaEnabled = source.GeofenceDerogaEnabled;
            destination.VirtualInfo = Map(source.VirtualInfo, new VirtualZoneInfoDTO ());
            destination.IsHidden = source.IsHidden;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// The entity's IsVirtual is not a field on the wire; _CustomMap derives it from whether
        /// VirtualInfo is present. Example: a non-virtual zone goes out with VirtualInfo null and
        /// comes back with IsVirtual false and VirtualInfo null.
        /// </summary>
        public Zone Map(ZoneDTO source, Zone destination)
        {
            if (source == null)
                return null;

            destination.Name = source.Name;
            destination.HasRoomSensor = source.HasRoomSensor;
            destination.GeofenceDerogaEnabled = source.GeofenceDerogaEnabled;
            destination.VirtualInfo = Map(source.VirtualInfo, new VirtualZoneInfo());
            destination.IsHidden = source.IsHidden;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Builds a BusError from a notification, with the same fault fields as the BusErrorDTO
        /// overload except IsBlocking. _CustomMap sets IsBlocking to true for every error that
        /// arrives this way.
        /// </summary>
        public BusError Map(BlockingErrorNotification source, BusError destination)
        {
            if (source == null)
                return null;

            destination.GatewayId        = source.GatewayId;
            destination.UtcTimestamp     = source.UtcTimestamp;
            destination.FaultIndex       = source.FaultIndex;
            destination.Multiplicity     = source.Multiplicity;
            destination.FaultCode        = source.FaultCode;
            destination.Priority         = source.Priority;
            destination.ErrorDescription = source.ErrorDescription;
            destination.IsResettable     = source.IsResettable;

            _CustomMap(source, destination);

            return destination;
        }

        /// <summary>
        /// Reads source.PlantMode, source.DhwMode and their AllowedOptions without null checks, so
        /// all must be present. Unlike _Map, the int values are cast straight to the enums and the
        /// current value is not added to the allowed list, so Value can fall outside
        /// AllowedOptions.
        /// </summary>
        private void _CustomMap(PlantDataDTO source, PlantData destination)
        {
            destination.PlantMode = new OptionVariable<ePlantMode>((ePlantMode)source.PlantMode.Value, source.PlantMode.AllowedOptions.Select(x => (ePlantMode)x));
            destination.DhwMode = new OptionVariable<eDhwMode>((eDhwMode)source.DhwMode.Value, source.DhwMode.AllowedOptions.Select(x => (eDhwMode)x));
            // Replaces the TryConvertInvariant result written in Map with a plain
            // decimal-to-double conversion, where null stays null.
            destination.DhwStorageTemperature = _DecimalToDouble(source.DhwStorageTemperature);
            // Replaces the copied HolidayUntil with the value passed through ToKind with
            // DateTimeKind.Unspecified; null stays null.
            destination.HolidayUntil = _MapNullableDateTime(source.HolidayUntil);
        }

        private void _CustomMap(ZoneDataDTO source, ZoneData destination)
        {
            // _Map parses the int value and the options into eZoneMode and adds the current value
            // to the options when it is missing.
            destination.Mode = _Map(source.Mode, new OptionVariable<eZoneMode>());
        }

        private void _CustomMap(ZoneData source, ZoneDataDTO destination)
        {
            // The current value and every allowed option are cast to int and collected into a new
            // array, the inverse of the int-to-enum parse on the way in.
            destination.Mode = new OptionVariableDTO()
            {
                AllowedOptions = source.Mode.AllowedOptions.Select(x => (int)x).ToArray(),
                Value = (int)source.Mode.Value
            };
        }

        private void _CustomMap(DerogaDTO source, Deroga destination)
        {
            // The DTO's ExpiresOn is passed through ToKind with DateTimeKind.Unspecified,
            // replacing the plain copy made in Map.
            destination.ExpiresOn = source.ExpiresOn.ToKind(DateTimeKind.Unspecified);
        }

        private void _CustomMap(Deroga source, DerogaDTO destination)
        {
            // The same ToKind step in the outbound direction, so neither side passes its own
            // DateTimeKind across.
            destination.ExpiresOn = source.ExpiresOn.ToKind(DateTimeKind.Unspecified);
        }

        private void _CustomMap(BsbPlantDataDTO source, BsbPlantData destination)
        {
            // Goes through _Map, so DhwMode's value is always included in its allowed options.
            destination.DhwMode = _Map(source.DhwMode, new OptionVariable<eBsbDhwMode>());
        }

        private void _CustomMap(BsbZoneDataDTO source, BsbZoneData destination)
        {
            // The same _Map step as ZoneData, but targeting the Bsb zone mode enum.
            destination.Mode = _Map(source.Mode, new OptionVariable<eBsbZoneMode>());
        }

        private void _CustomMap(BsbHolidayDTO source, BsbHoliday destination)
        {
            // From becomes the lower bound and To the upper bound of a new Period; the reverse
            // overload reads them back in that pairing.
            destination.Period = new Range<DateTime>(source.From, source.To);
        }

        private void _CustomMap(BsbHoliday source, BsbHolidayDTO destination)
        {
            // A null Period leaves the destination's From and To as they were rather than clearing
            // them, so a fresh DTO keeps its defaults.
            if (source.Period != null)
            {
                destination.From = source.Period.LowerBound;
                destination.To = source.Period.UpperBound;
            }
        }

        private void _CustomMap(MenuItemInfoDTO source, MenuItemInfo destination)
        {
            // The menu identifier crosses from eMenuItemDTO to eMenuItem through EnumMapper; the
            // overload below does the reverse.
            destination.MenuItem = EnumMapper
                .Map<eMenuItemDTO>(source.Id)
                .To<eMenuItem>();
        }

        private void _CustomMap(MenuItemInfo source, MenuItemInfoDTO destination)
        {
            // The reverse translation writes the entity's MenuItem back into the DTO's Id.
            destination.Id = EnumMapper
                .Map<eMenuItem>(source.MenuItem)
                .To<eMenuItemDTO>();
        }

        private void _CustomMap(DataItemDTO source, DataItem destination)
        {
            // The DTO's string Id is parsed into eDataItemId by EnumHelper. The two reverse
            // overloads write ItemId.ToString(), so the string they produce is the enum member's
            // name.
            destination.ItemId = EnumHelper<eDataItemId>.Parse(source.Id);
        }

        private void _CustomMap(DataItem source, DataItemDTO destination)
        {
            // Enum ToString yields the member name; a value with no named member would produce its
            // number instead.
            destination.Id = source.ItemId.ToString();
        }

        private void _CustomMap(SetDataItem source, SetDataItemDTO destination)
        {
            // Same naming rule as for DataItem, so a write request uses the same Id string that a
            // read returned.
            destination.Id = source.ItemId.ToString();
        }

        private void _CustomMap(Zone source, ZoneDTO destination)
        {
            // Number carries the zone number on the wire. The VirtualInfo that Map already filled
            // is cleared for a non-virtual zone, so the inbound overload's null test reads the
            // zone as non-virtual.
            destination.Number = source.ZoneNumber;
            if (!source.IsVirtual)
                destination.VirtualInfo = null;
        }

        private void _CustomMap(ZoneDTO source, Zone destination)
        {
            // IsVirtual depends only on whether the DTO's VirtualInfo is present, not on its
            // content, so a VirtualInfo with every field at its default still marks the zone
            // virtual.
            destination.ZoneNumber = source.Number;
            destination.IsVirtual = source.VirtualInfo != null;
        }

        private void _CustomMap(BlockingErrorNotification source, BusError destination)
        {
            // Set unconditionally, whatever the notification's other fields say.
            destination.IsBlocking = true;
        }

        private static double? _DecimalToDouble(decimal? src)
        {
            if (src == null)
                return null;

            return Convert.ToDouble(src.GetValueOrDefault());
        }

        /// <summary>
        /// Null stays null; any other value is passed through ToKind with DateTimeKind.Unspecified.
        /// </summary>
        private static DateTime? _MapNullableDateTime(DateTime? dateTime)
        {
            if (dateTime == null)
                return null;

            return dateTime.Value.ToKind(DateTimeKind.Unspecified);
        }

        /// <summary>
        /// At every call site here T is an entity mode enum: eZoneMode, eBsbDhwMode or
        /// eBsbZoneMode. Example: AllowedOptions [0, 1] with Value 3 gives options parsed from [0,
        /// 1, 3]. Value 1 leaves them as [0, 1]. Null AllowedOptions with Value 2 gives the single
        /// option 2.
        /// </summary>
        private static OptionVariable<T> _Map<T>(OptionVariableDTO src, OptionVariable<T> destination) where T : struct, IComparable, IFormattable
        {
            // A missing list is treated as empty, so the current value can still be appended.
            IList<int> optionsList = src.AllowedOptions ?? new List<int>();

            // The current value is appended only if absent, so it is never duplicated and the
            // entity always finds its Value among AllowedOptions.
            if (!optionsList.Contains(src.Value))
                optionsList.Add(src.Value);

            // The same parser converts the value and every option, so both follow the same
            // int-to-T rules.
            Func<int, T> convert = EnumHelper<T>.Parse;
            destination.Value = convert(src.Value);
            destination.AllowedOptions = optionsList.Select(x => convert(x)).ToList();
            return destination;
        }

        /// <summary>
        /// The daily plans are rebuilt into a new list, each through the PackedDailyPlan overload.
        /// source.DailyPlans is enumerated directly and has to be non-null.
        /// </summary>
        public PackedWeeklyPlan Map(PackedWeeklyPlanDTO source, PackedWeeklyPlan destination)
        {
            // Instead of returning null like the mappers above, the time-program mappers run Check
            // precondition calls on both arguments.
            Check.That<PreCondition>().WithId("710201000715").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000716").IsNotNull(destination);

            destination.DailyPlans = new List<PackedDailyPlan>();
            foreach (var dpDto in source.DailyPlans)
                destination.DailyPlans.Add(Map(dpDto, new PackedDailyPlan()));

            destination.DefaultTemperatureId = source.DefaultTemperatureId;
            destination.AllowedTemperatureIds = source.AllowedTemperatureIds;
            destination.BaseTemp = source.BaseTemp;
            destination.Tick = source.Tick;
            destination.MaxDailySwitches = source.MaxDailySwitches;
            destination.IsExtended = source.IsExtended;

            // PilotExtras is rebuilt as a new object only when present. When it is absent, the
            // destination's existing PilotExtras is left as it was.
            var src_pe = source.PilotExtras;

            if (src_pe != null)
            {
                destination.PilotExtras = new PilotExtras
                {
                    Hidden = src_pe.Hidden,
                    ProgType = EnumMapper.Map<PilotExtrasDTO.eProgType>(src_pe.ProgType).To<PilotExtras.eProgType>(false),
                    ComfortTemp = src_pe.ComfortTemp,
                    PilotQuality = src_pe.PilotQuality,
                    PilotPeriodicity = src_pe.PilotPeriodicity,
                    ReducedTemp = src_pe.ReducedTemp
                };
            }

            return destination;
        }

        /// <summary>
        /// Each slice's FromMinute, a minute count, becomes a TimeSpan start time: for example 390
        /// becomes 06:30. source.Slices has to be non-null because it is enumerated directly.
        /// </summary>
        public PackedDailyPlan Map(PackedDailyPlanDTO source, PackedDailyPlan destination)
        {
            Check.That<PreCondition>().WithId("710201000727").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000728").IsNotNull(destination);

            destination.Days = source.Days;
            destination.Slices = new List<PackedDaySlice>();
            foreach (var daySlice in source.Slices)
                destination.Slices.Add(new PackedDaySlice(TimeSpan.FromMinutes(daySlice.FromMinute), daySlice.TemperatureId));
            return destination;
        }

        /// <summary>
        /// Values is assigned to YValues as is, while Kind and Period go through EnumMapper into
        /// the entity enums.
        /// </summary>
        public Sequence Map(SequenceDTO source, Sequence destination)
        {
            Check.That<PreCondition>().WithId("710201000729").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000730").IsNotNull(destination);

            destination.YValues = source.Values;
            destination.Kind = EnumMapper.Map<eSequenceKindDTO>(source.Kind).To<eSequenceKind>();
            destination.Period = EnumMapper.Map<eSequencePeriodDTO>(source.Period).To<eSequencePeriod>();
            return destination;
        }

        /// <summary>
        /// DailyPlans is converted with Select and materialised by ToArray, so the DTO gets its own
        /// array of newly mapped PackedDailyPlanDTO objects. source.DailyPlans has to be non-null.
        /// </summary>
        public PackedWeeklyPlanDTO Map(PackedWeeklyPlan source, PackedWeeklyPlanDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000957").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201000958").IsNotNull(destination);

            destination.DefaultTemperatureId = source.DefaultTemperatureId;
            destination.AllowedTemperatureIds = source.AllowedTemperatureIds;
            destination.BaseTemp = source.BaseTemp;
            destination.Tick = source.Tick;
            destination.DailyPlans = source.DailyPlans.Select(d => Map(d, new PackedDailyPlanDTO())).ToArray();
            destination.MaxDailySwitches = source.MaxDailySwitches;
            destination.IsExtended = source.IsExtended;

            // Same rule as the inbound direction: PilotExtrasDTO is created only when the entity
            // has PilotExtras; otherwise the destination keeps its current value.
            var src_pe = source.PilotExtras;

            if (src_pe != null)
            {
                destination.PilotExtras = new PilotExtrasDTO
                {
                    Hidden = src_pe.Hidden,
                    ProgType = EnumMapper.Map<PilotExtras.eProgType>(src_pe.ProgType).To<PilotExtrasDTO.eProgType>(false),
                    ComfortTemp = src_pe.ComfortTemp,
                    PilotQuality = src_pe.PilotQuality,
                    PilotPeriodicity = src_pe.PilotPeriodicity,
                    ReducedTemp = src_pe.ReducedTemp
                };
            }

            return destination;
        }

        public PackedDailyPlanDTO Map(PackedDailyPlan source, PackedDailyPlanDTO destination)
        {
            Check.That<PreCondition>().WithId("710201000959").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201001000").IsNotNull(destination);

            destination.Days = source.Days;
            // Each slice is mapped through the PackedDaySlice overload into a new array.
            destination.Slices = source.Slices.Select(s => Map(s, new PackedDaySliceDTO())).ToArray();
            return destination;
        }

        public PackedDaySliceDTO Map(PackedDaySlice source, PackedDaySliceDTO destination)
        {
            Check.That<PreCondition>().WithId("710201001001").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201001002").IsNotNull(destination);

            // TotalMinutes is cast to int, which drops any seconds: 06:30:45 gives 390.75 and then
            // 390, so a round trip through PackedDailyPlan keeps only whole minutes.
            destination.FromMinute = (int)source.FromTime.TotalMinutes;
            destination.TemperatureId = source.TemperatureId;
            return destination;
        }
    }
}
