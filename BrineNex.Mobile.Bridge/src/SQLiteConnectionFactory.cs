/*
 * Builds SQLite connections for one database path, which is fixed at construction and must not be
 * empty.
 */
#region Using Directives

using SQLite;
using UtilsLite.Diagnostics;



#endregion

namespace BrineNex.Mobile.Bridge
{
    public class SQLiteConnectionFactory : ISQLiteConnectionFactory
    {
        #region Fields

        private readonly string m_dbPath;

        #endregion


        #region Construction

        public SQLiteConnectionFactory(string dbPath)
        {
            Check.That<PreCondition>().WithId("710201001226").IsNotNullOrEmpty(dbPath);

            m_dbPath = dbPath;
        }

        #endregion


        #region ISQLiteConnectionFactory Members

        /// <summary>
        /// Each call builds a new connection over the same path; none is cached or shared between
        /// callers.
        /// </summary>
        public ISQLiteConnection Create()
        {
            return new SQLiteConn(m_dbPath);
        }

        #endregion
    }
}
