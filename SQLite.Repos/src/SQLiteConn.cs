namespace SQLite
{
    /// <summary>
    /// Connection on one database file, which is created when missing.
    /// </summary>
    public class SQLiteConn : SQLiteConnection
    {
        public SQLiteConn(string databasePath)
            : base(databasePath)
        {
        }
    }
}
