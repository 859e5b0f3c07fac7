/*
 * Caches one task made by a caller-supplied factory and hands out that same task until a time
 * window, measured on the injected clock, has passed. GetOrCreate starts a new task when none is
 * cached or the window is over, stamps the expiry, and attaches continuations. These empty the
 * cache through Clear when the task faults, when it yields an IResult reporting failure, or,
 * unless null results are kept, when it yields null or an empty sequence.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite
{
	public class AbsExpirableTask<TResult>
	{
		protected const TaskContinuationOptions k_opt = TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.OnlyOnRanToCompletion;
		protected const TaskContinuationOptions k_faultOpt = TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.OnlyOnFaulted;

		private readonly TimeSpan m_expiresAfter;
		private readonly IClock m_clock;
		private readonly bool m_keepsNull;
		private DateTime m_expiresOn = DateTimeConverter.DefaultReference;
		private Task<TResult> m_task;

		public AbsExpirableTask(TimeSpan expiresAfter, IClock clock, bool keepsNull = false)
		{
			Check.That<PreCondition>()
				.WithId("201207084746").IsTrue(expiresAfter > TimeSpan.Zero)
				.WithId("201207084811").IsNotNull(clock);

			m_expiresAfter = expiresAfter;
			m_clock = clock;
			m_keepsNull = keepsNull;
		}

		public bool IsExpired
		{
			// The comparison is strict, so at the exact expiry instant the cached task is still
			// served.
			get { return m_clock.UtcNow > m_expiresOn; }
		}

		public void Clear()
		{
			m_task = null;
			m_expiresOn = DateTimeConverter.DefaultReference;
		}

		public Task<TResult> GetOrCreate(Func<Task<TResult>> func)
		{
			Check.That<PreCondition>().WithId("201209161930").IsNotNull(func);

			if (m_task == null || IsExpired)
			{
				var task = m_task = func();
				// Expiry counts from creation, not completion: with a 5-minute window, a task
				// started at 10:00 is replaced by the first call after 10:05.
				m_expiresOn = m_clock.UtcNow.Add(m_expiresAfter);
				// Runs only when the task faults, so a failed task is not handed out again on the
				// next call.
				task.ContinueWith(t =>
				{
					Clear();
				},k_faultOpt);

                task.ContinueWith(t =>
                {
                    // Results that do not implement IResult give null here and fall through to the
                    // null/empty test.
                    var res = t.Result as IResult;
                    if (null != res && !res.Success)
                    {
                        Clear();
                    }
                    else if (!m_keepsNull && this._IsNullOrEmpty(t))
                    {
                        Clear();
                    }
                },k_opt);
				return task;
			}
			return m_task;
		}

        protected bool _IsNullOrEmpty(Task<TResult> task)
        {
            Check.That<PreCondition>().WithId("170829194829").IsNotNull(task);

            // A null result counts as empty; otherwise only an IEnumerable with no elements does,
            // so a non-collection value is never treated as empty.
            if (null == task.Result) return true;

            var enumerable = task.Result as System.Collections.IEnumerable;
            return (null != enumerable) && enumerable.OfType<Object>().IsEmpty();
        }
	}
}
