/*
 * Adds an extension check for whether a failed result carries the bus-access failure id. A
 * successful result never counts, whatever its id.
 */
namespace BrineNex.Mobile.Core.Infrastructure
{
    using UtilsLite;
    using UtilsLite.Diagnostics;
    using BrineNex.Mobile.Communications;

    public static class ResultInfoHelper
    {
        // :-( 
        const string k_sad = ":-( ";

        // :-( 599
        const string k_busAccessError = ":-( 599";



        public static bool IsBusAccessError<T>(this IResultInfo<T> self)
        {
            Check.That<PreCondition>().WithId("150429132341").IsNotNull(self);

            if (self.Success)
                return false;

            // This is an exact string match, so any other failure id, including null, gives false.
            return self.FailureId == k_busAccessError;
        }

    }

}
