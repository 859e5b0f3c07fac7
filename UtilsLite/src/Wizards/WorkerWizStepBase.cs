namespace UtilsLite.Wizards
{
    /// <summary>
    /// Settings shared by all the worker steps.
    /// </summary>
    public static class WorkerWizStepBase
    {
        /// <summary>
        /// When true a failing worker is only reported to the ExceptionManager; otherwise the
        /// exception is thrown again after being reported.
        /// </summary>
        public static bool SuppressExceptions { get; set; }
    }
}
