/*
 * Defines the SQLite row for one blocking error reported by a gateway, kept in the BlockingErrors
 * table and keyed by a string Key.
 */
using BrineNex.Mobile.Entities;
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords {
    [Table("BlockingErrors")]
    public class BlockingErrorRecord : DbRecordBase {
        #region Properties

        [PrimaryKey]
        public string Key { get; set; }
        public string GatewayId { get; set; }

        /// <summary>
        /// Time of the error, held in UTC as a 64-bit integer.
        /// </summary>
        public long UtcTimestampAsInt64 { get; set; }
        public int FaultIndex { get; set; }
        public int Multiplicity { get; set; }
        public string FaultCode { get; set; }
        public int Priority { get; set; }
        public string ErrorDescription { get; set; }

        #endregion
    }
}
