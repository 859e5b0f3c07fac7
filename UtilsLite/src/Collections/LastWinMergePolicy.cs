using System;

namespace UtilsLite.Collections
{
    /// <summary>
    /// Of two versions of one item, keeps the one modified last; on a tie, the right one.
    /// </summary>
    public class LastWinMergePolicy<TContent, TId, TTimestam> : IMergePolicy<TContent, TId, TTimestam>
        where TTimestam : IComparable<TTimestam>
    {
        public IMergeableItem<TContent, TId, TTimestam> Merge(IMergeableItem<TContent, TId, TTimestam> left,
                                                              IMergeableItem<TContent, TId, TTimestam> right)
        {
            return left.ModifiedOn.CompareTo(right.ModifiedOn) > 0 ? left : right;
        }
    }
}
