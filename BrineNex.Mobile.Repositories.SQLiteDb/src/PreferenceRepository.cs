/*
 * Keeps Preference entities through the shared repository base, keyed by the record Id, and treats
 * the record stored under the key "Default" as the one preference set. Reading it falls back to a
 * new Preference, and signing out calls RemoveAll only when that record exists.
 */
using UtilsLite.Diagnostics;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    ///Thread-safe and Repository-pattern-compliant class used to access Preference entities.
    internal class PreferenceRepository : RepositoryBase<Preference, PreferenceRecord>, IPreferenceRepository
    {
        internal PreferenceRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock) :
            base(database, objMapper, clock)
        {
        }

        #region RepositoryBase impl

        /// <summary>
        /// The base class uses this value as the record's primary key, and it is the Id column that
        /// GetDefault and SignOut look up as "Default".
        /// </summary>
        protected override object _DoGetPrimaryKey(PreferenceRecord record)
        {
            return record.Id;
        }

        #endregion //RepositoryBase impl

        #region IPreferenceRepository impl

        public Preference GetDefault()
        {
            var ret = TryGet("Default");
            // A missing default is not an error: callers get a new Preference that is not saved
            // here.
            return ret != null ? ret : new Preference();
        }

        public void SignOut()
        {
            var pref = TryGet("Default");
            if (pref == null)
            {
                return;
            }

            // When there is no default record the method returns early and any other stored
            // records stay.
            RemoveAll();
        }

        #endregion //IPreferenceRepository impl
    }
}
