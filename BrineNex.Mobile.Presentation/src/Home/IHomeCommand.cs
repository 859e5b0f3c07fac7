/*
 * Home command that also builds async operations and flags whether write access is needed.
 */
using BrineNex.Mobile.Core.Operations;

namespace BrineNex.Mobile.Presentation.Home
{
    public interface IHomeCommand : ICommand<eHomeCmdId>, IAsyncOperationFactory
    {
        bool RequiresWriteAccess { get; }
    }
}
