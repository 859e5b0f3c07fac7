namespace BrineNex.Mobile.Entities.Dtos
{
    /// <summary>
    /// Without explicit values, Ok is 0 and is the default status.
    /// </summary>
    public enum ePlannedMaintenance
    {
        Ok,
        ScheduledMaintenance,
        OnMaintenance,
        ServiceUnavailable,
    }
}
