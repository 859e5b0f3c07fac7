/*
 * Async operation that runs a delegate returning a value, keeps that value in Result, and records
 * any exception for ThrowExceptionIfAny. With throwExceptionOnFailure set, a result implementing
 * IResult whose Success is false becomes an AsyncOperationFailedException. The operation then
 * fails even though the delegate returned normally.
 */
using System;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Operations {

    public class DelegateAsyncOperation<TResult> : AsyncOperationBase, ITaggableOperation {
        
        private readonly string m_tag;
        private readonly Func<AsyncOperationBase, Task<TResult>> m_taskFunc;
        private readonly bool m_hasTargetZone;
        private readonly bool m_isTrackable;
        private readonly bool m_explicitlyRequestedByUser;
		private readonly bool m_throwExceptionOnFailure;

		private TResult m_result;
        private Exception m_exception;

        public DelegateAsyncOperation(
            AppStateSnapshot appState,
            string tag,
            Func<AsyncOperationBase, Task<TResult>> taskFunc,
            bool hasTargetZone = false,
            bool isTrackable = false,
            bool explicitlyRequestedByUser = false,
			bool throwExceptionOnFailure = false
        ) : base(eOperationId.GenericDelegate, appState) {
            // Unlike the non-generic class, only null is rejected here, so an empty tag is
            // accepted.
            Check.That<PreCondition>()
                .WithId("191004130643").IsNotNull(taskFunc)
                .WithId("191004130646").IsNotNull(tag);
            m_tag = tag;
            m_taskFunc = taskFunc;
            m_hasTargetZone = hasTargetZone;
            m_isTrackable = isTrackable;
            m_explicitlyRequestedByUser = explicitlyRequestedByUser;
            m_throwExceptionOnFailure = throwExceptionOnFailure;
        }

        public override bool HasTargetZone {
            get { return m_hasTargetZone; }
        }
        
        protected async override Task<IResultInfo<Null>> _DoRunAsync() {
            try {
                // Result is stored before the failure check, so it stays readable even when the
                // operation then throws.
                m_result = await m_taskFunc(this);

				if(m_throwExceptionOnFailure) {
					// A null result, or one that does not implement IResult, skips the check and
					// counts as success.
					var result = m_result as IResult;
					if(result != null) {
						if(!result.Success) {
							throw new AsyncOperationFailedException(result);
						}
					}
				}				
            } catch(Exception ex) {
                // The failure exception built above also lands here and is recorded like any
                // exception from the delegate.
                m_exception = ex;
                ExceptionHelper.PreserveStackTrace(ex);
                throw;
            }
            return ResultInfo.Success();
        }
        

        public override bool IsTrackable {
            get { return m_isTrackable; }
        }

        public TResult Result {
            get { return m_result; }
        }

        public string Tag {
            get { return m_tag; }
        }

        public void ThrowExceptionIfAny() {
            if(m_exception != null)
                throw m_exception;
        }
        
        public override bool ExplicitlyRequestedByUser {
            get { return m_explicitlyRequestedByUser; }
        }

    }

}
