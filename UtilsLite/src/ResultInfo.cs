namespace UtilsLite
{
    /// <summary>
    /// Builds results: Success with or without a value, Failure with an id and optionally a value.
    /// </summary>
    public static class ResultInfo
    {
        public static ResultInfo<Null> Success()
        {
            return new ResultInfo<Null>(true, Null.Instance);
        }

        public static ResultInfo<TResult> Success<TResult>(TResult result)
        {
            return new ResultInfo<TResult>(true, result);
        }

        public static ResultInfo<Null> Failure(string failureId = null)
        {
            return new ResultInfo<Null>(false, Null.Instance, failureId);
        }

        public static ResultInfo<TResult> Failure<TResult>(string failureId = null, TResult result = default(TResult))
        {
            return new ResultInfo<TResult>(false, result, failureId);
        }
    }
}
