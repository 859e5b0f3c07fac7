namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
    /// <summary>
    /// Maps entities to database records and back; the repositories of this database are built on it.
    /// </summary>
    public interface ISqlObjMapper : SQLite.Repos.ISQLiteObjMapper
    {
    }
}
