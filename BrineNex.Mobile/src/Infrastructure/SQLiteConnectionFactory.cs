/*
 * Creates SQLite connections for one database path fixed at construction; each Create call returns
 * a new SQLiteConn on that path.
 */
using SQLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Infrastructure
{
    public class SQLiteConnectionFactory : ISQLiteConnectionFactory
    {
        #region [  Fields  ]

        private readonly string m_dbPath;

        #endregion

        #region [  Construction  ]

        public SQLiteConnectionFactory(string dbPath)
        {
            // Rejects a null or empty path before it is stored.
            Check.That<PreCondition>().WithId("710201001226").IsNotNullOrEmpty(dbPath);

            m_dbPath = dbPath;
        }

        #endregion
        #region [  ISQLiteConnectionFactory members  ]

        public ISQLiteConnection Create()
        {
            return new SQLiteConn(m_dbPath);
        }

        #endregion
    }
}
