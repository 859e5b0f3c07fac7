/*
 * Lists a plant's stored sequences by gateway id, either all of them or narrowed to one
 * eSequencePeriod or to a set of eSequenceKind values.
 */
using SQLite.Repos;
using System.Collections.Generic;

namespace BrineNex.Mobile.Entities.Repos
{
    /// <summary>
    /// Provides access to the <c>Sequence</c> table.
    /// </summary>
    public interface ISequenceRepository : IRepository<Sequence>
    {
        IList<Sequence> Where(string gatewayId);
        IList<Sequence> Where(string gatewayId, eSequencePeriod period);
        IList<Sequence> Where(string gatewayId, IEnumerable<eSequenceKind> kinds);
    }
}
