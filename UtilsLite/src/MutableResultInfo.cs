using UtilsLite.Collections;

namespace UtilsLite
{
    /// <summary>
    /// A result filled in step by step; FailureReason is the failure id under the name the
    /// services give it.
    /// </summary>
    public class MutableResultInfo<TResult> : IResultInfo<TResult>
    {
        public bool Success { get; set; }

        public TResult Result { get; set; }

        public string FailureId { get; set; }

        public PropertyBag Extras { get; set; }

        public string FailureReason
        {
            get { return FailureId; }
            set { FailureId = value; }
        }
    }
}
