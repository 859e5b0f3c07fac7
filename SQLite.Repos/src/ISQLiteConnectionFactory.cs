/*
 * Creates new SQLite connections for callers to use.
 */
namespace SQLite
{
    public interface ISQLiteConnectionFactory
    {
        ISQLiteConnection Create();
    }
}
