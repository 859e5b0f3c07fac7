using System;
using System.Collections.Generic;
using UtilsLite;

namespace BrineNex.Mobile.Core.Operations
{
	/// <summary>
	/// The queue runs asynchronous operations and can hold deferred ones; it must be disposed when
	/// no longer needed.
	/// </summary>
	public interface IAsyncOperationQueue : IDisposable
	{
		void CancelPendingOperations();

		IEnumerable<AsyncOperationBase> PendingOperations();

		AsyncOperationBase LastCompletedOperation { get; }

		event EventHandler<EventArgs<AsyncOperationBase>> OperationCompleted;

		event EventHandler<EventArgs<AsyncOperationBase>> TrackableOperationFailed;

		void Enqueue(AsyncOperationBase operation);

		/// <summary>
		/// The operation joins the queue only after the delay.
		/// </summary>
		void EnqueueDeferred(AsyncOperationBase operation, TimeSpan delay);

		event EventHandler PendingOperationsChanged;

		/// <summary>
		/// Returns the operations that were removed, so callers can see what was dropped.
		/// </summary>
		IEnumerable<AsyncOperationBase> RemoveWhere(Func<AsyncOperationBase, bool> predicate);

		/// <summary>
		/// Drops the latest waiting operation of the same kind and target as the given one.
		/// </summary>
		bool TryRemoveLastOperationSameAs(AsyncOperationBase operation);

		/// <summary>
		/// Trackable operations that failed, oldest first, kept until cleared.
		/// </summary>
		IEnumerable<AsyncOperationBase> FailedTrackableOperations();

		void ClearFailedTrackableOperations();

		void Start();

		void Stop();

		bool Running { get; }

		bool AnyPendingOperations();

		/// <summary>
		/// Lets a caller test for a matching pending operation, for example one of the same kind,
		/// before adding another.
		/// </summary>
		bool AnyPendingOperations(Func<AsyncOperationBase, bool> predicate);
	}
}
