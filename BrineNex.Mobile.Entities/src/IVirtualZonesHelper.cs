namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// Answers about virtual zones, read from the data items of the gateway.
    /// </summary>
    /// <seealso cref="VirtualZonesHelper"/>
    /// <seealso cref="VirtualZonesHelperCache"/>
    public interface IVirtualZonesHelper
    {
        eDataItemId KnobDataItem(string gatewayId, int zoneNumber);

        eVirtOperativeMode EvalueateOperativeMode(eDataItemId knobDataItemId);

        bool IsOpModeFlowOffsetTemp(string gatewayId, int zoneNumber = 0);
    }
}
