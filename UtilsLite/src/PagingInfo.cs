/*
 * Describes one page as a skip and take window that can step forward; TotalCount comes from the
 * caller.
 */
using UtilsLite.Diagnostics;

namespace UtilsLite
{
	namespace Collections
	{
		public class PagingInfo
		{
			public static readonly PagingInfo TopOne = new PagingInfo(0, 1);

			private readonly int m_skip;
			private readonly int m_take;

			public PagingInfo(int skip, int take)
			{
				Check.That<PreCondition>().WithId("710102000239").IsTrue(skip >= 0);
				Check.That<PreCondition>().WithId("710102000240").IsTrue(take > 0);

				m_skip = skip;
				m_take = take;
			}

			public int Take
			{
				get { return m_take; }
			}

			public int Skip
			{
				get { return m_skip; }
			}

			public long TotalCount { get; set; }

			/// <summary>
			/// TotalCount is not carried over; skip 20, take 10 gives skip 30, take 10.
			/// </summary>
			public PagingInfo Next()
			{
				return new PagingInfo(Skip + Take, Take);
			}

			public bool MoreData
			{
				// With TotalCount 25, skip 10, take 10 gives 25 > 20, true; skip 20 gives false;
				// an unset TotalCount of 0 gives false.
				get { return TotalCount > Skip + Take; }
			}
		}
	}
}
