/*
 * Extension helpers for AsyncOperationBase: null-tolerant cancellation and type checks, and fluent
 * setters that store a run delay on the operation and return it for chaining.
 */
using System;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Operations {
	
	public static class AsyncOperationHelper {
		
        /// <summary>
        /// A null operation counts as not cancelled, so this returns true.
        /// </summary>
        public static bool CancelNotRequested(this AsyncOperationBase self) {
			if(self == null)
				return true;
			return !self.CancelRequested;
        }
		
		/// <summary>
		/// Returns false for null or for another type; with no predicate, any instance of T
		/// matches.
		/// </summary>
		public static bool Matches<T>(this AsyncOperationBase self, Func<T, bool> predicate = null) where T : AsyncOperationBase {
			if(self == null)
				return false;
			
			var castedSelf = self as T;
			
			if(castedSelf == null)
				return false;
				
			if(predicate == null)
				return true;

			return predicate(castedSelf);
		}

		public static T WithRunDelay<T>(this T self, TimeSpan delay) where T : AsyncOperationBase {
			Check.That<PreCondition>()
			    .WithId("170619165241").IsNotNull(self)
			    .WithId("170619165257").IsTrue(delay >= TimeSpan.Zero);
			self.RunDelay = delay;
			return self;
		}
		
		public static T WithRunDelay<T>(this T self, int millisecs) where T : AsyncOperationBase {
			Check.That<PreCondition>()
			    .WithId("170619165537").IsNotNull(self)
			    .WithId("170619165541").IsTrue(millisecs >= 0);
			self.RunDelay = TimeSpan.FromMilliseconds(millisecs);
			return self;	
		}
		
		public static T WithDefaultRunDelay<T>(this T self) where T : AsyncOperationBase {
			Check.That<PreCondition>().WithId("170619165533").IsNotNull(self);
			// The 5000 goes through the millisecond overload, so the default delay is five
			// seconds.
			return self.WithRunDelay(5000);	
		}
	}
}
