/*
 * Database entity for one zone of a gateway, keyed by a composite string that the GatewayId and
 * ZoneNumber setters keep in sync. It carries the zone's display name, sensor, geofence and
 * visibility flags, and its virtual-zone settings, which Clone copies deeply.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;


namespace BrineNex.Mobile.Entities
{

    public class Zone : IEntity, IValidatable, ICloneable, IZone
    {
        public string Key { get; set; }

        /// <summary>
        /// Trims the gateway id and treats null as empty, e.g. (" gw1 ", 2) gives "gw1|2".
        /// </summary>
        public static string MakeKey(string gatewayId, int zoneNumber)
        {
            return (gatewayId ?? String.Empty).Trim() + "|" + zoneNumber;
        }

        public const int None = -1;

        string m_gatewayId;

        int m_zoneNumber;
   
        /// <summary>
        /// Called by both setters, so the key always reflects whichever property was set last.
        /// </summary>
        void _UpdateKey()
        {
            Key = MakeKey(GatewayId, ZoneNumber);
        }

        public string GatewayId
        {
            get { return m_gatewayId; }
            set
            {
                m_gatewayId = value;
                _UpdateKey();
            }
        }

        public int ZoneNumber
        {
            get { return m_zoneNumber; }
            set
            {
                m_zoneNumber = value;
                _UpdateKey();
            }
        }

        public string Name { get; set; }

        public bool HasRoomSensor { get; set; }

        public bool GeofenceDerogaEnabled { get; set; }

        public bool IsVirtual { get; set; }

        public VirtualZoneInfo VirtualInfo { get; set; }

        public bool IsHidden { get; set; }

        /// <summary>
        /// A non-blank name gives the trimmed name followed by the number in parentheses, e.g.
        /// "Kitchen (2)". Otherwise defaultFormat is filled with the number.
        /// </summary>
        public string FullNameOrDefault(string defaultFormat)
        {
            Check.That<PreCondition>().WithId("180514161850").IsNotNullOrEmpty(defaultFormat);
            if (!Name.IsNullOrBlank())
            {
                return Name.Trim() + " ({0})".FormatMe(ZoneNumber);
            }
            return defaultFormat.FormatMe(ZoneNumber);
        }

        /// <summary>
        /// Allows zones 1..6, a wider range than the 1..3 that VirtualZonesHelper.KnobDataItem
        /// accepts.
        /// </summary>
        public void Validate()
        {
            Check.That<Invariant>()
                .WithId("710201001013").IsNotNullOrEmpty(GatewayId)
                .WithId("710201001014").IsTrue((ZoneNumber >= 1) && (ZoneNumber <= 6));
        }

        object IEntity.PrimaryKey
        {
            get { return Key; }
        }

        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Key is assigned after both setters have run, so the clone ends up with the source's
        /// stored key.
        /// </summary>
        public object Clone()
        {
            return new Zone
            {
                GatewayId = this.GatewayId,
                HasRoomSensor = this.HasRoomSensor,
                Name = this.Name,
                LastUpdate = this.LastUpdate,
                ZoneNumber = this.ZoneNumber,
                GeofenceDerogaEnabled = this.GeofenceDerogaEnabled,
                Key = this.Key, 
                VirtualInfo = this.VirtualInfo.CloneMe(),
                IsVirtual = this.IsVirtual,
                IsHidden = this.IsHidden
            };
        }
    }
}
