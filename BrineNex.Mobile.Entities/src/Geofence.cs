/*
 * Records one geofence event for a gateway, keyed by gateway id plus the event timestamp. The
 * GatewayId and Timestamp setters both rebuild Key, so events for one gateway are told apart only
 * by their exact time.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class Geofence : IEntity, IValidatable
    {
        private string m_gatewayId;
        private DateTime m_timestamp;

        public string Key { get; set; }

        /// <summary>
        /// Requires a non-empty gateway id; Event and LastUpdate are not checked.
        /// </summary>
        public void Validate()
        {
            Check.That<Invariant>()
                 .WithId("180222170230").IsNotNullOrEmpty(GatewayId)
                 .WithId("180222170301").IsNotNull(m_timestamp);
        }

        object IEntity.PrimaryKey
        {
            get { return Key; }
        }

        public DateTime LastUpdate { get; set; }

        public string GatewayId
        {
            get { return m_gatewayId; }
            set
            {
                m_gatewayId = value;
                _UpdateKey();
            }
        }

        public DateTime Timestamp
        {
            get { return m_timestamp; }
            set
            {
                m_timestamp = value;
                _UpdateKey();
            }
        }

        public eGeofenceEvent Event { get; set; }

        /// <summary>
        /// Called from both setters, so Key tracks the latest combination of id and time.
        /// </summary>
        private void _UpdateKey()
        {
            Key = MakeKey(GatewayId, Timestamp);
        }

        /// <summary>
        /// Uses Ticks instead of a formatted date so the key keeps full precision and does not
        /// depend on culture, e.g. id "gw1" with DateTime.MinValue gives "gw1|0".
        /// </summary>
        public static string MakeKey(string gatewayId, DateTime timestamp)
        {
            return "{0}|{1}".InvariantFormat((gatewayId ?? String.Empty).Trim(), timestamp.Ticks);
        }
    }
}
