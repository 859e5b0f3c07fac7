namespace SQLite.Repos
{
    /// <summary>
    /// A datastore that hands its open SQLite connection to the repositories built on it.
    /// </summary>
    public interface ISQLiteConnectionProvider
    {
        ISQLiteConnection Connection { get; }
    }
}
