/*
 * Maps a source object onto a supplied destination object.
 */
namespace SQLite.Repos
{
    public interface ISQLiteObjMapper
    {
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }
}
