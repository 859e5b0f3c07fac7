/*
 * Base class that adds a LastUpdate column to each record.
 */
using System;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords {
    public class DbRecordBase {
        #region Properties

        public DateTime LastUpdate { get; set; }

        #endregion
    }
}
