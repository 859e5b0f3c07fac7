/*
 * Exception carrying the failed IResult, thrown by DelegateAsyncOperation<TResult> when asked to
 * fail on an unsuccessful result.
 */
using System;
using UtilsLite;

namespace BrineNex.Mobile.Core.Operations {
	
	public class AsyncOperationFailedException : Exception {
		
		private readonly IResult m_result;
		
		
		public AsyncOperationFailedException(IResult result) {
		    m_result = result;
		}
		
		public IResult Result {
		    get { return m_result; }
		}
		
	}
}
