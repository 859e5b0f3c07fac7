namespace UtilsLite
{
    public static class ResultInfoEx
    {
        /// <summary>
        /// The same outcome and failure id, without the value.
        /// </summary>
        public static IResultInfo<Null> ToNullResult<TResult>(this IResultInfo<TResult> self)
        {
            return new ResultInfo<Null>(self.Success, Null.Instance, self.FailureId) { Extras = self.Extras };
        }
    }
}
