/*
 * Hands out increasing request codes from one shared static counter, starting at 1. When the
 * counter reaches int.MaxValue it is reset to 0 first, so the next code is 1 again.
 */
using System.Threading;

namespace BrineNex.Mobile.Infrastructure
{
	internal static class RequestCodeGen
	{
		//======================================================================
		//   Private Data Members
		//======================================================================
		private static int ms_lastRequestCode;

		//======================================================================
		//   Public Methods
		//======================================================================
		public static int Next()
		{
			Interlocked.CompareExchange(ref ms_lastRequestCode, 0, int.MaxValue);
			Interlocked.Increment(ref ms_lastRequestCode);
			return ms_lastRequestCode;
		}
	}
}
