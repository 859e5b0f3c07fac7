/*
 * Supplies zone, virtual-zone, Dhw and buffer names for zone summaries.
 */
namespace BrineNex.Mobile.Presentation.Heating {
    
    public interface IZoneSummaryTextProvider { 
        string ZoneNameFormatted { get; }
        string VirtualZoneNameFormatted { get; }
        string DhwName { get; }
        string BufferName { get; }
    }
}
