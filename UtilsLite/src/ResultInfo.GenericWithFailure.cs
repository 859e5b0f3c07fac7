using UtilsLite.Collections;

namespace UtilsLite
{
    /// <summary>
    /// A result with its value and the reason that goes with it (a status code, for example),
    /// given on success as well as on failure.
    /// </summary>
    public class ResultInfo<TResult, TFailure> : IResultInfo<TResult, TFailure>
    {
        public ResultInfo(bool success, TResult result, TFailure failureReason)
        {
            Success = success;
            Result = result;
            FailureReason = failureReason;
        }

        public bool Success { get; private set; }

        public TResult Result { get; private set; }

        public TFailure FailureReason { get; private set; }

        public string FailureId { get; set; }

        public PropertyBag Extras { get; set; }

        public override string ToString()
        {
            return Success ? "Success" : "Failure " + FailureReason;
        }
    }
}
