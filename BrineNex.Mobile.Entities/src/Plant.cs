/*
 * Describes a gateway installation as a repository entity keyed by GatewayId. It adds system-type
 * shortcuts, local time computed from a minute offset from UTC, a display-name fallback and a copy
 * method.
 */
using System;
using SQLite.Repos;
using BrineNex.Common.UnitOfMeasures;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
    public class Plant : IValidatable, IEntity, ICloneable
    {
        public const string OwnedByNobody = "__NOBODY__";
        public string GatewayId { get; set; }
        public string Name { get; set; }
        public string GatewaySerial { get; set; }
        public string GatewayFwVersion { get; set; }
        public void Validate()
        {
            // The chained checks require a non-empty GatewayId. SystemType and LinkType must be
            // defined members of their enums, so a number cast outside the enum fails validation.
            Check.That<Invariant>()
                .WithId("710201001008").IsNotNullOrEmpty(GatewayId)
                .WithId("160418114607").IsTrue(EnumHelper<eGwSystemType>.Contains(SystemType))
                .WithId("160418114646").IsTrue(EnumHelper<eGwLinkType>.Contains(LinkType));
        }

        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public DateTime LastUpdate { get; set; }
        public Location Location { get; set; }
        public eGwSystemType SystemType { get; set; }
        public bool IsGalileo
        {
            get
            {
                return SystemType == eGwSystemType.Galileo1 || SystemType == eGwSystemType.Galileo2;
            }
        }
        public bool IsGalevo
        {
            get
            {
                return SystemType == eGwSystemType.Galevo;
            }
        }
        public bool IsGalevoOrGalileo
        {
            get
            {
                // True for Galevo, Galileo1 or Galileo2.
                return IsGalevo || IsGalileo;
            }
        }
        public bool IsBsb
        {
            get
            {
                return SystemType == eGwSystemType.Bsb;
            }
        }
        /// <summary>
        /// The offset from UTC in minutes, added by LocalTime. For example, 90 shifts 10:00 UTC to
        /// 11:30 local.
        /// </summary>
        public int UtcOffset { get; set; }

        public DateTime LocalTime(IClock clock)
        {
            Check.That<PreCondition>().WithId("151014123117").IsNotNull(clock);
            // Adds UtcOffset minutes to the clock's UTC time and marks the result Unspecified, so
            // later conversions treat it as neither UTC nor machine-local time. A null clock fails
            // the precondition.
            return clock.UtcNow.Add(TimeSpan.FromMinutes(UtcOffset)).ToKind(DateTimeKind.Unspecified);
        }

        public DateTime LocalTime(DateTime utcTime)
        {
            // Same conversion for a given time, with no null check because DateTime is a value
            // type. The input's Kind is not inspected.
            return utcTime.Add(TimeSpan.FromMinutes(UtcOffset)).ToKind(DateTimeKind.Unspecified);
        }
        public eGwLinkType LinkType { get; set; }

        public string NameOrDefault()
        {
            // A null or blank Name falls back to GatewaySerial, which may itself be null.
            // Otherwise the name is returned trimmed.
            return Name.IsNullOrBlank(true) ? GatewaySerial : Name.Trim();
        }

        public eTimeProgKind LastUsedTimeProg { get; set; }

        public eWeatherProvider WeatherProvider { get; set; }

        public bool TeleControlledByGuest { get; set; }

        public eMeasurementSystem MeasurementSystem { get; set; }

        public int MqttApiVersion { get; set; }

        public string Owner { get; set; }
        public DateTime? CustomLogExpiresOn { get; set; }

        #region ICloneable

        public object Clone()
        {
            // Location is copied through CloneMe; the other values are assigned directly.
            return new Plant
            {
                GatewaySerial = GatewaySerial,
                GatewayId = GatewayId,
                GatewayFwVersion = GatewayFwVersion,
                LastUpdate = LastUpdate,
                LastUsedTimeProg = LastUsedTimeProg,
                LinkType = LinkType,
                Location = Location.CloneMe(),
                Name = Name,
                SystemType = SystemType,
                UtcOffset = UtcOffset,
                WeatherProvider = WeatherProvider,
                TeleControlledByGuest = TeleControlledByGuest,
                MeasurementSystem = MeasurementSystem,
                MqttApiVersion = MqttApiVersion,
                Owner = Owner,
                CustomLogExpiresOn = CustomLogExpiresOn
            };
        }
        #endregion
    }
}
