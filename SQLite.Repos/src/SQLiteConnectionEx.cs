using System.Collections.Generic;

namespace SQLite
{
    /// <summary>
    /// The forms in which the repositories read a table: Query for a query to narrow with
    /// Where/OrderBy (run as SQL), All for every row.
    /// </summary>
    public static class SQLiteConnectionEx
    {
        public static TableQuery<T> Query<T>(this ISQLiteConnection connection) where T : new()
        {
            return connection.Table<T>();
        }

        public static IEnumerable<T> All<T>(this ISQLiteConnection connection) where T : new()
        {
            return connection.Table<T>();
        }
    }
}
