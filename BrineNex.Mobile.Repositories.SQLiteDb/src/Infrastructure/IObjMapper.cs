/*
 * Declares mapping a source object onto a supplied destination object.
 */
namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
    internal interface IObjMapper
    {
        TDestination Map<TSource, TDestination>(TSource source, TDestination destination);
    }
}
