/*
 * Runs one AsyncOperationBase and returns a Task that callers can await until it ends.
 */
using System.Threading.Tasks;

namespace BrineNex.Mobile.Core.Operations
{
	public interface IAsyncOperationRunner
	{
		Task RunAsync(AsyncOperationBase operation);
	}
}
