/*
 * Supplies the texts for an operation attempted under reduced control.
 */
namespace BrineNex.Mobile.Presentation.Heating
{
    
    public interface IPlantSettingsTextProvider { 
        string MsgAttemptedOperationWithReducedControl { get; }
        string AttemptedOperationWithReducedControlNotification { get; }
    }
}
