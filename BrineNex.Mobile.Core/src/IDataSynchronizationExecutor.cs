/*
 * A prioritized unit of sync work that runs against an app-state snapshot and receives a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrineNex.Mobile.Core {
	public enum eExecutorPriority {
		High,
		Medium,
		Low,
		/// <summary>
		/// High, Medium and Low take 0 to 2 implicitly and the explicit values continue from 3, so
		/// NORMAL (5) is numerically above Low.
		/// </summary>
		INVALID = 3,
		MAX = 4,
		NORMAL = 5,
	}

	public interface IDataSynchronizationExecutor {
		eExecutorPriority Priority { get; }
		Task Execute(AppStateSnapshot appState, CancellationToken cancellationToken);
	}
}
