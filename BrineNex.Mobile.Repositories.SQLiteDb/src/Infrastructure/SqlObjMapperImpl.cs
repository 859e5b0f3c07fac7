/*
 * Converts between the app's domain entities and the flat SQLite record types, in both directions,
 * with one public Map overload per direction and entity pair. Each Map copies properties into a
 * destination supplied by the caller and returns it. A null source makes Map return null. Nested
 * objects such as country bounds, location, virtual-zone info and numeric variables are flattened
 * into prefixed columns on save and rebuilt on load. Many Map overloads end by calling a private
 * _CustomMap overload, chosen by argument types, which handles what plain copying cannot:
 * encrypting login credentials, JSON for weekly plans and option lists, ';'-separated decimals,
 * and a list of plant ids. Because _CustomMap runs last, it overwrites or nulls what the plain
 * copy has just written, so that order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Cryptography;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using UtilsLite;
using StringComparer = System.StringComparer;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Serialization;

namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
    /// <summary>
    /// Holds no per-call state of its own; each Map writes only into the destination it is handed.
    /// CryptoProvider must resolve whenever a Login is mapped. JsonConverter must resolve when
    /// BsbPlantData or BsbZoneData is mapped, and when MenuItemInfo or DataItem has options to
    /// convert, because their _CustomMap steps call through these fields.
    /// </summary>
    public class SqlObjMapperImpl : InjectableBase
    {
        /// <summary>
        /// Used only by the Login custom steps: EncryptText on save, and Decrypt on load, for
        /// UserName, Password and AuthToken.
        /// </summary>
        public readonly Injectable<ICryptoProvider> CryptoProvider = new Injectable<ICryptoProvider>();
        /// <summary>
        /// Turns option lists and dictionaries into JSON strings for storage and parses them back
        /// with the matching generic type. Used by the BsbPlantData, BsbZoneData, MenuItemInfo and
        /// DataItem custom steps.
        /// </summary>
        public readonly Injectable<IJsonConverter> JsonConverter = new Injectable<IJsonConverter>();

        /// <summary>
        /// One converter instance shared by the TimeProg and Scenario mappings. Both store
        /// WeeklyPlan as the JSON string it produces and rebuild it with its FromJsonString.
        /// </summary>
        private readonly WeeklyPlanJsonConverter m_wpConverter = new WeeklyPlanJsonConverter();

        // - - - - - - - - - Mapping

        #region Login

        public LoginRecord Map(Login source, LoginRecord destination)
        {
            // Save direction for the login. A null source returns null and leaves destination
            // untouched. A non-null source needs a non-null destination, which is filled in place
            // and returned rather than copied.
            if (source == null) return null;

            destination.UserName = source.UserName;
            destination.Password = source.Password;
            destination.FirstName = source.FirstName;
            destination.LastName = source.LastName;
            destination.Role = source.Role;
            destination.CountryCode = source.CountryCode;
            destination.AcceptTermsAndCondsOfGdpr = source.AcceptTermsAndCondsOfGdpr;
            destination.AcceptCountrySpecificTermsAndConds = source.AcceptCountrySpecificTermsAndConds;
            destination.AuthToken = source.AuthToken;
            destination.RegisteredForPushNotificationsOn = source.RegisteredForPushNotificationsOn;
            destination.AuthTokenObtainedOn = source.AuthTokenObtainedOn;
            destination.PushNotificationsToken = source.PushNotificationsToken;
            // Bounds columns are written only when the login has bounds. Otherwise the destination
            // record keeps whatever it already held in those columns, so a record reused from an
            // earlier save keeps its old bounds.
            if (source.CountryBounds != null)
            {
                destination.CountryBounds_CountryCode = source.CountryBounds.CountryCode;
                destination.CountryBounds_NeLatitude = source.CountryBounds.NeLatitude;
                destination.CountryBounds_NeLongitude = source.CountryBounds.NeLongitude;
                destination.CountryBounds_SwLatitude = source.CountryBounds.SwLatitude;
                destination.CountryBounds_SwLongitude = source.CountryBounds.SwLongitude;
                destination.CountryBounds_MarkerLatitude = source.CountryBounds.MarkerLatitude;
                destination.CountryBounds_MarkerLongitude = source.CountryBounds.MarkerLongitude;
            }
            destination.LastUpdate = source.LastUpdate;
            // Must stay after the plain copies above. It replaces UserName, Password and AuthToken
            // with their encrypted text; without this call those three would be stored as given.
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for the login. UserName, Password and AuthToken copied here still hold
        /// the stored encrypted text until _CustomMap at the end replaces them.
        /// </summary>
        public Login Map(LoginRecord source, Login destination)
        {
            if (source == null) return null;

            destination.UserName = source.UserName;
            destination.Password = source.Password;
            destination.FirstName = source.FirstName;
            destination.LastName = source.LastName;
            destination.Role = source.Role;
            destination.CountryCode = source.CountryCode;

            // For a non-null record, CountryBounds is never null after this method. The
            // destination's existing object is reused, or a new one is created, and it is filled
            // from the columns. This happens even when the saved login had no bounds, in which
            // case it carries whatever those columns held.
            var bounds = destination.CountryBounds ?? new GmapsCountryBounds();
            destination.CountryBounds = bounds;
            bounds.CountryCode = source.CountryBounds_CountryCode;
            bounds.NeLatitude = source.CountryBounds_NeLatitude;
            bounds.NeLongitude = source.CountryBounds_NeLongitude;
            bounds.SwLatitude = source.CountryBounds_SwLatitude;
            bounds.SwLongitude = source.CountryBounds_SwLongitude;
            bounds.MarkerLatitude = source.CountryBounds_MarkerLatitude;
            bounds.MarkerLongitude = source.CountryBounds_MarkerLongitude;

            destination.AcceptTermsAndCondsOfGdpr = source.AcceptTermsAndCondsOfGdpr;
            destination.AcceptCountrySpecificTermsAndConds = source.AcceptCountrySpecificTermsAndConds;
            destination.AuthToken = source.AuthToken;
            destination.LastUpdate = source.LastUpdate;
            destination.RegisteredForPushNotificationsOn = source.RegisteredForPushNotificationsOn;
            destination.AuthTokenObtainedOn = source.AuthTokenObtainedOn;
            destination.PushNotificationsToken = source.PushNotificationsToken;
            // Runs last so the decrypted values win over the encrypted text copied above. A
            // credential that fails to decode or decrypt ends up null, not left encrypted.
            _CustomMap(source, destination);
            return destination;
        }

        #endregion Login

        #region Plant

        /// <summary>
        /// Save direction for a plant. _CustomMap records whether Location existed. The load side
        /// needs that flag to tell a missing location from one whose columns simply hold defaults.
        /// </summary>
        public PlantRecord Map(Plant source, PlantRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.GatewaySerial = source.GatewaySerial;
            destination.GatewayFwVersion = source.GatewayFwVersion;
            destination.Name = source.Name;
            // Location columns are filled only when there is a location. Otherwise the record
            // keeps any values it already had, and LocationSpecified is set false in _CustomMap.
            if (source.Location != null)
            {
                var location = source.Location;
                destination.Location_CountryCode = location.CountryCode;
                destination.Location_Address = location.Address;
                destination.Location_CityName = location.CityName;
                destination.Location_CityId = location.CityId;
                destination.Location_Admin1Name = location.Admin1Name;
                destination.Location_Admin1Id = location.Admin1Id;
                destination.Location_Admin2Name = location.Admin2Name;
                destination.Location_Admin2Id = location.Admin2Id;
                destination.Location_Latitude = location.Latitude;
                destination.Location_Longitude = location.Longitude;
                destination.Location_PostalCode = location.PostalCode;
                destination.Location_Radius = location.Radius;
            }
            destination.SystemType = source.SystemType;
            destination.UtcOffset = source.UtcOffset;
            destination.LinkType = source.LinkType;
            destination.LastUsedTimeProg = source.LastUsedTimeProg;
            destination.WeatherProvider = source.WeatherProvider;
            destination.TeleControlledByGuest = source.TeleControlledByGuest;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.MqttApiVersion = source.MqttApiVersion;
            destination.Owner = source.Owner;
            destination.LastUpdate = source.LastUpdate;
            destination.CustomLogExpiresOn = source.CustomLogExpiresOn;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for a plant. Location is first rebuilt from the columns without
        /// condition, reusing destination.Location when present. _CustomMap then sets it back to
        /// null if the record says no location was saved.
        /// </summary>
        public Plant Map(PlantRecord source, Plant destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.Name = source.Name;
            destination.GatewaySerial = source.GatewaySerial;
            destination.GatewayFwVersion = source.GatewayFwVersion;
            destination.LastUpdate = source.LastUpdate;

            var location = destination.Location ?? new Location();
            destination.Location = location;
            location.CountryCode = source.Location_CountryCode;
            location.Address = source.Location_Address;
            location.CityName = source.Location_CityName;
            location.CityId = source.Location_CityId;
            location.Admin1Name = source.Location_Admin1Name;
            location.Admin1Id = source.Location_Admin1Id;
            location.Admin2Name = source.Location_Admin2Name;
            location.Admin2Id = source.Location_Admin2Id;
            location.Latitude = source.Location_Latitude;
            location.Longitude = source.Location_Longitude;
            location.PostalCode = source.Location_PostalCode;
            location.Radius = source.Location_Radius;

            destination.SystemType = source.SystemType;
            destination.UtcOffset = source.UtcOffset;
            destination.LinkType = source.LinkType;
            destination.LastUsedTimeProg = source.LastUsedTimeProg;
            destination.WeatherProvider = source.WeatherProvider;
            destination.TeleControlledByGuest = source.TeleControlledByGuest;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.MqttApiVersion = source.MqttApiVersion;
            destination.Owner = source.Owner;
            destination.CustomLogExpiresOn = source.CustomLogExpiresOn;
            // Must follow the location rebuild above, because this call is what discards the
            // rebuilt object when LocationSpecified is false.
            _CustomMap(source, destination);
            return destination;
        }

        #endregion Plant

        #region Zone

        /// <summary>
        /// Save direction for a zone, with no custom step. The VirtualInfo columns are written only
        /// when VirtualInfo is set. On load, IsVirtual decides whether those columns are kept.
        /// </summary>
        public ZoneRecord Map(Zone source, ZoneRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.Name = source.Name;
            destination.HasRoomSensor = source.HasRoomSensor;
            destination.GeofenceDerogaEnabled = source.GeofenceDerogaEnabled;
            destination.IsVirtual = source.IsVirtual;
            destination.IsHidden = source.IsHidden;
            if (source.VirtualInfo != null)
            {
                destination.VirtualInfo_HeatRequestMode = source.VirtualInfo.HeatRequestMode;
                destination.VirtualInfo_ThermoregModeHeat = source.VirtualInfo.ThermoregModeHeat;
                destination.VirtualInfo_ThermoregModeCool = source.VirtualInfo.ThermoregModeCool;
                destination.VirtualInfo_IsUndefined = source.VirtualInfo.IsUndefined;
            }
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        /// <summary>
        /// Load direction for a zone. VirtualInfo is rebuilt from the columns, reusing the
        /// destination's object if it has one, and _CustomMap clears it afterwards for non-virtual
        /// zones. Example: a record with IsVirtual false ends with VirtualInfo null even when its
        /// VirtualInfo columns hold values.
        /// </summary>
        public Zone Map(ZoneRecord source, Zone destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.Name = source.Name;
            destination.HasRoomSensor = source.HasRoomSensor;
            destination.GeofenceDerogaEnabled = source.GeofenceDerogaEnabled;
            destination.IsHidden = source.IsHidden;
            destination.IsVirtual = source.IsVirtual;

            var virtualInfo = destination.VirtualInfo ?? new VirtualZoneInfo();
            destination.VirtualInfo = virtualInfo;
            virtualInfo.HeatRequestMode = source.VirtualInfo_HeatRequestMode;
            virtualInfo.ThermoregModeHeat = source.VirtualInfo_ThermoregModeHeat;
            virtualInfo.ThermoregModeCool = source.VirtualInfo_ThermoregModeCool;
            virtualInfo.IsUndefined = source.VirtualInfo_IsUndefined;

            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion Zone

        #region TimeProg

        /// <summary>
        /// Load direction for a time program. The scalar fields are copied here. The weekly plan,
        /// stored as a JSON string, is parsed back by _CustomMap through the shared weekly-plan
        /// converter.
        /// </summary>
        public TimeProg Map(TimeProgRecord source, TimeProg destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.ProgId = source.ProgId;
            destination.MeasurementSystem = source.MeasurementSystem;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Save direction for a time program. _CustomMap serializes WeeklyPlan into the record's
        /// string column using the same converter the load side uses, so both sides stay on one
        /// JSON shape.
        /// </summary>
        public TimeProgRecord Map(TimeProg source, TimeProgRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ProgId = source.ProgId;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion TimeProg

        #region BusError

        /// <summary>
        /// A straight field-for-field copy in both directions with no custom step. UtcTimestamp is
        /// copied unchanged, unlike BlockingError, which stores its timestamp as ticks.
        /// </summary>
        public BusError Map(BusErrorRecord source, BusError destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.UtcTimestamp = source.UtcTimestamp;
            destination.FaultIndex = source.FaultIndex;
            destination.Multiplicity = source.Multiplicity;
            destination.FaultCode = source.FaultCode;
            destination.Priority = source.Priority;
            destination.ErrorDescription = source.ErrorDescription;
            destination.IsResettable = source.IsResettable;
            destination.IsBlocking = source.IsBlocking;
            return destination;
        }

        /// <summary>
        /// Mirror of the load above. A property added to BusError needs a line in both overloads,
        /// or its value is lost on a save-and-load round trip.
        /// </summary>
        public BusErrorRecord Map(BusError source, BusErrorRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.UtcTimestamp = source.UtcTimestamp;
            destination.FaultIndex = source.FaultIndex;
            destination.Multiplicity = source.Multiplicity;
            destination.FaultCode = source.FaultCode;
            destination.Priority = source.Priority;
            destination.ErrorDescription = source.ErrorDescription;
            destination.IsResettable = source.IsResettable;
            destination.IsBlocking = source.IsBlocking;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        #endregion BusError

        #region BlockingError

        /// <summary>
        /// The timestamp is stored as its ticks and read back as UTC.
        /// </summary>
        public BlockingError Map(BlockingErrorRecord source, BlockingError destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            // The ticks are wrapped as UTC without any time-zone conversion, so the stored number
            // must already count UTC ticks. Example: 36,000,000,000 ticks, which is one hour, read
            // back as one hour past DateTime.MinValue with Kind Utc.
            destination.UtcTimestamp = new DateTime(source.UtcTimestampAsInt64, DateTimeKind.Utc);
            destination.FaultIndex = source.FaultIndex;
            destination.Multiplicity = source.Multiplicity;
            destination.FaultCode = source.FaultCode;
            destination.Priority = source.Priority;
            destination.ErrorDescription = source.ErrorDescription;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public BlockingErrorRecord Map(BlockingError source, BlockingErrorRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            // Only Ticks is stored, so DateTimeKind is dropped. A Local or Unspecified value is
            // not converted, and it comes back labelled UTC with the same tick count.
            destination.UtcTimestampAsInt64 = source.UtcTimestamp.Ticks;
            destination.FaultIndex = source.FaultIndex;
            destination.Multiplicity = source.Multiplicity;
            destination.FaultCode = source.FaultCode;
            destination.Priority = source.Priority;
            destination.ErrorDescription = source.ErrorDescription;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        #endregion BlockingError

        #region Sequence

        /// <summary>
        /// Load direction for a sequence. Kind, Period and FirstXValue are copied here, and
        /// _CustomMap rebuilds YValues from the ';'-separated text column.
        /// </summary>
        public Sequence Map(SequenceRecord source, Sequence destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.Kind = source.Kind;
            destination.Period = source.Period;
            destination.FirstXValue = source.FirstXValue;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Save direction for a sequence. _CustomMap writes the YValues list as one text column.
        /// </summary>
        public SequenceRecord Map(Sequence source, SequenceRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.Period = source.Period;
            destination.Kind = source.Kind;
            destination.FirstXValue = source.FirstXValue;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion Sequence

        #region CO2Report

        /// <summary>
        /// The CO2 report is a plain copy both ways with no custom step, so both overloads must
        /// list the same properties.
        /// </summary>
        public CO2ReportRecord Map(CO2Report source, CO2ReportRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.SavedAsKilograms = source.SavedAsKilograms;
            destination.SavedCarKilometers = source.SavedCarKilometers;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public CO2Report Map(CO2ReportRecord source, CO2Report destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.LastUpdate = source.LastUpdate;
            destination.SavedAsKilograms = source.SavedAsKilograms;
            destination.SavedCarKilometers = source.SavedCarKilometers;
            return destination;
        }

        #endregion CO2Report

        #region EnergyAccount

        /// <summary>
        /// Energy figures are copied unchanged in both directions, keyed by Key, GatewayId and
        /// Period, with no custom step.
        /// </summary>
        public EnergyAccountRecord Map(EnergyAccount source, EnergyAccountRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.Period = source.Period;
            destination.Usage = source.Usage;
            destination.Gas = source.Gas;
            destination.Electric = source.Electric;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public EnergyAccount Map(EnergyAccountRecord source, EnergyAccount destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.Period = source.Period;
            destination.Usage = source.Usage;
            destination.Gas = source.Gas;
            destination.Electric = source.Electric;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        #endregion EnergyAccount

        #region CatProfile

        /// <summary>
        /// Cat profile mapping is a plain copy both ways. ReadOnly and NextMaintenance are stored
        /// like any other column, with no conversion.
        /// </summary>
        public CatProfileRecord Map(CatProfile source, CatProfileRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.Name = source.Name;
            destination.Address = source.Address;
            destination.City = source.City;
            destination.Admin1Name = source.Admin1Name;
            destination.Admin2Name = source.Admin2Name;
            destination.CountryCode = source.CountryCode;
            destination.Phone = source.Phone;
            destination.ReadOnly = source.ReadOnly;
            destination.Email = source.Email;
            destination.NextMaintenance = source.NextMaintenance;
            destination.Url = source.Url;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public CatProfile Map(CatProfileRecord source, CatProfile destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.LastUpdate = source.LastUpdate;
            destination.Name = source.Name;
            destination.Address = source.Address;
            destination.City = source.City;
            destination.Admin1Name = source.Admin1Name;
            destination.Admin2Name = source.Admin2Name;
            destination.CountryCode = source.CountryCode;
            destination.Phone = source.Phone;
            destination.ReadOnly = source.ReadOnly;
            destination.Email = source.Email;
            destination.NextMaintenance = source.NextMaintenance;
            destination.Url = source.Url;
            return destination;
        }

        #endregion CatProfile

        #region Preference

        /// <summary>
        /// Flags, TipsCounter and AppVersion are copied directly. PlantsWithGeofencing, a
        /// collection, is turned into a single CSV column by _CustomMap.
        /// </summary>
        public PreferenceRecord Map(Preference source, PreferenceRecord destination)
        {
            if (source == null) return null;

            destination.Id = source.Id;
            destination.NeverShowMeteringDisclaimer = source.NeverShowMeteringDisclaimer;
            destination.NeverShowCurrencyDisclaimer = source.NeverShowCurrencyDisclaimer;
            destination.NeverShowVirtZonesDisclaimer = source.NeverShowVirtZonesDisclaimer;
            destination.ShowConsumptionsAsCurrency = source.ShowConsumptionsAsCurrency;
            destination.ShowDonutConsumptionsAsCurrency = source.ShowDonutConsumptionsAsCurrency;
            destination.TipsCounter = source.TipsCounter;
            destination.NeverShowTimeProgTutorial = source.NeverShowTimeProgTutorial;
            destination.NeverShowRemoteControlRequests = source.NeverShowRemoteControlRequests;
            destination.NeverShowEditDayTutorial = source.NeverShowEditDayTutorial;
            destination.NeverShowConsumptionDetailsTutorial = source.NeverShowConsumptionDetailsTutorial;
            destination.NeverShowGuidedTour = source.NeverShowGuidedTour;
            destination.LastUpdate = source.LastUpdate;
            destination.NeverShowFlameFanInfo = source.NeverShowFlameFanInfo;
            destination.NeverShowZigbeeActiveDisclaimer = source.NeverShowZigbeeActiveDisclaimer;
            destination.AppVersion = source.AppVersion;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// _CustomMap at the end replaces PlantsWithGeofencing with a new case-insensitive set
        /// built from the CSV column, whatever set the destination held before.
        /// </summary>
        public Preference Map(PreferenceRecord source, Preference destination)
        {
            if (source == null) return null;

            destination.Id = source.Id;
            destination.LastUpdate = source.LastUpdate;
            destination.NeverShowFlameFanInfo = source.NeverShowFlameFanInfo;
            destination.NeverShowMeteringDisclaimer = source.NeverShowMeteringDisclaimer;
            destination.NeverShowCurrencyDisclaimer = source.NeverShowCurrencyDisclaimer;
            destination.NeverShowVirtZonesDisclaimer = source.NeverShowVirtZonesDisclaimer;
            destination.NeverShowTimeProgTutorial = source.NeverShowTimeProgTutorial;
            destination.NeverShowEditDayTutorial = source.NeverShowEditDayTutorial;
            destination.NeverShowConsumptionDetailsTutorial = source.NeverShowConsumptionDetailsTutorial;
            destination.ShowConsumptionsAsCurrency = source.ShowConsumptionsAsCurrency;
            destination.TipsCounter = source.TipsCounter;
            destination.ShowDonutConsumptionsAsCurrency = source.ShowDonutConsumptionsAsCurrency;
            destination.NeverShowRemoteControlRequests = source.NeverShowRemoteControlRequests;
            destination.NeverShowGuidedTour = source.NeverShowGuidedTour;
            destination.NeverShowZigbeeActiveDisclaimer = source.NeverShowZigbeeActiveDisclaimer;
            destination.AppVersion = source.AppVersion;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion Preference

        #region Scenario

        /// <summary>
        /// Save direction for a scenario. WeeklyPlan goes through the shared weekly-plan converter
        /// in _CustomMap, the same way as for TimeProg.
        /// </summary>
        public ScenarioRecord Map(Scenario source, ScenarioRecord destination)
        {
            if (source == null) return null;

            destination.Name = source.Name;
            destination.UserDefined = source.UserDefined;
            destination.Hash = source.Hash;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for a scenario. _CustomMap parses the stored plan string and replaces the
        /// destination's WeeklyPlan.
        /// </summary>
        public Scenario Map(ScenarioRecord source, Scenario destination)
        {
            if (source == null) return null;

            destination.Name = source.Name;
            destination.LastUpdate = source.LastUpdate;
            destination.UserDefined = source.UserDefined;
            destination.Hash = source.Hash;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion Scenario

        #region ActionHistory

        /// <summary>
        /// Action history entries are a plain copy in both directions with no custom step.
        /// UtcTimestamp is stored as is.
        /// </summary>
        public ActionHistoryItem Map(ActionHistoryRecord source, ActionHistoryItem destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.UtcTimestamp = source.UtcTimestamp;
            destination.ActionKind = source.ActionKind;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public ActionHistoryRecord Map(ActionHistoryItem source, ActionHistoryRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.UtcTimestamp = source.UtcTimestamp;
            destination.ActionKind = source.ActionKind;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        #endregion ActionHistory

        #region BsbPlantData

        /// <summary>
        /// Save direction for plant DHW data. The two DHW temperature variables are flattened into
        /// _Min, _Max, _Value and _Step columns. DhwMode is stored by _CustomMap as a value column
        /// plus a JSON list of its allowed options.
        /// </summary>
        public BsbPlantDataRecord Map(BsbPlantData source, BsbPlantDataRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.DhwStorageTemp = source.DhwStorageTemp;
            destination.HasDhwStorageProbe = source.HasDhwStorageProbe;
            destination.OutsideTemp = source.OutsideTemp;
            destination.HasOutsideTempProbe = source.HasOutsideTempProbe;
            // Skipped when the variable is null, which leaves the record's previous values in
            // place. The load side recreates both variables, so a null here does not come back as
            // null.
            if (source.DhwComfortTemp != null)
            {
                destination.DhwComfortTemp_Min = source.DhwComfortTemp.Min;
                destination.DhwComfortTemp_Max = source.DhwComfortTemp.Max;
                destination.DhwComfortTemp_Value = source.DhwComfortTemp.Value;
                destination.DhwComfortTemp_Step = source.DhwComfortTemp.Step;
            }
            if (source.DhwReducedTemp != null)
            {
                destination.DhwReducedTemp_Min = source.DhwReducedTemp.Min;
                destination.DhwReducedTemp_Max = source.DhwReducedTemp.Max;
                destination.DhwReducedTemp_Value = source.DhwReducedTemp.Value;
                destination.DhwReducedTemp_Step = source.DhwReducedTemp.Step;
            }
            destination.DhwEnabled = source.DhwEnabled;
            destination.IsDhwProgReadOnly = source.IsDhwProgReadOnly;
            destination.OutsideTempError = source.OutsideTempError;
            destination.DhwStorageTempError = source.DhwStorageTempError;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for plant DHW data. Both temperature variables are present after load,
        /// reusing the destination's objects when set. DhwMode is rebuilt as a new OptionVariable
        /// by _CustomMap.
        /// </summary>
        public BsbPlantData Map(BsbPlantDataRecord source, BsbPlantData destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;

            var comfort = destination.DhwComfortTemp ?? new NumericVariable();
            destination.DhwComfortTemp = comfort;
            comfort.Min = source.DhwComfortTemp_Min;
            comfort.Max = source.DhwComfortTemp_Max;
            comfort.Value = source.DhwComfortTemp_Value;
            comfort.Step = source.DhwComfortTemp_Step;

            var reduced = destination.DhwReducedTemp ?? new NumericVariable();
            destination.DhwReducedTemp = reduced;
            reduced.Min = source.DhwReducedTemp_Min;
            reduced.Max = source.DhwReducedTemp_Max;
            reduced.Value = source.DhwReducedTemp_Value;
            reduced.Step = source.DhwReducedTemp_Step;

            destination.DhwStorageTemp = source.DhwStorageTemp;
            destination.HasDhwStorageProbe = source.HasDhwStorageProbe;
            destination.OutsideTemp = source.OutsideTemp;
            destination.HasOutsideTempProbe = source.HasOutsideTempProbe;
            destination.DhwEnabled = source.DhwEnabled;
            destination.IsDhwProgReadOnly = source.IsDhwProgReadOnly;
            destination.OutsideTempError = source.OutsideTempError;
            destination.DhwStorageTempError = source.DhwStorageTempError;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion BsbPlantData

        #region BsbZoneData

        /// <summary>
        /// Save direction for zone data. The four setpoint variables, comfort and reduced for both
        /// heating and cooling, are flattened the same way, each behind a null check. Mode and its
        /// allowed modes go through _CustomMap.
        /// </summary>
        public BsbZoneDataRecord Map(BsbZoneData source, BsbZoneDataRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.IsHeatingActive = source.IsHeatingActive;
            destination.IsCoolingActive = source.IsCoolingActive;
            destination.HasRoomSensor = source.HasRoomSensor;
            if (source.ChComfortTemp != null)
            {
                destination.ChComfortTemp_Value = source.ChComfortTemp.Value;
                destination.ChComfortTemp_Min = source.ChComfortTemp.Min;
                destination.ChComfortTemp_Max = source.ChComfortTemp.Max;
                destination.ChComfortTemp_Step = source.ChComfortTemp.Step;
            }
            if (source.ChReducedTemp != null)
            {
                destination.ChReducedTemp_Value = source.ChReducedTemp.Value;
                destination.ChReducedTemp_Min = source.ChReducedTemp.Min;
                destination.ChReducedTemp_Max = source.ChReducedTemp.Max;
                destination.ChReducedTemp_Step = source.ChReducedTemp.Step;
            }
            if (source.CoolComfortTemp != null)
            {
                destination.CoolComfortTemp_Value = source.CoolComfortTemp.Value;
                destination.CoolComfortTemp_Min = source.CoolComfortTemp.Min;
                destination.CoolComfortTemp_Max = source.CoolComfortTemp.Max;
                destination.CoolComfortTemp_Step = source.CoolComfortTemp.Step;
            }
            if (source.CoolReducedTemp != null)
            {
                destination.CoolReducedTemp_Value = source.CoolReducedTemp.Value;
                destination.CoolReducedTemp_Min = source.CoolReducedTemp.Min;
                destination.CoolReducedTemp_Max = source.CoolReducedTemp.Max;
                destination.CoolReducedTemp_Step = source.CoolReducedTemp.Step;
            }
            destination.RoomTemp = source.RoomTemp;
            destination.HeatOrCoolRequest = source.HeatOrCoolRequest;
            destination.ChProtectionTemp = source.ChProtectionTemp;
            destination.CoolProtectionTemp = source.CoolProtectionTemp;
            destination.UseReducedOperationModeOnHoliday = source.UseReducedOperationModeOnHoliday;
            destination.DesiredRoomTemp = source.DesiredRoomTemp;
            destination.RoomTempError = source.RoomTempError;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for zone data. All four variables exist afterwards. Objects already on
        /// destination are updated in place, so a caller holding a reference to one of them sees
        /// the new values.
        /// </summary>
        public BsbZoneData Map(BsbZoneDataRecord source, BsbZoneData destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.IsHeatingActive = source.IsHeatingActive;
            destination.IsCoolingActive = source.IsCoolingActive;
            destination.HasRoomSensor = source.HasRoomSensor;

            var chComfort = destination.ChComfortTemp ?? new NumericVariable();
            destination.ChComfortTemp = chComfort;
            chComfort.Value = source.ChComfortTemp_Value;
            chComfort.Min = source.ChComfortTemp_Min;
            chComfort.Max = source.ChComfortTemp_Max;
            chComfort.Step = source.ChComfortTemp_Step;

            var chReduced = destination.ChReducedTemp ?? new NumericVariable();
            destination.ChReducedTemp = chReduced;
            chReduced.Value = source.ChReducedTemp_Value;
            chReduced.Min = source.ChReducedTemp_Min;
            chReduced.Max = source.ChReducedTemp_Max;
            chReduced.Step = source.ChReducedTemp_Step;

            var coolComfort = destination.CoolComfortTemp ?? new NumericVariable();
            destination.CoolComfortTemp = coolComfort;
            coolComfort.Value = source.CoolComfortTemp_Value;
            coolComfort.Min = source.CoolComfortTemp_Min;
            coolComfort.Max = source.CoolComfortTemp_Max;
            coolComfort.Step = source.CoolComfortTemp_Step;

            var coolReduced = destination.CoolReducedTemp ?? new NumericVariable();
            destination.CoolReducedTemp = coolReduced;
            coolReduced.Value = source.CoolReducedTemp_Value;
            coolReduced.Min = source.CoolReducedTemp_Min;
            coolReduced.Max = source.CoolReducedTemp_Max;
            coolReduced.Step = source.CoolReducedTemp_Step;

            destination.RoomTemp = source.RoomTemp;
            destination.HeatOrCoolRequest = source.HeatOrCoolRequest;
            destination.ChProtectionTemp = source.ChProtectionTemp;
            destination.CoolProtectionTemp = source.CoolProtectionTemp;
            destination.UseReducedOperationModeOnHoliday = source.UseReducedOperationModeOnHoliday;
            destination.DesiredRoomTemp = source.DesiredRoomTemp;
            destination.RoomTempError = source.RoomTempError;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion BsbZoneData

        #region BsbHoliday

        /// <summary>
        /// Save direction for a holiday. Period is flattened into two bound columns only when it is
        /// set, and there is no custom step on save.
        /// </summary>
        public BsbHolidayRecord Map(BsbHoliday source, BsbHolidayRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.Index = source.Index;
            if (source.Period != null)
            {
                destination.Period_LowerBound = source.Period.LowerBound;
                destination.Period_UpperBound = source.Period.UpperBound;
            }
            destination.IsOutOfService = source.IsOutOfService;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        /// <summary>
        /// Period is not set here but by _CustomMap, which builds a Range from the two bound
        /// columns. A holiday saved with no period therefore loads with a range made from whatever
        /// those columns held.
        /// </summary>
        public BsbHoliday Map(BsbHolidayRecord source, BsbHoliday destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.ZoneNumber = source.ZoneNumber;
            destination.Index = source.Index;
            destination.IsOutOfService = source.IsOutOfService;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion BsbHoliday

        #region VmcSynoptic

        /// <summary>
        /// Plain copy with no custom step. Per-zone humidity, COV and energy source sit in fixed
        /// columns for zones 1 to 6, so the two overloads must list the same set.
        /// </summary>
        public VmcSynopticRecord Map(VmcSynoptic source, VmcSynopticRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.Zone1Humidity = source.Zone1Humidity;
            destination.Zone2Humidity = source.Zone2Humidity;
            destination.Zone3Humidity = source.Zone3Humidity;
            destination.Zone4Humidity = source.Zone4Humidity;
            destination.Zone5Humidity = source.Zone5Humidity;
            destination.Zone6Humidity = source.Zone6Humidity;
            destination.Zone1Cov = source.Zone1Cov;
            destination.Zone2Cov = source.Zone2Cov;
            destination.Zone3Cov = source.Zone3Cov;
            destination.Zone4Cov = source.Zone4Cov;
            destination.Zone5Cov = source.Zone5Cov;
            destination.Zone6Cov = source.Zone6Cov;
            destination.Zone1EnergySource = source.Zone1EnergySource;
            destination.Zone2EnergySource = source.Zone2EnergySource;
            destination.Zone3EnergySource = source.Zone3EnergySource;
            destination.Zone4EnergySource = source.Zone4EnergySource;
            destination.Zone5EnergySource = source.Zone5EnergySource;
            destination.Zone6EnergySource = source.Zone6EnergySource;
            destination.ExternalAirTemp = source.ExternalAirTemp;
            destination.EjectedAirTemp = source.EjectedAirTemp;
            destination.InletAirTemp = source.InletAirTemp;
            destination.OutletAirTemp = source.OutletAirTemp;
            destination.AirPlusSensorNumber = source.AirPlusSensorNumber;
            destination.VmcHumiditySensor1 = source.VmcHumiditySensor1;
            destination.VmcHumiditySensor2 = source.VmcHumiditySensor2;
            destination.VmcCovSensor1 = source.VmcCovSensor1;
            destination.VmcCovSensor2 = source.VmcCovSensor2;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        /// <summary>
        /// Mirror of the save direction. LastUpdate is copied first here, but order among these
        /// plain assignments has no effect.
        /// </summary>
        public VmcSynoptic Map(VmcSynopticRecord source, VmcSynoptic destination)
        {
            if (source == null) return null;

            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.Zone1Humidity = source.Zone1Humidity;
            destination.Zone2Humidity = source.Zone2Humidity;
            destination.Zone3Humidity = source.Zone3Humidity;
            destination.Zone4Humidity = source.Zone4Humidity;
            destination.Zone5Humidity = source.Zone5Humidity;
            destination.Zone6Humidity = source.Zone6Humidity;
            destination.Zone1Cov = source.Zone1Cov;
            destination.Zone2Cov = source.Zone2Cov;
            destination.Zone3Cov = source.Zone3Cov;
            destination.Zone4Cov = source.Zone4Cov;
            destination.Zone5Cov = source.Zone5Cov;
            destination.Zone6Cov = source.Zone6Cov;
            destination.Zone1EnergySource = source.Zone1EnergySource;
            destination.Zone2EnergySource = source.Zone2EnergySource;
            destination.Zone3EnergySource = source.Zone3EnergySource;
            destination.Zone4EnergySource = source.Zone4EnergySource;
            destination.Zone5EnergySource = source.Zone5EnergySource;
            destination.Zone6EnergySource = source.Zone6EnergySource;
            destination.ExternalAirTemp = source.ExternalAirTemp;
            destination.EjectedAirTemp = source.EjectedAirTemp;
            destination.InletAirTemp = source.InletAirTemp;
            destination.OutletAirTemp = source.OutletAirTemp;
            destination.AirPlusSensorNumber = source.AirPlusSensorNumber;
            destination.VmcHumiditySensor1 = source.VmcHumiditySensor1;
            destination.VmcHumiditySensor2 = source.VmcHumiditySensor2;
            destination.VmcCovSensor1 = source.VmcCovSensor1;
            destination.VmcCovSensor2 = source.VmcCovSensor2;
            return destination;
        }

        #endregion VmcSynoptic

        #region Geofence

        /// <summary>
        /// Geofence events are copied unchanged both ways. Timestamp and Event need no conversion
        /// and there is no custom step.
        /// </summary>
        public GeofenceRecord Map(Geofence source, GeofenceRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.Timestamp = source.Timestamp;
            destination.Event = source.Event;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public Geofence Map(GeofenceRecord source, Geofence destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.Timestamp = source.Timestamp;
            destination.Event = source.Event;
            return destination;
        }

        #endregion Geofence

        #region MenuItemInfo

        /// <summary>
        /// Save direction for a menu item. The scalars are copied here, and the Options dictionary
        /// is stored as JSON by _CustomMap.
        /// </summary>
        public MenuItemInfoRecord Map(MenuItemInfo source, MenuItemInfoRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.MenuItem = source.MenuItem;
            destination.ReadOnly = source.ReadOnly;
            destination.IsEnum = source.IsEnum;
            destination.Value = source.Value;
            destination.MinValue = source.MinValue;
            destination.MaxValue = source.MaxValue;
            destination.UnitLabel = source.UnitLabel;
            destination.Decimals = source.Decimals;
            destination.Step = source.Step;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.NodeId = source.NodeId;
            destination.Text = source.Text;
            destination.ContinuousRead = source.ContinuousRead;
            destination.Culture = source.Culture;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for a menu item. Options are parsed back from JSON by _CustomMap only
        /// when the column is not blank.
        /// </summary>
        public MenuItemInfo Map(MenuItemInfoRecord source, MenuItemInfo destination)
        {
            if (source == null) return null;

            destination.NodeId = source.NodeId;
            destination.Text = source.Text;
            destination.MenuItem = source.MenuItem;
            destination.ReadOnly = source.ReadOnly;
            destination.ContinuousRead = source.ContinuousRead;
            destination.IsEnum = source.IsEnum;
            destination.Value = source.Value;
            destination.MinValue = source.MinValue;
            destination.MaxValue = source.MaxValue;
            destination.UnitLabel = source.UnitLabel;
            destination.Decimals = source.Decimals;
            destination.Step = source.Step;
            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.Culture = source.Culture;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion MenuItemInfo

        #region DataItem

        /// <summary>
        /// Save direction for a data item. Options and OptionTexts, both lists, are stored as
        /// separate JSON columns by _CustomMap.
        /// </summary>
        public DataItemRecord Map(DataItem source, DataItemRecord destination)
        {
            if (source == null) return null;

            destination.Key = source.Key;
            destination.GatewayId = source.GatewayId;
            destination.Zone = source.Zone;
            destination.ItemId = source.ItemId;
            destination.IsReadOnly = source.IsReadOnly;
            destination.Kind = source.Kind;
            destination.Value = source.Value;
            destination.Min = source.Min;
            destination.Max = source.Max;
            destination.Decimals = source.Decimals;
            destination.Step = source.Step;
            destination.IsError = source.IsError;
            destination.IsInvalid = source.IsInvalid;
            destination.IsHidden = source.IsHidden;
            destination.ExpiresOn = source.ExpiresOn;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.Culture = source.Culture;
            destination.UnitLabel = source.UnitLabel;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        /// <summary>
        /// Load direction for a data item. _CustomMap parses Options as a list of int and
        /// OptionTexts as a list of string, each only when its column is not blank.
        /// </summary>
        public DataItem Map(DataItemRecord source, DataItem destination)
        {
            if (source == null) return null;

            destination.ItemId = source.ItemId;
            destination.Zone = source.Zone;
            destination.Kind = source.Kind;
            destination.IsReadOnly = source.IsReadOnly;
            destination.IsError = source.IsError;
            destination.IsInvalid = source.IsInvalid;
            destination.IsHidden = source.IsHidden;
            destination.Value = source.Value;
            destination.Min = source.Min;
            destination.Max = source.Max;
            destination.Decimals = source.Decimals;
            destination.Step = source.Step;
            destination.Key = source.Key;
            destination.ExpiresOn = source.ExpiresOn;
            destination.GatewayId = source.GatewayId;
            destination.MeasurementSystem = source.MeasurementSystem;
            destination.Culture = source.Culture;
            destination.UnitLabel = source.UnitLabel;
            destination.LastUpdate = source.LastUpdate;
            _CustomMap(source, destination);
            return destination;
        }

        #endregion DataItem

        #region PlantFeatures

        /// <summary>
        /// Plant capability flags are copied one to one with no custom step. A feature added to
        /// PlantFeatures needs a line here and in the load overload below.
        /// </summary>
        public PlantFeaturesRecord Map(PlantFeatures source, PlantFeaturesRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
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
            destination.WeatherProvider = source.WeatherProvider;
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
            destination.LastUpdate = source.LastUpdate;
            destination.HasZoneNames = source.HasZoneNames;
            destination.PreHeatingSupported = source.PreHeatingSupported;
            destination.ZigbeeActive = source.ZigbeeActive;
            return destination;
        }

        /// <summary>
        /// Mirror of the save direction. Any property left out of either list keeps its default or
        /// previous value after a round trip.
        /// </summary>
        public PlantFeatures Map(PlantFeaturesRecord source, PlantFeatures destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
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
            destination.WeatherProvider = source.WeatherProvider;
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
            destination.LastUpdate = source.LastUpdate;
            destination.HasZoneNames = source.HasZoneNames;
            destination.PreHeatingSupported = source.PreHeatingSupported;
            destination.ZigbeeActive = source.ZigbeeActive;
            return destination;
        }

        #endregion PlantFeatures

        #region ConsumptionSettings

        /// <summary>
        /// Consumption settings, including currency, gas type and costs, are a plain copy both ways
        /// with no custom step.
        /// </summary>
        public ConsumptionSettingsRecord Map(ConsumptionSettings source, ConsumptionSettingsRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.Currency = source.Currency;
            destination.GasType = source.GasType;
            destination.GasEnergyUnit = source.GasEnergyUnit;
            destination.ElectricityCost = source.ElectricityCost;
            destination.GasCost = source.GasCost;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public ConsumptionSettings Map(ConsumptionSettingsRecord source, ConsumptionSettings destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.Currency = source.Currency;
            destination.GasType = source.GasType;
            destination.GasEnergyUnit = source.GasEnergyUnit;
            destination.ElectricityCost = source.ElectricityCost;
            destination.GasCost = source.GasCost;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        #endregion ConsumptionSettings

        #region RemoteControl

        /// <summary>
        /// Remote control state is a plain copy both ways. ExpiresOn and RequestedOn are stored as
        /// is.
        /// </summary>
        public RemoteControlRecord Map(RemoteControl source, RemoteControlRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.ExpiresOn = source.ExpiresOn;
            destination.RequestedOn = source.RequestedOn;
            destination.IsSpecified = source.IsSpecified;
            destination.LastUpdate = source.LastUpdate;
            return destination;
        }

        public RemoteControl Map(RemoteControlRecord source, RemoteControl destination)
        {
            if (source == null) return null;

            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.ExpiresOn = source.ExpiresOn;
            destination.RequestedOn = source.RequestedOn;
            destination.IsSpecified = source.IsSpecified;
            return destination;
        }

        #endregion RemoteControl

        #region PlantPreference

        /// <summary>
        /// Plant preferences are a plain copy both ways with no custom step, so both overloads must
        /// list the same fields.
        /// </summary>
        public PlantPreferenceRecord Map(PlantPreference source, PlantPreferenceRecord destination)
        {
            if (source == null) return null;

            destination.GatewayId = source.GatewayId;
            destination.LastUpdate = source.LastUpdate;
            destination.LastHomeCustomLog = source.LastHomeCustomLog;
            destination.LastSmartFuncCustomLog = source.LastSmartFuncCustomLog;
            destination.LastConsumptionCustomLog = source.LastConsumptionCustomLog;
            destination.LastPreHeating = source.LastPreHeating;
            destination.VirtZoneNoTempHalfExpanded = source.VirtZoneNoTempHalfExpanded;
            destination.LastScheduledMaintenance = source.LastScheduledMaintenance;
            destination.LastPressurePrediction = source.LastPressurePrediction;
            destination.LastHasLowPressurePrediction = source.LastHasLowPressurePrediction;
            return destination;
        }

        public PlantPreference Map(PlantPreferenceRecord source, PlantPreference destination)
        {
            if (source == null) return null;

            destination.LastUpdate = source.LastUpdate;
            destination.GatewayId = source.GatewayId;
            destination.LastHomeCustomLog = source.LastHomeCustomLog;
            destination.LastSmartFuncCustomLog = source.LastSmartFuncCustomLog;
            destination.LastConsumptionCustomLog = source.LastConsumptionCustomLog;
            destination.LastPreHeating = source.LastPreHeating;
            destination.VirtZoneNoTempHalfExpanded = source.VirtZoneNoTempHalfExpanded;
            destination.LastScheduledMaintenance = source.LastScheduledMaintenance;
            destination.LastPressurePrediction = source.LastPressurePrediction;
            destination.LastHasLowPressurePrediction = source.LastHasLowPressurePrediction;
            return destination;
        }

        #endregion PlantPreference

        // - - - - - - - - - CustomMapping

        #region Login

        #region map on SAVE

        private void _CustomMap(Login source, LoginRecord destination)
        {
            // Each value is replaced by EncryptText's output. The load side decodes that text with
            // Convert.FromBase64String before decrypting, so the two sides must agree on this text
            // form.
            destination.UserName = CryptoProvider._.EncryptText(source.UserName);
            destination.Password = CryptoProvider._.EncryptText(source.Password);
            destination.AuthToken = CryptoProvider._.EncryptText(source.AuthToken);
        }

        #endregion map on SAVE

        #region map on LOAD

        /// <summary>
        /// Each credential is decoded from Base64, decrypted and read as UTF-8. The three sit in
        /// separate try blocks, so one bad value does not stop the others from loading.
        /// </summary>
        private void _CustomMap(LoginRecord source, Login destination)
        {
            // decrypt user name
            try
            {
                // A null column makes Convert.FromBase64String throw ArgumentNullException. A
                // missing user name therefore goes through the catch and also ends up null.
                byte[] encrUserName = Convert.FromBase64String(source.UserName);
                byte[] decrUserName = CryptoProvider._.Decrypt(encrUserName);
                destination.UserName = System.Text.Encoding.UTF8.GetString(decrUserName, 0, decrUserName.Length);
            }
            catch (Exception ex)
            {
                // The failure is reported to ExceptionManager and swallowed. The login still
                // loads, with this field null.
                ExceptionManager.Manage(ex, "Decrypting UserName");
                destination.UserName = null;
            }


            // decrypt password
            try
            {
                byte[] encrPassword = Convert.FromBase64String(source.Password);
                byte[] decrPassword = CryptoProvider._.Decrypt(encrPassword);
                destination.Password = System.Text.Encoding.UTF8.GetString(decrPassword, 0, decrPassword.Length);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, "Decrypting Password");
                destination.Password = null;
            }


            // decrypt authToken
            try
            {
                // Same Base64, decrypt and UTF-8 sequence as above. A token that fails here loads
                // as null even when the user name and password succeed.
                byte[] encrAuthToken = Convert.FromBase64String(source.AuthToken);
                byte[] decrAuthToken = CryptoProvider._.Decrypt(encrAuthToken);
                destination.AuthToken = System.Text.Encoding.UTF8.GetString(decrAuthToken, 0, decrAuthToken.Length);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex, "Decrypting AuthToken");
                destination.AuthToken = null;
            }
        }

        #endregion map on LOAD

        #endregion Login

        #region Plant

        #region map on SAVE

        private void _CustomMap(Plant source, PlantRecord destination)
        {
            // This flag is what the load side checks. Without it, a saved plant with no location
            // would come back with a Location object built from whatever its location columns
            // held.
            destination.LocationSpecified = source.Location != null;
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(PlantRecord source, Plant destination)
        {
            // Runs after Map has rebuilt Location from the columns, and discards it when the saved
            // plant had none.
            if (!source.LocationSpecified) destination.Location = null;
        }

        #endregion map on LOAD

        #endregion Plant

        #region Zone

        #region map on LOAD

        private void _CustomMap(ZoneRecord source, Zone destination)
        {
            // Keyed on IsVirtual, not on whether VirtualInfo was set at save time. A virtual zone
            // saved without VirtualInfo therefore loads with one built from the record's columns.
            if (!source.IsVirtual) destination.VirtualInfo = null;
        }

        #endregion map on LOAD

        #endregion Zone

        #region TimeProg

        #region map on LOAD

        private void _CustomMap(TimeProgRecord source, TimeProg destination)
        {
            // Replaces any plan already on the destination with the one parsed from the stored
            // string.
            destination.WeeklyPlan = m_wpConverter.FromJsonString(source.WeeklyPlan);
        }

        #endregion map on LOAD

        #region map on SAVE

        private void _CustomMap(TimeProg source, TimeProgRecord destination)
        {
            // Serialized through the same WeeklyPlanJsonConverter instance that parses it on load.
            destination.WeeklyPlan = m_wpConverter.ToJsonString(source.WeeklyPlan);
        }

        #endregion map on SAVE

        #endregion TimeProg

        #region Sequence

        #region map on LOAD

        private void _CustomMap(SequenceRecord source, Sequence destination)
        {
            // Each ';'-separated piece is parsed with decimal.Parse under the invariant culture. A
            // piece that is not a number there throws, and the exception leaves Map. The new list
            // replaces any list the destination held.
            destination.YValues =
                EnumerableEx.FromCommaSeparatedString(source.YValuesAsCsv, ';', (s) => decimal.Parse(s, CultureInfo.InvariantCulture))
                    .ToList();
        }

        #endregion map on LOAD

        #region map on SAVE

        private void _CustomMap(Sequence source, SequenceRecord destination)
        {
            // Written with the invariant culture so '.' is the decimal separator whatever the
            // device culture, matching the invariant parse on load. Example: values 1.5 and 2.25
            // are stored as "1.5;2.25".
            destination.YValuesAsCsv = source
                .YValues.ToCommaSeparatedString(";", (d) => d.ToString(CultureInfo.InvariantCulture));
        }

        #endregion map on SAVE

        #endregion Sequence

        #region Preference

        #region map on SAVE

        private void _CustomMap(Preference source, PreferenceRecord destination)
        {
            // When the set is null, the CSV column is left untouched, so a reused record keeps its
            // previous list.
            if (source.PlantsWithGeofencing != null)
            {
                // Blank entries are dropped and the rest are trimmed before joining. Example: " p1
                // ", "" and "p2" are stored as the two ids p1 and p2.
                destination.PlantsWithGeofencingAsCsv =
                    source.PlantsWithGeofencing
                        .Where(x => !x.IsNullOrBlank(true))
                        .Select(x => x.Trim())
                        .ToCommaSeparatedString();
            }
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(PreferenceRecord source, Preference destination)
        {
            // Both this split and the join on save use the helpers' default separator, since
            // neither call passes one.
            var plantIds = EnumerableEx.FromCommaSeparatedString<string>(source.PlantsWithGeofencingAsCsv);
            // A new set is created on every load and ignores case, so ids that differ only in case
            // collapse into one. Example: "AB" and "ab" leave a single entry.
            destination.PlantsWithGeofencing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            // Blank entries are filtered and values trimmed again on load, so a column holding
            // padded or empty entries still yields clean ids.
            plantIds.Where(x => !x.IsNullOrBlank(true))
                .Select(x => x.Trim())
                .Each(x => destination.PlantsWithGeofencing.Add(x));
        }

        #endregion map on LOAD

        #endregion Preference

        #region Scenario

        #region map on SAVE

        private void _CustomMap(Scenario source, ScenarioRecord destination)
        {
            // The scenario's plan uses the same converter and string form as TimeProg's.
            destination.WeeklyPlan = m_wpConverter.ToJsonString(source.WeeklyPlan);
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(ScenarioRecord source, Scenario destination)
        {
            // Replaces any plan already on the destination with the parsed one.
            destination.WeeklyPlan = m_wpConverter.FromJsonString(source.WeeklyPlan);
        }

        #endregion map on LOAD

        #endregion Scenario

        #region BsbPlantData

        #region map on SAVE

        private void _CustomMap(BsbPlantData source, BsbPlantDataRecord destination)
        {
            // DhwMode must be non-null here, since its Value and AllowedOptions are read without a
            // check. The chosen value and the list of allowed values go into separate columns.
            destination.DhwMode = source.DhwMode.Value;

            destination.AllowedDhwModes =
                JsonConverter._.ToJsonString(source.DhwMode.AllowedOptions);
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(BsbPlantDataRecord source, BsbPlantData destination)
        {
            // A new OptionVariable is built from the stored value and the parsed allowed list,
            // replacing whatever DhwMode the destination held.
            destination.DhwMode =
                new OptionVariable<eBsbDhwMode>(
                    source.DhwMode,
                    JsonConverter._.FromJsonString<System.Collections.Generic.List<eBsbDhwMode>>(source.AllowedDhwModes));
        }

        #endregion map on LOAD

        #endregion BsbPlantData

        #region BsbZoneData

        #region map on SAVE

        private void _CustomMap(BsbZoneData source, BsbZoneDataRecord destination)
        {
            // Mode must be non-null here, for the same reason as DhwMode in the plant data. The
            // value and its allowed list are stored separately.
            destination.Mode = source.Mode.Value;

            destination.AllowedModes =
                JsonConverter._.ToJsonString(source.Mode.AllowedOptions);
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(BsbZoneDataRecord source, BsbZoneData destination)
        {
            // Builds a new OptionVariable from the stored mode and the parsed list of allowed
            // modes, replacing the destination's Mode.
            destination.Mode =
                new OptionVariable<eBsbZoneMode>(
                    source.Mode,
                    JsonConverter._.FromJsonString<System.Collections.Generic.List<eBsbZoneMode>>(source.AllowedModes));
        }

        #endregion map on LOAD

        #endregion BsbZoneData

        #region BsbHoliday

        #region map on LOAD

        private void _CustomMap(BsbHolidayRecord source, BsbHoliday destination)
        {
            // Always a new Range made from the two bound columns, so Period is never null after a
            // load.
            destination.Period = new Range<DateTime>(source.Period_LowerBound, source.Period_UpperBound);
        }

        #endregion map on LOAD

        #endregion BsbHoliday

        #region MenuItemInfo

        #region map on SAVE

        private void _CustomMap(MenuItemInfo source, MenuItemInfoRecord destination)
        {
            // Null options leave the record's Options column as it was, so a reused record keeps
            // its previous JSON.
            if (source.Options != null)
            {
                destination.Options =
                    JsonConverter._.ToJsonString(source.Options);
            }
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(MenuItemInfoRecord source, MenuItemInfo destination)
        {
            // A blank column leaves destination.Options unchanged rather than clearing it, so an
            // entity reused for loading keeps its old options.
            if (!source.Options.IsNullOrBlank(true))
            {
                destination.Options = JsonConverter._
                    .FromJsonString<System.Collections.Generic.Dictionary<int, string>>(source.Options);
            }
        }

        #endregion map on LOAD

        #endregion MenuItemInfo

        #region DataItem

        #region map on SAVE

        private void _CustomMap(DataItem source, DataItemRecord destination)
        {
            // Null Options leaves the stored column as it was, and the same holds for OptionTexts
            // below. The two are converted independently.
            if (source.Options != null)
            {
                destination.Options =
                    JsonConverter._.ToJsonString(source.Options);
            }
            if (source.OptionTexts != null)
            {
                destination.OptionTexts =
                    JsonConverter._.ToJsonString(source.OptionTexts);
            }
        }

        #endregion map on SAVE

        #region map on LOAD

        private void _CustomMap(DataItemRecord source, DataItem destination)
        {
            // Parsed only when the column holds text. Otherwise destination.Options is left as the
            // caller passed it.
            if (!source.Options.IsNullOrBlank(true))
            {
                destination.Options = JsonConverter._
                    .FromJsonString<System.Collections.Generic.List<int>>(source.Options);
            }
            // Handled separately from Options, so one list can load while the other stays as the
            // destination had it.
            if (!source.OptionTexts.IsNullOrBlank(true))
            {
                destination.OptionTexts = JsonConverter._
                    .FromJsonString<System.Collections.Generic.List<string>>(source.OptionTexts);
            }
        }

        #endregion map on LOAD

        #endregion DataItem
    }
}
