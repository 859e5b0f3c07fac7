/*
 * Runs queued asynchronous operations one at a time, in enqueue order, on a single long-running
 * loop started by Start and ended by Stop or Dispose. Enqueue adds to the main list and pulses its
 * monitor, which wakes the loop. EnqueueDeferred holds operations with a due time until a timer
 * moves them into the main list. When a run that isn't cancelled fails, every queued operation is
 * undone in reverse order, the waiting ones are dropped and all deferred ones are cleared. Results
 * of trackable operations are reported through events and the failed-operations list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Threading;

namespace BrineNex.Mobile.Core.Operations
{
	public class AsyncOperationQueue : DisposableObject, IAsyncOperationQueue
	{
		/// <summary>
		/// Main queue in enqueue order. The running operation stays at its head until the loop
		/// removes it, and this list's lock is also the monitor that the loop waits on and that
		/// Enqueue and Stop pulse.
		/// </summary>
		readonly List<AsyncOperationBase> m_operations = new List<AsyncOperationBase>();
		/// <summary>
		/// Each entry is paired with its due UTC time from m_clock. The timer moves entries into
		/// m_operations once they are due.
		/// </summary>
		readonly List<Tuple<AsyncOperationBase, DateTime>> m_deferredOperations = new List<Tuple<AsyncOperationBase, DateTime>>();
		/// <summary>
		/// Trackable operations that failed without being cancelled, kept until
		/// ClearFailedTrackableOperations.
		/// </summary>
		readonly List<AsyncOperationBase> m_failedTrackableOperations = new List<AsyncOperationBase>();
		/// <summary>
		/// Started by EnqueueDeferred and stopped by the elapsed handler once no deferred entries
		/// are left.
		/// </summary>
		readonly UtilsLite.Threading.ITimer m_timer = new TimerImpl(1000);
		readonly IAsyncOperationRunner m_asyncOperationRunner;
		readonly IClock m_clock;
		bool m_processing;
		AsyncOperationBase m_currentOperation;
		bool m_quit;
		bool m_running;
		bool m_handlingTimerElapsed;

		public AsyncOperationQueue (IAsyncOperationRunner asyncOperationRunner, IClock clock)
		{
			Check.That<PreCondition>().WithId("160429123435").IsNotNull(asyncOperationRunner)
				.WithId("160502085433").IsNotNull(clock);
			m_asyncOperationRunner = asyncOperationRunner;
			m_clock = clock;
			m_timer.Elapsed += _Handle_Timer_Elapsed;
		}

		/// <summary>
		/// Each pass takes the head operation, gives it the previously run operation as
		/// PreviousOperation, awaits the runner, then removes it, so no two operations run at once.
		/// </summary>
		async void _Process ()
		{
			Logger.WriteDebug("AsyncOperationQueue processing started");

			AsyncOperationBase previousOperation = null;
			while (!m_quit)
			{
				AsyncOperationBase operation;
				lock (m_operations)
				{
					// Monitor.Wait releases the lock while waiting, so Enqueue can add and pulse.
					// The loop also waits while the previous run is still marked in progress.
					while (!m_quit && (m_operations.Count == 0 || m_processing))
					{
						Monitor.Wait(m_operations);
					}
					// continue returns to the outer while, which then ends because m_quit is set.
					if (m_quit)
						continue;
					// After monitor reacquired the lock, check again, make sure that the state of op queue not changed
					m_processing = true;
					// The head is read but left in the list, so PendingOperations and
					// AnyPendingOperations still count the running one.
					operation = m_operations.First();
					m_currentOperation = operation;
				}

				operation.PreviousOperation = previousOperation;
				await m_asyncOperationRunner
					.RunAsync(operation);
				// Handle operation result
				if (!operation.Cancelled && !operation.Result.Success)
				{
					AsyncOperationBase[] dropped;
					// Undo all operations
					lock (m_operations)
					{
						// The order goes from newest to oldest, so later changes are rolled back
						// before earlier ones; with [A running, B, C], Undo runs on C, then B,
						// then A.
						m_operations.AsEnumerable().Reverse().Each((op) => op.Undo());
						dropped = m_operations.Where((op) => !ReferenceEquals(op, m_currentOperation)).ToArray();
						// Only the failed operation is left, and the removal step below takes it
						// out.
						m_operations.RemoveWhere((op) => !ReferenceEquals(op, m_currentOperation));
					}
					// The waiting operations never run: each ends cancelled, so whoever awaits one
					// (a screen's loading overlay waiting for its reload) goes on.
					dropped.Each((op) => op.Drop());
					// Remove all deferred operations
					lock (m_deferredOperations)
					{
						m_deferredOperations.Clear();
					}
				}
				// Remove operation from queue.
				lock (m_operations)
				{
					// RemoveAt(0) relies on the running operation still being the head; every
					// other removal path skips m_currentOperation.
					if (m_operations.Any())
					{
						m_operations.RemoveAt(0);
						m_currentOperation = null;
						_RaisePendingOperationsChangedAsync();
					}
				}
				// Clearing the flag and pulsing lets the wait condition pass for the next head.
				m_processing = false;
				lock (m_operations)
				{
					Monitor.PulseAll(m_operations);
				}
				previousOperation = operation;
				// Only trackable operations are added to the failed list, set
				// LastCompletedOperation and raise OperationCompleted; other operations finish
				// without any notification.
				if (operation.IsTrackable)
				{
					if (!operation.Cancelled && !operation.Result.Success)
					{
						lock (m_failedTrackableOperations)
							m_failedTrackableOperations.Add(operation);
						TrackableOperationFailed?.Invoke(this, new EventArgs<AsyncOperationBase>(operation));
					}
					// Raise event that we have completed execution of an operation
					LastCompletedOperation = operation;
					if (OperationCompleted != null)
						OperationCompleted(this, new EventArgs<AsyncOperationBase>(operation));
				}
			}

			m_running = false;
			Logger.WriteDebug("AsyncOperationQueue processing stopped");
		}

		/// <summary>
		/// The handlers run on a separate task, so they execute outside the caller's lock and the
		/// caller doesn't wait for them.
		/// </summary>
		void _RaisePendingOperationsChangedAsync ()
		{
			Task
				.Factory
				.StartNew(() =>
				{
					if (PendingOperationsChanged != null)
						PendingOperationsChanged(this, EventArgs.Empty);
				})
				;
		}

		/// <summary>
		/// Moves every deferred operation whose due time has passed into the main queue. A tick
		/// that arrives while the flag is set returns at once.
		/// </summary>
		void _Handle_Timer_Elapsed (object sender, EventArgs e)
		{
			lock (m_timer)
			{
				if (m_handlingTimerElapsed)
					return;
			}

			try
			{
				Tuple<AsyncOperationBase, DateTime>[] operations;

				m_handlingTimerElapsed = true;

				var now = m_clock.UtcNow;
				lock (m_deferredOperations)
				{
					// With now at 5 s and entries due at 7 s, 3 s and 1 s, the entries due at 1 s
					// and 3 s are taken in that order, and the one due at 7 s stays.
					operations = m_deferredOperations
						.Where((t) => t.Item2 <= now)
						.OrderBy((t) => t.Item2)
						.ToArray();

// ReSharper disable once UnusedVariable
					var twoManyPattern = operations.Any();

					m_deferredOperations
						.RemoveWhere((t) => t.Item2 <= now);

					if (m_deferredOperations.IsEmpty())
					{
						m_timer.Stop();
					}
				}

				// Enqueue runs after the deferred lock is released, so this handler never holds
				// both locks at once.
				operations.Each((t) => Enqueue(t.Item1));
			}
			finally
			{
				m_handlingTimerElapsed = false;
			}
		}

		public void CancelPendingOperations()
		{
			// Deferred operations are discarded without Cancel being called on them.
			lock (m_deferredOperations)
			{
				m_deferredOperations.Clear();
			}
			lock (m_operations)
			{
				m_operations.Each((x) =>
				{
					x.Cancel();
				});
				// Every queued operation is told to cancel, but only cancellable ones are dropped;
				// the rest stay queued and still run. The running one stays at the head until the
				// processing loop removes it.
				m_operations.RemoveWhere((x) => x.IsCancellable && !ReferenceEquals(x, m_currentOperation));
				_RaisePendingOperationsChangedAsync();
			}
		}

		[Pure]
		public IEnumerable<AsyncOperationBase> PendingOperations ()
		{
			// Returns a snapshot: the main queue first, running head included, then the deferred
			// operations in insertion order rather than due order.
			AsyncOperationBase[] operations;
			lock (m_operations)
			{
				operations = m_operations
					.ToArray();
			}

			AsyncOperationBase[] deferredOperations;
			lock (m_deferredOperations)
			{
				deferredOperations = m_deferredOperations
					.Select(t => t.Item1)
					.ToArray();
			}

			return operations.Concat(deferredOperations);
		}

		public AsyncOperationBase LastCompletedOperation { get; private set; }

		public event EventHandler<EventArgs<AsyncOperationBase>> OperationCompleted;

		/// <summary>
		/// Raised when a trackable operation fails, before OperationCompleted.
		/// </summary>
		public event EventHandler<EventArgs<AsyncOperationBase>> TrackableOperationFailed;

		public void Enqueue (AsyncOperationBase operation)
		{
			Check.That<PreCondition>().WithId("150123083705").IsNotNull(operation);

			lock (m_operations)
			{
				// Both hooks run under the lock, so they see the list as it is just before and
				// just after the add.
				operation.OnBeforeEnqueue();
				m_operations.Add(operation);
				operation.OnAfterEnqueue();
				var sb = new StringBuilder();
				sb.AppendLine("AsyncOperationQueue content:");
				m_operations.Each((op) => sb.AppendLine(op.ToString()));
				Logger.WriteDebug(sb.ToString());

				_RaisePendingOperationsChangedAsync();
				// Wakes the processing loop if it is waiting on an empty queue.
				Monitor.PulseAll(m_operations);
			}
		}

		public void EnqueueDeferred (AsyncOperationBase operation, TimeSpan delay)
		{
			Check.That<PreCondition>().WithId("160502085911").IsNotNull(operation);

			// A zero or negative delay skips the timer and queues the operation at once.
			if (delay <= TimeSpan.Zero)
			{
				Enqueue(operation);
				return;
			}

			lock (m_deferredOperations)
			{
				var scheduledTime = m_clock.UtcNow.Add(delay);
				m_deferredOperations.Add(new Tuple<AsyncOperationBase, DateTime>(operation, scheduledTime));
				// Starting the timer only when it is disabled keeps a single timer for any number
				// of deferred entries.
				if (!m_timer.Enabled)
				{
					m_timer.Start();
				}
			}
		}

		public event EventHandler PendingOperationsChanged;

		/// <summary>
		/// Returns every matching deferred operation. A matching running operation is only
		/// cancelled but is still returned. Matching queued operations that aren't cancellable are
		/// neither removed nor returned.
		/// </summary>
		public IEnumerable<AsyncOperationBase> RemoveWhere (Func<AsyncOperationBase, bool> predicate)
		{
			Check.That<PreCondition>().WithId("150831100611").IsNotNull(predicate);

			var removedOperations = new List<AsyncOperationBase>();

			lock (m_deferredOperations)
			{
				removedOperations.AddRange(m_deferredOperations
					.Select(tuple => tuple.Item1)
					.Where(predicate));
				m_deferredOperations
					.RemoveWhere((t) => predicate(t.Item1));
			}

			lock (m_operations)
			{
				var currentOp = m_currentOperation;
				if (currentOp != null)
				{
					if (predicate(currentOp))
					{
						removedOperations.Add(currentOp);
						currentOp.Cancel();
					}
				}
				// The copy lets the loop below remove from m_operations while it iterates.
				var ops = m_operations
					.Where((op) => !ReferenceEquals(op, m_currentOperation) && predicate(op))
					.ToArray();
				ops.Each((op) =>
				{
					if (!op.IsCancellable)
						return;
					op.Cancel();
					m_operations.Remove(op);
					removedOperations.Add(op);
				});
			}

			return removedOperations;
		}

		/// <summary>
		/// Takes out the latest waiting operation of the same kind for the same gateway and zone,
		/// so only the newest of repeated changes is sent. The running one is never taken out.
		/// </summary>
		public bool TryRemoveLastOperationSameAs (AsyncOperationBase operation)
		{
			Check.That<PreCondition>().WithId("170905101512").IsNotNull(operation);

			lock (m_operations)
			{
				// Matches by exact runtime type plus target gateway and zone, and excludes the
				// operation passed in.
				var sameOp = m_operations.LastOrDefault(op => !ReferenceEquals(op, operation) &&
				                                             !ReferenceEquals(op, m_currentOperation) &&
				                                             op.IsCancellable &&
				                                             op.GetType() == operation.GetType() &&
				                                             op.TargetGateway == operation.TargetGateway &&
				                                             op.TargetZone == operation.TargetZone);
				if (sameOp == null)
					return false;
				sameOp.Cancel();
				m_operations.Remove(sameOp);
				_RaisePendingOperationsChangedAsync();
				return true;
			}
		}

		public IEnumerable<AsyncOperationBase> FailedTrackableOperations ()
		{
			lock (m_failedTrackableOperations)
				return m_failedTrackableOperations.ToArray();
		}

		public void ClearFailedTrackableOperations ()
		{
			lock (m_failedTrackableOperations)
				m_failedTrackableOperations.Clear();
		}

		/// <summary>
		/// Processing runs on a LongRunning task. A call made while the loop is already running
		/// only resets m_quit.
		/// </summary>
		public void Start ()
		{
			lock (m_operations)
			{
				// Setting m_quit back to false lets a stopped queue start again, and keeps a loop that
				// is still finishing its operation after Stop running.
				m_quit = false;
				if (m_running)
					return;
				m_running = true;
				Task.Factory.StartNew(_Process, TaskCreationOptions.LongRunning);
			}
		}

		public void Stop ()
		{
			lock (m_operations)
			{
				// ReSharper disable once RedundantAssignment
				m_quit = true;
				// The pulse wakes a waiting loop so it sees m_quit. A loop that is mid-run stops
				// after its current operation, and Stop doesn't wait for that.
				Monitor.PulseAll(m_operations);
			}
		}

		public bool Running
		{
			get { return m_running; }
		}

		public bool AnyPendingOperations ()
		{
			bool hasPendingOperations;
			lock (m_operations)
			{
				// The main queue is checked first, and each lock is taken in turn rather than both
				// together.
				hasPendingOperations = m_operations.Any();
			}
			if (hasPendingOperations)
				return true;

			lock (m_deferredOperations)
			{
				return m_deferredOperations.Any();
			}
		}

		public bool AnyPendingOperations (Func<AsyncOperationBase, bool> predicate)
		{
			Check.That<PreCondition>().WithId("160505060847").IsNotNull(predicate);

			bool hasPendingOperations;
			lock (m_operations)
			{
				hasPendingOperations = m_operations.Any(predicate);
			}
			if (hasPendingOperations)
				return true;

			lock (m_deferredOperations)
			{
				// The predicate is applied to the deferred operation, not to its due time.
				return m_deferredOperations.Any(t => predicate(t.Item1));
			}
		}

		protected override void _DoDispose(bool disposing)
		{
			if (disposing)
			{
				// Cancellation runs first, then m_quit is set for the processing loop to check.
				CancelPendingOperations();
				// ReSharper disable once RedundantAssignment
				m_quit = true;
			}
		}
	}
}
