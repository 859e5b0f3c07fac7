/*
 * Defines the ZoneData table row that caches one heating zone of a gateway, with its mode, its
 * room temperatures, its setpoint ranges and the Deroga fields.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords {
    [Table("ZoneData")]
    public class ZoneDataRecord : DbRecordBase {
        #region Properties

        /// <summary>
        /// Key is the primary key, while GatewayId and ZoneNumber are plain columns, so every zone
        /// of the same gateway needs its own distinct Key.
        /// </summary>
        [PrimaryKey]
        public string Key { get; set; }
        public string GatewayId { get; set; }
        public int ZoneNumber { get; set; }

        public eZoneMode Mode { get; set; }
        public string AllowedModes { get; set; }
        public double RoomTemp { get; set; }
        public double DesiredRoomTemp { get; set; }

        public double ComfortTemp_Min { get; set; }
        public double ComfortTemp_Max { get; set; }
        public double ComfortTemp_Value { get; set; }
        public double EconomyTemp_Min { get; set; }
        public double EconomyTemp_Max { get; set; }
        public double EconomyTemp_Value { get; set; }

        public bool HeatRequest { get; set; }
        public bool Deroga_Enabled { get; set; }
        /// <summary>
        /// Expiry time of the Deroga state.
        /// </summary>
        public DateTime Deroga_ExpiresOn { get; set; }
        public double Deroga_Temperature { get; set; }

        public bool FromBsd { get; set; }

        #endregion
    }
}
