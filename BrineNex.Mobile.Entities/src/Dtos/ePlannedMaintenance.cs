/*
 * Lists maintenance and service states. Ok to ServiceUnavailable take 0 to 3 implicitly and the
 * rest are numbered 4 to 16, so the default value is Ok.
 */
namespace BrineNex.Mobile.Entities.Dtos
{
    public enum ePlannedMaintenance
    {
        Ok,
        ScheduledMaintenance,
        OnMaintenance,
        ServiceUnavailable,
        ANotPresent = 4,
        BPastMaintenance = 5,
        CExistInFuture = 6,
        DActual = 7,
        End = 8,
        EndPending = 9,
        InProgress = 10,
        Running = 11,
        Scheduled = 12,
        Start = 13,
        Starting = 14,
        activatedConnectionStopped = 15,
        deactivatedConnectionStopped = 16,
    }
}
