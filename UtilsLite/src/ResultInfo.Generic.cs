using UtilsLite.Collections;

namespace UtilsLite
{
    /// <summary>
    /// A successful result with its value, or a failure with its id (and optionally a value).
    /// </summary>
    public class ResultInfo<TResult> : IResultInfo<TResult>
    {
        public ResultInfo(bool success, TResult result, string failureId = null)
        {
            Success = success;
            Result = result;
            FailureId = failureId;
        }

        public bool Success { get; private set; }

        public TResult Result { get; private set; }

        public string FailureId { get; set; }

        public PropertyBag Extras { get; set; }

        public override string ToString()
        {
            return Success ? "Success" : "Failure " + FailureId;
        }
    }
}
