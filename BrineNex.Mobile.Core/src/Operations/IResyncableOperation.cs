/*
 * An operation that reports whether it can resync and builds that follow-up operation as an
 * Option, which may be None.
 */
using UtilsLite;

#region Imports

#endregion

namespace BrineNex.Mobile.Core.Operations {
    public interface IResyncableOperation {
        bool CanResync { get; }

        Option<AsyncOperationBase> CreateResyncOperation();
    }
}
