/*
 * Base for queued asynchronous operations: a subclass implements _DoRunAsync, and RunAsync wraps
 * it with an optional start delay, logging and recording of the outcome. Each run ends in one of
 * three states, mirrored on Task through a TaskCompletionSource: success with the subclass result,
 * cancellation with a success result and Cancelled set, or failure with the exception kept. Drop
 * gives the same cancelled outcome to an operation that never ran. Gateway and zone targets are
 * read from the app-state snapshot given at construction, and RemoveFromQueue lets a subclass take
 * matching pending operations out of the queue.
 */
namespace BrineNex.Mobile.Core.Operations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Patterns;
    using UtilsLite.Extensions;
    using BrineNex.Mobile.Entities.Repos;
    using BrineNex.Mobile.Core.Configuration;
    using BrineNex.Mobile.Core.Infrastructure;


    public abstract class AsyncOperationBase : InjectableBase
    {
        protected readonly eOperationId m_id;
        protected readonly AppStateSnapshot m_appState;
        readonly IObjMapper m_objMapper;


        public readonly Injectable<IAsyncOperationQueue> OperationQueue = new Injectable<IAsyncOperationQueue>();


        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();


        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();


        public readonly Injectable<IClock> Clock = new Injectable<IClock>();


        public readonly Injectable<IPredictor> Predictor = new Injectable<IPredictor>();


        protected AsyncOperationBase(eOperationId id, AppStateSnapshot appState)
        {
            // The id must be a defined enum member and the snapshot non-null, because
            // TargetGateway and TargetZone read from it later.
            Check.That<PreCondition>()
                .WithId("150123083436").IsTrue(EnumHelper<eOperationId>.Contains(id))
                .WithId("160414093646").IsNotNull(appState);

            m_id = id;
            m_appState = appState;
            m_objMapper = new Infrastructure.ObjMapper();
        }

        internal void Cancel()
        {
            // A non-cancellable operation ignores the request entirely, so its token is never
            // signalled and it runs to its normal end.
            if (!IsCancellable)
                return;

            Logger.WriteDebug("\"{0}\" operation cancelled".FormatMe(m_id));

            m_cancellationTokenSource.Cancel();
        }

        public async Task RunAsync()
        {
            Logger.WriteDebug("Start {0} async operation".FormatMe(m_id));

            try
            {
                // A zero or negative delay is skipped. A cancel during the wait throws, so the run
                // ends as cancelled without calling _DoRunAsync.
                if (RunDelay > TimeSpan.Zero)
                    await Task.Delay(RunDelay, m_cancellationTokenSource.Token);
                var result = await _DoRunAsync();
                Result = result;

                // Result is set before Task completes, so code awaiting Task can read it.
                m_completionSource.SetResult(Null.Instance);
            }
            // A cancel seen by the operation's own token checks (OperationCanceledException) is a
            // cancel too, as one seen while waiting (TaskCanceledException, derived from it).
            catch (OperationCanceledException)
            {
                // A cancelled run reports a success result with Cancelled true, and Task ends in
                // the Canceled state.
                Cancelled = true;
                Result = ResultInfo.Success();
                m_completionSource.SetCanceled();
            }
            catch (Exception exception)
            {
                // The exception is kept on the operation and managed; then Result reports failure
                // and Task faults with the same exception.
                Exception = exception;

                ExceptionManager.Manage(exception);
                
                Result = ResultInfo.Failure();
                m_completionSource.SetException(exception);
            }
            finally
            {
                // Completed is set on every path, including cancellation and failure.
                Completed = true;

                Logger.WriteDebug("End {0} async operation".FormatMe(m_id));
            }
        }


        /// <summary>
        /// Ends an operation that the queue drops before it ran, as a cancelled run ends.
        /// </summary>
        internal void Drop()
        {
            Cancelled = true;
            Result = ResultInfo.Success();
            Completed = true;
            // Unlike SetCanceled, TrySetCanceled does not throw if the completion source has
            // already finished.
            m_completionSource.TrySetCanceled();
        }

        internal virtual void OnBeforeEnqueue()
        {
        }

        internal virtual void OnAfterEnqueue()
        {
        }

        internal virtual void Undo()
        {
        }

        internal readonly Injectable<ICoreObjMapper> ObjMapper = new Injectable<ICoreObjMapper>();

        internal AsyncOperationBase PreviousOperation { get; set; }

        public virtual bool PerformsSynchronization
        {
            get
            {
                // Only these three ids count as synchronizing, unless a subclass overrides this.
                return Id == eOperationId.SynchronizePlantData ||
                       Id == eOperationId.SynchronizeZoneData ||
                       Id == eOperationId.SynchronizeTimeProg;
            }
        }

        public virtual bool ExplicitlyRequestedByUser
        {
            get { return false; }
        }

        public virtual bool IsCancellable
        {
            get { return true; }
        }

        public virtual bool IsTrackable
        {
            get { return true; }
        }

        public virtual bool HasTargetZone
        {
            get
            {
            // These ids are the operations aimed at a single zone; for every other id TargetZone
            // is null.
            switch (m_id)
            {
                case eOperationId.SetDeroga:
                case eOperationId.SetChTemperature:
                case eOperationId.SetZoneManual:
                case eOperationId.SetZoneAutomatic:
                case eOperationId.SetChTimeProg:
                case eOperationId.SynchronizeZoneData:
                case eOperationId.SynchronizeTimeProg:
                case eOperationId.ReloadHomeData:
                    return true;
            }

            return false;
            }
        }

        /// <summary>
        /// Pending operations with the given id for the same gateway are taken out of the queue
        /// and returned, so the caller can merge them into the one it enqueues.
        /// </summary>
        protected IList<AsyncOperationBase> RemoveFromQueue(eOperationId id)
        {
            // The current operation is excluded, and a match needs both the same id and the same
            // gateway; for example, a pending SetChTemperature for another gateway stays queued.
            return OperationQueue._.RemoveWhere(x => !ReferenceEquals(x, this) && x.Id == id && x.TargetGateway == TargetGateway).ToList();
        }

        /// <summary>
        /// Text appended to a resync mismatch message, naming the value read back and the one
        /// expected.
        /// </summary>
        protected static string _DumpActualAndExcpected<T>(T actual, T expected)
        {
            return " (actual: {0}, expected: {1})".FormatMe(actual, expected);
        }

        /// <summary>
        /// The default is zero, which means RunAsync starts _DoRunAsync at once.
        /// </summary>
        public TimeSpan RunDelay { get; set; }

        public bool CancelRequested
        {
            get { return m_cancellationTokenSource.IsCancellationRequested; }
        }

        public virtual string DebugInfo
        {
            get { return string.Empty; }
        }

        public virtual string AnalitycsEventName
        {
            get { return m_id.ToString(); }
        }

        public IResultInfo<Null> Result { get; private set; }

        public bool Completed { get; private set; }

        public bool Cancelled { get; private set; }

        public Exception Exception { get; private set; }

        public eOperationId Id
        {
            get { return m_id; }
        }

        public override string ToString()
        {
            return m_id.ToString();
        }


        public Task Task
        {
            get { return m_completionSource.Task; }
        }

        public string TargetGateway
        {
            get { return m_appState.CurrentGatewayId; }
        }

        /// <summary>
        /// The zone number is read from the snapshot each time, and only for operations that have a
        /// target zone.
        /// </summary>
        public int? TargetZone
        {
            get
            {
                if (HasTargetZone)
                    return m_appState.CurrentZoneNumber;

                return null;
            }
        }

        protected abstract Task<IResultInfo<Null>> _DoRunAsync();


        protected static readonly TimeSpan SyncDelay = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Subclasses share this source so _DoRunAsync can observe cancellation; Cancel signals it,
        /// and the RunDelay wait listens to it.
        /// </summary>
        protected readonly CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();
        /// <summary>
        /// This backs Task, and RunAsync and Drop complete it.
        /// </summary>
        readonly TaskCompletionSource<Null> m_completionSource = new TaskCompletionSource<Null>();
    }
}
