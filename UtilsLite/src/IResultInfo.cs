namespace UtilsLite
{
    /// <summary>
    /// Outcome of a call: Success, and the value it gives (on failure, whatever the callee sets,
    /// e.g. a failure code).
    /// </summary>
    public interface IResultInfo<out TResult> : IResultInfo
    {
        TResult Result { get; }
    }
}
